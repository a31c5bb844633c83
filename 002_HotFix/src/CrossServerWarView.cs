/*
 * Base class for the cross-server war tabs. Create binds the GameObject, its transform and its
 * ObjectGroup, then calls OnCreate. Show and Hide toggle the object before calling OnShow or
 * OnHide. Destroy removes every event registered through EventRemover before calling OnDestroy.
 */
using UnityEngine;

/// <summary>
/// 跨服战视图基类
/// </summary>
public abstract class CrossServerWarView
{
    public abstract string MenuButtonName { get; }

    public GameObject gameObject { get; private set; }
    public Transform transform { get; private set; }

    protected ObjectGroup UI { get; private set; }

    private JDEventRemover _eventRemover;
    /// <summary>
    /// Created on first use, so views that never register events never create one; Destroy checks
    /// for null for the same reason.
    /// </summary>
    protected JDEventRemover EventRemover
    {
        get
        {
            if (_eventRemover == null)
            {
                _eventRemover = new JDEventRemover();
            }

            return _eventRemover;
        }
    }

    public virtual CrossServerWarView Create(GameObject go)
    {
        gameObject = go;
        transform = gameObject.transform;
        UI = gameObject.GetComponent<ObjectGroup>();

        OnCreate();
        return this;
    }

    /// <summary>
    /// 执行创建
    /// </summary>
    protected abstract void OnCreate();

    /// <summary>
    /// 显示时执行
    /// </summary>
    protected virtual void OnShow()
    {
    }

    /// <summary>
    /// 隐藏时执行
    /// </summary>
    protected virtual void OnHide()
    {
    }

    /// <summary>
    /// 移除界面时执行
    /// </summary>
    protected virtual void OnDestroy()
    {
    }

    /// <summary>
    /// 显示View
    /// </summary>
    public void Show()
    {
        // The object is activated first, so OnShow code sees it as active.
        gameObject.SetActive(true);

        OnShow();
    }

    public void Hide()
    {
        gameObject.SetActive(false);

        OnHide();
    }

    public void Destroy()
    {
        // Does nothing on a view whose Create never ran.
        if (gameObject != null)
        {
            if (_eventRemover != null)
            {
                _eventRemover.RemoveAllEvents();
            }

            OnDestroy();
        }
    }

    /// <summary>
    /// 检查是否显示按钮
    /// </summary>
    /// <returns></returns>
    public virtual bool CheckMenuShow()
    {
        return true;
    }

    public virtual void InitData()
    {
    }
}
