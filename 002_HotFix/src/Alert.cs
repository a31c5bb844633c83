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
        var ret = Create("AlertOK", name).GetComponent<_AlertOk>();
        ret.SetText(msg);
        return ret;
    }

    public static _AlertYesNo YesNo(string msg, string name = null, Action yesCallback = null)
    {
        var ret = Create("AlertYesNo", name).GetComponent<_AlertYesNo>();
        ret.SetText(msg);
        ret.SetYesCallback(yesCallback);
        return ret;
    }

    public static _AlertLoading Loading(string msg, string name = null)
    {
        var ret = Create("AlertLoading", name).GetComponent<_AlertLoading>();
        ret.SetText(msg);
        return ret;
    }

    public static _AlertError Error(string msg, string name = null)
    {
        var ret = Create("AlertError", name).GetComponent<_AlertError>();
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
    /// 实例化弹窗并放到根节点最后，排序比前一个弹窗高一层
    /// </summary>
    static GameObject Create(string prefabName, string name)
    {
        var item = UnityEngine.Object.Instantiate(JDResources.Load<GameObject>(prefabName));
        if (name != null)
        {
            item.name = name;
        }
        if (_root == null)
        {
            var go = new GameObject("Alert");
            _root = go.transform;
            UnityEngine.Object.DontDestroyOnLoad(go);
        }
        var childCount = _root.childCount;
        if (childCount > 0)
        {
            var prev = _root.GetChild(childCount - 1).GetComponent<Canvas>();
            item.GetComponent<Canvas>().sortingOrder = prev.sortingOrder + 1;
        }
        item.transform.SetParent(_root);
        return item;
    }
}
