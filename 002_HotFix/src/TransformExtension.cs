/*
 * Extension helpers that act on the direct children of a Transform, either destroying every child
 * or deactivating every child through a shared helper.
 */
using UnityEngine;

public static class TransformExtension
{
    /// <summary>
    /// 删除所有子物体
    /// </summary>
    /// <param name="transform"></param>
    public static void DestroyChildren(this Transform transform)
    { 
        if (transform.childCount > 0)
        {
            // Going from the last index down keeps every index valid, however the child list
            // reacts to each Destroy call.
            for (int i = transform.childCount - 1; i >= 0; i--)
            {
                Object.Destroy(transform.GetChild(i).gameObject);
            }
        }
    }
    /// <summary>
    /// 隐藏所有子物体
    /// </summary>
    /// <param name="transform"></param>
    public static void HideAllChildren(this Transform transform)
    {
        SetAllChildrenVisiable(transform, false);
    }

    /// <summary>
    /// 设置某个节点下所有子节点激活与否
    /// </summary>
    /// <param name="transform"></param>
    /// <param name="visiable"></param>
    static void SetAllChildrenVisiable(Transform transform, bool visiable)
    {
        int count = transform.childCount;

        // Only direct children are deactivated; their descendants keep their own active flags but
        // become inactive in the hierarchy.
        for (int i = 0; i < count; ++i)
        {
            transform.GetChild(i).gameObject.SetActive(visiable);
        }
    }
}
