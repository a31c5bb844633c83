/*
 * Holds a current value and notifies listeners with the old and new values, but only when Set
 * receives a value that Equals reports as different; setting the same value twice fires once.
 */
using System;

/// <summary>
/// 属性变更监听
/// </summary>
public class Status<T>
{
    ///最新状态值
    public T CurStatus { get; private set; }

    ///前一次状态值  
    private T OldStatus { get; set; }


    ///变更时所需执行的操作
    private Action<T, T> _action;


    ///构造
    public Status(T defaultValue = default(T))
    {
        CurStatus = defaultValue;
    }

    ///根据当前状态属性擦看是否需要执行相应操作
    public void Set(T status)
    {
        // The static object.Equals treats two nulls as equal, so setting null over null is no
        // change.
        if (Equals(CurStatus, status))
            return;

        OldStatus = CurStatus;
        CurStatus = status;

        if (_action != null)
            _action(OldStatus, CurStatus);
    }


    ///状态更新时Task中自定义的操作放入_action
    public void AddStatusListener(Action<T, T> listener)
    {
        _action += listener;

    }

    public void RemoveStatusListener(Action<T, T> listener)
    {
        if (_action != null)
            _action -= listener;
    }

}
