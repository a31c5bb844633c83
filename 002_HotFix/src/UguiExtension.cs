/*
 * Extension methods for finding UI nodes and wiring events. Find<T> resolves a path, can search
 * every descendant and translate texts, and returns the node or a component on it. FindButton,
 * FindText and FindImage are Find<T> without translation. The other helpers forward to
 * GetComponent, the JDBehaviour methods or ZensaDexObjectTimer.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// UGUI 查找与事件的扩展方法
/// </summary>
public static class UguiExtension
{
    /// <summary>
    /// 按路径查找子节点，返回节点本身(GameObject/Transform)或其上的组件；
    /// isRecursively 为 true 时直接路径找不到会到所有子孙节点下再找；
    /// isLanguageText 为 true 时节点上的文字是多语言文字，按当前语言翻译
    /// </summary>
    public static T Find<T>(this Transform transform, string path, bool isRecursively = false, bool isLanguageText = false) where T : Object
    {
        Transform child = isRecursively ? FindRecursively(transform, path) : transform.Find(path);
        if (child == null)
        {
            return null;
        }
        if (isLanguageText)
        {
            // The true argument includes inactive nodes, so texts under hidden parts are
            // translated too. Each call translates the current text again.
            foreach (var text in child.GetComponentsInChildren<Text>(true))
            {
                text.text = Lang.Get(text.text);
            }
        }
        // GameObject is not a component and Transform is returned as it is, so these two are
        // checked before GetComponent. A missing component gives null.
        if (typeof(T) == typeof(GameObject))
        {
            return child.gameObject as T;
        }
        if (typeof(T) == typeof(Transform))
        {
            return child as T;
        }
        return child.GetComponent(typeof(T)) as T;
    }

    static Transform FindRecursively(Transform transform, string path)
    {
        // The search is depth-first: the path is tried from this node, then from each child in
        // order, so the first subtree that matches wins. Example: "Icon" under root/A/B is found
        // when the search reaches B.
        Transform found = transform.Find(path);
        for (int i = 0; found == null && i < transform.childCount; i++)
        {
            found = FindRecursively(transform.GetChild(i), path);
        }
        return found;
    }

    public static Button FindButton(this Transform transform, string path, bool isRecursively = false)
    {
        return Find<Button>(transform, path, isRecursively);
    }

    public static Text FindText(this Transform transform, string path, bool isRecursively = false)
    {
        return Find<Text>(transform, path, isRecursively);
    }

    public static Image FindImage(this Transform transform, string path, bool isRecursively = false)
    {
        return Find<Image>(transform, path, isRecursively);
    }

    /// <summary>
    /// 替换事件的全部监听为 listener
    /// </summary>
    public static void SetListener(this UnityEvent unityEvent, UnityAction listener)
    {
        // RemoveAllListeners drops only the listeners added in code, so persistent ones set in the
        // editor still run.
        unityEvent.RemoveAllListeners();
        unityEvent.AddListener(listener);
    }

    public static void SetListener(this Button button, UnityAction listener)
    {
        SetListener(button.onClick, listener);
    }

    /// <summary>
    /// 取节点上的 UI 组件
    /// </summary>
    public static T GetUguiComponent<T>(this Transform transform) where T : Component
    {
        return transform.GetComponent<T>();
    }

    public static T FindGrab<T>(this Transform transform) where T : Component
    {
        return transform.GetComponent<T>();
    }

    public static T AddBehaviour<T>(this Transform transform) where T : JDBehaviour
    {
        return transform.gameObject.AddBehaviour<T>();
    }

    public static T GetBehaviour<T>(this Transform transform) where T : JDBehaviour
    {
        return transform.gameObject.GetBehaviour<T>();
    }

    /// <summary>
    /// 在该对象上挂一帧的计时器，下一帧回调
    /// </summary>
    public static void PerformInNextFrame(this GameObject gameObject, System.Action callback)
    {
        ZensaDexObjectTimer.PerformInNextFrame(gameObject, callback);
    }
}
