/*
 * Collects listeners and defers firing them. Broadcast only marks the event, and the next Update
 * calls every listener once, so several Broadcasts between two Updates produce a single call.
 */
using System;

/// <summary>
/// 缓冲事件（在Update时统一派发）
/// </summary>
public class BufferedEvent
{
    bool isDirty;
    Action _action;

    public void AddListener(Action listener)
    {
        _action += listener;
    }

    public void RemoveListener(Action listener)
    {
        if (_action != null)
            _action -= listener;
    }

    public void Broadcast()
    {
        isDirty = true;
    }

    public void Update()
    {
        if (isDirty)
        {
            RealBroadcast();
            isDirty = false;
        }
    }

    private void RealBroadcast()
    {
        if (_action != null)
        {
            _action();
        }
    }

}
