// Stand-in for the engine's object model: Object, GameObject, Component, Behaviour, MonoBehaviour,
// Transform, RectTransform and ScriptableObject. Messages, coroutines and the frame live in Engine.cs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Mimics the engine's object model in memory: each GameObject adds itself to Engine.objects
    /// when constructed, and the finders and the physics read that collection. Activation,
    /// reparenting, enabling and coroutine calls hand off to Engine, which sends the lifecycle
    /// messages.
    /// </summary>
    public class Object
    {
        private string objectName;
        internal bool destroyed;
        internal readonly int id = Engine.NextId();

        public virtual string name
        {
            get => objectName;
            set => objectName = value;
        }

        /// <summary>
        /// A destroyed object compares equal to null, as in the engine.
        /// </summary>
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.destroyed;
            bool bNull = b is null || b.destroyed;
            if (aNull || bNull)
            {
                return aNull && bNull;
            }
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);

        public static implicit operator bool(Object o) => !(o is null) && !o.destroyed;

        /// <summary>
        /// Returns only the name, unlike Unity, which adds the type in parentheses after it.
        /// </summary>
        public override string ToString() => name;

        /// <summary>
        /// Clones the whole hierarchy; fields that point inside the original point at the copies.
        /// </summary>
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            GameObject source = original as GameObject ?? ((Component)(object)original).gameObject;
            var map = new Dictionary<Object, Object>();
            GameObject clone = CloneTree(source, null, map);
            clone.name = source.name + "(Clone)";
            foreach (KeyValuePair<Object, Object> pair in map)
            {
                if (pair.Key is Component from && !(from is Transform))
                {
                    CopyFields(from, (Component)pair.Value, map);
                }
            }
            clone.transform.position = position;
            clone.transform.rotation = rotation;
            clone.SetActive(source.activeSelf);
            return (T)map[original];
        }

        private static GameObject CloneTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(source.name);
            copy.activeFlag = false;
            copy.tag = source.tag;
            copy.layer = source.layer;
            map[source] = copy;
            if (source.transform is RectTransform)
            {
                copy.AddComponent<RectTransform>();
            }
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.localRotation = source.transform.localRotation;
            map[source.transform] = copy.transform;
            foreach (Component component in source.components)
            {
                if (!(component is Transform))
                {
                    map[component] = copy.AddComponent(component.GetType());
                }
            }
            foreach (Transform child in source.transform)
            {
                CloneTree(child.gameObject, copy.transform, map);
            }
            if (parent != null)
            {
                copy.transform.SetParent(parent, false);
            }
            copy.activeFlag = parent != null && source.activeSelf;
            return copy;
        }

        private static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            if (from is Behaviour behaviour)
            {
                ((Behaviour)to).enabledFlag = behaviour.enabledFlag;
            }
            // Every instance field declared below the engine's own types is copied, including
            // private fields that Unity would not serialize. Reference values other than engine
            // objects and their arrays and lists are shared with the original. Unity copies only
            // serialized fields and leaves the rest at their initial values.
            for (Type type = from.GetType(); !Engine.IsCoreType(type); type = type.BaseType)
            {
                foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    field.SetValue(to, Remap(field.GetValue(from), map));
                }
            }
        }

        private static object Remap(object value, Dictionary<Object, Object> map)
        {
            if (value is Object o && map.TryGetValue(o, out Object copy))
            {
                return copy;
            }
            if (value is Array array && typeof(Object).IsAssignableFrom(array.GetType().GetElementType()))
            {
                var copied = (Array)array.Clone();
                for (int i = 0; i < copied.Length; i++)
                {
                    copied.SetValue(Remap(copied.GetValue(i), map), i);
                }
                return copied;
            }
            if (value is IList list && value.GetType().IsGenericType && typeof(Object).IsAssignableFrom(value.GetType().GetGenericArguments()[0]))
            {
                var copied = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in list)
                {
                    copied.Add(Remap(item, map));
                }
                return copied;
            }
            return value;
        }

        /// <summary>
        /// Destroys at the end of the frame.
        /// </summary>
        public static void Destroy(Object obj)
        {
            if (obj)
            {
                Engine.pendingDestroy.Add(obj);
            }
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go != null)
            {
                go.transform.root.gameObject.keepOnLoad = true;
            }
        }

        public static Object FindObjectOfType(Type type)
        {
            foreach (GameObject go in Engine.objects.ToArray())
            {
                if (go.activeInHierarchy)
                {
                    foreach (Component c in go.components)
                    {
                        if (type.IsInstanceOfType(c))
                        {
                            return c;
                        }
                    }
                }
            }
            return null;
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeFlag = true;
        internal bool keepOnLoad;
        private Transform ownTransform;

        public string tag = "Untagged";
        public int layer;

        public GameObject(string name = "New Game Object")
        {
            this.name = name;
            ownTransform = new Transform();
            Attach(ownTransform);
            Engine.objects.Add(this);
        }

        public Transform transform => ownTransform;
        public GameObject gameObject => this;
        public bool activeSelf => activeFlag;

        public bool activeInHierarchy
        {
            get
            {
                for (Transform t = ownTransform; t != null; t = t.parent)
                {
                    if (!t.gameObject.activeFlag || t.gameObject.destroyed)
                    {
                        return false;
                    }
                }
                return true;
            }
        }

        private void Attach(Component component)
        {
            component.owner = this;
            components.Add(component);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        /// <summary>
        /// On an active object the new behaviour gets Awake and OnEnable at once; on an inactive one
        /// they wait for its activation.
        /// </summary>
        public Component AddComponent(Type type)
        {
            var component = (Component)Activator.CreateInstance(type, true);
            if (component is RectTransform rect)
            {
                Transform old = ownTransform;
                rect.CopyFrom(old);
                components.Remove(old);
                ownTransform = rect;
                rect.owner = this;
                components.Insert(0, rect);
                return rect;
            }
            Attach(component);
            if (activeInHierarchy)
            {
                Engine.Activate(component);
            }
            return component;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
            {
                if (c is T found)
                {
                    return found;
                }
            }
            return default;
        }

        public T GetComponentInParent<T>()
        {
            // Inactive objects in the chain are searched too, unlike Unity, which by default
            // returns only components on active objects.
            for (Transform t = ownTransform; t != null; t = t.parent)
            {
                T found = t.gameObject.GetComponent<T>();
                if (found != null)
                {
                    return found;
                }
            }
            return default;
        }

        public void SetActive(bool value)
        {
            if (activeFlag == value || destroyed)
            {
                return;
            }
            bool was = activeInHierarchy;
            activeFlag = value;
            if (was != activeInHierarchy)
            {
                Engine.HierarchyChanged(this, !was);
            }
        }

        /// <summary>
        /// Active objects only, by name.
        /// </summary>
        public static GameObject Find(string name)
        {
            foreach (GameObject go in Engine.objects)
            {
                // The name is matched whole, so a path with slashes finds nothing here, unlike
                // Unity, which follows the path down the hierarchy.
                if (go.name == name && go.activeInHierarchy)
                {
                    return go;
                }
            }
            return null;
        }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            // A tag that was never defined gives null here, unlike Unity, which throws.
            foreach (GameObject go in Engine.objects)
            {
                if (go.tag == tag && go.activeInHierarchy)
                {
                    return go;
                }
            }
            return null;
        }
    }

    public class Component : Object
    {
        internal GameObject owner;

        public GameObject gameObject => owner;
        public Transform transform => owner.transform;

        public override string name
        {
            get => owner.name;
            set => owner.name = value;
        }

        public string tag
        {
            get => owner.tag;
            set => owner.tag = value;
        }

        public T GetComponent<T>() => owner.GetComponent<T>();
        public T GetComponentInParent<T>() => owner.GetComponentInParent<T>();
    }

    public class Behaviour : Component
    {
        internal bool enabledFlag = true;
        internal bool awoken;

        /// <summary>
        /// Switching it on an active object sends OnEnable or OnDisable.
        /// </summary>
        public bool enabled
        {
            get => enabledFlag;
            set
            {
                if (enabledFlag == value)
                {
                    return;
                }
                enabledFlag = value;
                if (awoken && gameObject.activeInHierarchy)
                {
                    Engine.Send(this, value ? "OnEnable" : "OnDisable");
                }
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;

        /// <summary>
        /// Runs the body at once up to its first yield.
        /// </summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            var coroutine = new Coroutine { owner = this, routine = routine };
            Engine.coroutines.Add(coroutine);
            Engine.Resume(coroutine);
            return coroutine;
        }

        public void StopCoroutine(Coroutine coroutine)
        {
            if (coroutine != null)
            {
                coroutine.stopped = true;
            }
        }

        public void StopAllCoroutines()
        {
            foreach (Coroutine c in Engine.coroutines)
            {
                if (c.owner == this)
                {
                    c.stopped = true;
                }
            }
        }

        /// <summary>
        /// Calls the method by name after time, then every repeatRate seconds of scaled time.
        /// </summary>
        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            Engine.invokes.Add(new Engine.Invocation { owner = this, method = methodName, due = Time.time + time, repeat = repeatRate });
        }

        public void CancelInvoke()
        {
            Engine.invokes.RemoveAll(i => ReferenceEquals(i.owner, this));
        }
    }

    public class ScriptableObject : Object
    {
        /// <summary>
        /// No Awake or OnEnable is sent to the new instance, unlike Unity.
        /// </summary>
        public static T CreateInstance<T>() where T : ScriptableObject, new() => new T();
    }

    /// <summary>
    /// World position and rotation over a parent chain; scale is always one.
    /// </summary>
    public class Transform : Component, IEnumerable
    {
        private Vector3 localPos;
        private Quaternion localRot = Quaternion.identity;
        private Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();

        internal void CopyFrom(Transform other)
        {
            localPos = other.localPos;
            localRot = other.localRot;
            parentTransform = other.parentTransform;
            if (parentTransform != null)
            {
                parentTransform.children[parentTransform.children.IndexOf(other)] = this;
            }
            children.AddRange(other.children);
            foreach (Transform child in children)
            {
                child.parentTransform = this;
            }
        }

        public Vector3 localPosition
        {
            get => localPos;
            set => localPos = value;
        }

        public Quaternion localRotation
        {
            get => localRot;
            set => localRot = value.Normalized();
        }

        public Vector3 position
        {
            get => parentTransform == null ? localPos : parentTransform.TransformPoint(localPos);
            set => localPos = parentTransform == null ? value : parentTransform.InverseTransformPoint(value);
        }

        public Quaternion rotation
        {
            get => parentTransform == null ? localRot : parentTransform.rotation * localRot;
            set => localRot = (parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value).Normalized();
        }

        public Vector3 up => rotation * Vector3.up;
        public Vector3 right => rotation * Vector3.right;

        public Transform root => parentTransform == null ? this : parentTransform.root;

        public Transform parent
        {
            get => parentTransform;
            set => SetParent(value, true);
        }

        public void SetParent(Transform newParent, bool worldPositionStays)
        {
            if (ReferenceEquals(newParent, parentTransform))
            {
                return;
            }
            Vector3 pos = position;
            Quaternion rot = rotation;
            bool was = gameObject.activeInHierarchy;
            parentTransform?.children.Remove(this);
            parentTransform = newParent;
            newParent?.children.Add(this);
            if (worldPositionStays)
            {
                position = pos;
                rotation = rot;
            }
            if (was != gameObject.activeInHierarchy)
            {
                Engine.HierarchyChanged(gameObject, !was);
            }
        }

        public Vector3 TransformPoint(Vector3 point) => position + rotation * point;

        public Vector3 InverseTransformPoint(Vector3 point) => Quaternion.Inverse(rotation) * (point - position);

        public void Translate(Vector3 translation) => position += rotation * translation;

        /// <summary>
        /// Enumerates a copy, so children may be moved while it runs.
        /// </summary>
        public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();
    }

    public class RectTransform : Transform
    {
    }
}
