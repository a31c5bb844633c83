/*
 * A mail sub-tab is a page bound to a Transform: the constructor calls InitEventListener,
 * OnDestroy calls ClearEventListener, and subclasses implement OnShow. BindTransform holds that
 * Transform and offers lookup and show/hide helpers.
 */
using UnityEngine;

/// <summary>
/// 邮件的子页签
/// </summary>
public abstract class MailTab : BindTransform
{
    public abstract void OnShow(P_Mail info);

    protected MailTab(Transform trans) : base(trans)
    {
        // This virtual call runs before a subclass constructor body, so fields that body sets are
        // not ready yet inside InitEventListener.
        InitEventListener();
    }

    protected virtual void InitEventListener() { }

    protected virtual void ClearEventListener() { }

    public void OnDestroy()
    {
        ClearEventListener();
    }

}


public abstract class BindTransform
{
    public Transform transform;

    protected BindTransform(Transform trans)
    {
        this.transform = trans;
    }

    protected static T Find<T>(Transform trans, string path, bool logMissing = true) where T : Object
    {
        return trans.Find<T>(path, logMissing);
    }

    /// <summary>
    /// 设置显隐，兼容性处理
    /// </summary>
    public void SetVisible(bool visible)
    {
        if (this.transform == null)
        {
            // SetVisible throws if no transform was bound.
            throw new System.Exception("ListItemRoot is null!");
        }

        this.transform.gameObject.SetActive(visible);
    }

}
