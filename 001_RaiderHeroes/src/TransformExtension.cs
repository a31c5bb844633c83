using UnityEngine;

public static class TransformExtension
{
    /// <summary>
    /// The path from the root to t, e.g. "Main/Canvas/Button".
    /// </summary>
    public static string GetInHierarchyName(this Transform t)
    {
        return t.parent == null ? t.name : t.parent.GetInHierarchyName() + "/" + t.name;
    }
}
