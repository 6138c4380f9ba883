using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The level's plane paths in world points: Paths[0] is the entry path each plane flies once, and
/// Paths[1] the patrol loop it flies after that. Static so every plane can read them.
/// </summary>
public class PathControl : MonoBehaviour
{
    [System.Serializable]
    public class PathPoints
    {
        public List<Vector3> Path = new List<Vector3>();
    }

    public PathPoints[] paths;
    public static PathPoints[] Paths;

    void Awake()
    {
        Paths = paths;
    }
}
