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
    /// isLanguageText 为 true 时找不到会输出警告
    /// </summary>
    public static T Find<T>(this Transform transform, string path, bool isLanguageText = false) where T : Object
    {
        Transform child = transform.Find(path);
        T result = null;
        if (child != null)
        {
            if (typeof(T) == typeof(GameObject))
            {
                result = child.gameObject as T;
            }
            else if (typeof(T) == typeof(Transform))
            {
                result = child as T;
            }
            else
            {
                result = child.GetComponent(typeof(T)) as T;
            }
        }
        if (isLanguageText)
        {
            OutputCallStack.IsNotNull(result, "{0} can't find {1} at {2}", transform.name, typeof(T).Name, path);
        }
        return result;
    }

    public static Button FindButton(this Transform transform, string path, bool logMissing = false)
    {
        return Find<Button>(transform, path, logMissing);
    }

    public static Text FindText(this Transform transform, string path, bool logMissing = false)
    {
        return Find<Text>(transform, path, logMissing);
    }

    public static Image FindImage(this Transform transform, string path, bool logMissing = false)
    {
        return Find<Image>(transform, path, logMissing);
    }

    /// <summary>
    /// 替换事件的全部监听为 listener
    /// </summary>
    public static void SetListener(this UnityEvent unityEvent, UnityAction listener)
    {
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
