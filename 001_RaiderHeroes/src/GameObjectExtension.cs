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
}
