/*
 * Creates alert popups from prefabs and keeps them all under one root that survives scene loads,
 * each new one sorted one canvas layer above the current last child. Ok, YesNo, Loading and Error
 * each instantiate their prefab through Create, set the text and return the component for further
 * setup. The root is made on the first Create; Destroy removes it together with every alert, and
 * the next Create builds a fresh one. DestroyAlertsByName destroys the children whose node name
 * passes the match.
 */
using System;
using UnityEngine;

/// <summary>
/// 弹窗入口：Ok / YesNo / Loading / Error 都挂在同一个根节点下，后打开的排在最上层。
/// name 为弹窗节点名，供 DestroyAlertsByName 按名字关闭
/// </summary>
public static class Alert
{
    static Transform _root;
    public static Transform root
    {
        get { return _root; }
    }

    public static _AlertOk Ok(string msg, string name = null)
    {
        var ret = Create<_AlertOk>("AlertOK", name);
        ret.SetText(msg);
        return ret;
    }

    public static _AlertYesNo YesNo(string msg, string name = null, Action yesCallback = null)
    {
        var ret = Create<_AlertYesNo>("AlertYesNo", name);
        ret.SetText(msg);
        ret.SetYesCallback(yesCallback);
        return ret;
    }

    public static _AlertLoading Loading(string msg, string name = null)
    {
        var ret = Create<_AlertLoading>("AlertLoading", name);
        ret.SetText(msg);
        return ret;
    }

    public static _AlertError Error(string msg, string name = null)
    {
        var ret = Create<_AlertError>("AlertError", name);
        ret.SetText(msg);
        return ret;
    }

    public static void Destroy()
    {
        if (_root != null)
        {
            UnityEngine.Object.Destroy(_root.gameObject);
            _root = null;
        }
    }

    public static void DestroyAllAlerts()
    {
        DestroyAlertsByName(name => true);
    }

    public static void DestroyAlertsByName(Func<string, bool> match)
    {
        if (_root != null)
        {
            // Object.Destroy takes effect at the end of the frame, so the children keep their
            // indices and childCount while this loop runs.
            for (int i = 0; i < _root.childCount; ++i)
            {
                var child = _root.GetChild(i).gameObject;
                if (match(child.name))
                {
                    UnityEngine.Object.Destroy(child);
                }
            }
        }
    }

    /// <summary>
    /// 实例化弹窗并放到根节点最后，排序比前一个弹窗高一层(在弹窗 Awake 设置排序之后)
    /// </summary>
    static T Create<T>(string prefabName, string name) where T : Component
    {
        var item = UnityEngine.Object.Instantiate(JDResources.Load<GameObject>(prefabName));
        // A null name keeps Unity's instantiated name, the prefab name followed by (Clone).
        if (name != null)
        {
            item.name = name;
        }
        var ret = item.GetComponent<T>();
        if (_root == null)
        {
            var go = new GameObject("Alert");
            _root = go.transform;
            UnityEngine.Object.DontDestroyOnLoad(go);
        }
        var childCount = _root.childCount;
        // Example: a last child with sortingOrder 5 gives the new alert 6; the first alert under
        // an empty root keeps its prefab's own order.
        if (childCount > 0)
        {
            var prev = _root.GetChild(childCount - 1).GetComponent<Canvas>();
            item.GetComponent<Canvas>().sortingOrder = prev.sortingOrder + 1;
        }
        item.transform.SetParent(_root);
        return ret;
    }
}
