using UnityEngine;

public static class GameObjectExtension
{
    /// <summary>
    /// The child at path under go; an empty path gives go itself.
    /// </summary>
    public static GameObject Child(this GameObject go, string path)
    {
        return string.IsNullOrEmpty(path) ? go : go.transform.Find(path).gameObject;
    }

    /// <summary>
    /// The path from the root to t, e.g. "Main/Canvas/Button".
    /// </summary>
    public static string GetInHierarchyName(this Transform t)
    {
        return t.parent == null ? t.name : t.parent.GetInHierarchyName() + "/" + t.name;
    }
}
