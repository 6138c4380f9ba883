using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Hands out copies of the prefabs by name so bullets, items, effects and dead enemies are reused
/// instead of made anew. Copies stay children of this object, which GameController finds by the
/// name "ObjectPool"; PoolObject turns a copy off and takes it back.
/// </summary>
public class ObjectPool : MonoBehaviour
{
    public static ObjectPool instance;
    public GameObject[] objectPrefabs;
    private Dictionary<string, List<GameObject>> pooledObjects = new Dictionary<string, List<GameObject>>();

    void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// A free copy is placed, turned by the Euler angles and switched on. With none free a new one
    /// is made from the prefab of that name, unless onlyPooled is set: then the answer is null.
    /// </summary>
    public GameObject GetObjectForType(string objectType, bool onlyPooled, Vector3 position, Vector3 rotation)
    {
        List<GameObject> pooled;
        if (pooledObjects.TryGetValue(objectType, out pooled) && pooled.Count > 0)
        {
            GameObject pooledObject = pooled[pooled.Count - 1];
            pooled.RemoveAt(pooled.Count - 1);
            pooledObject.transform.position = position;
            pooledObject.transform.rotation = Quaternion.Euler(rotation);
            pooledObject.SetActive(true);
            return pooledObject;
        }
        if (!onlyPooled)
        {
            foreach (GameObject prefab in objectPrefabs)
            {
                if (prefab.name == objectType)
                {
                    GameObject newObject = Instantiate(prefab, position, Quaternion.Euler(rotation));
                    // Named as its prefab, so PoolObject files it under the name it is asked for by.
                    newObject.name = prefab.name;
                    newObject.transform.parent = transform;
                    return newObject;
                }
            }
        }
        return null;
    }

    public void PoolObject(GameObject obj)
    {
        obj.SetActive(false);
        obj.transform.parent = transform;
        List<GameObject> pooled;
        if (!pooledObjects.TryGetValue(obj.name, out pooled))
        {
            pooled = new List<GameObject>();
            pooledObjects[obj.name] = pooled;
        }
        // Pooling everything at the end of a level reaches copies that are already back.
        if (!pooled.Contains(obj))
        {
            pooled.Add(obj);
        }
    }
}
