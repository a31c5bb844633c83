/*
 * Typed event channels whose listeners take one to four arguments: listeners are combined into one
 * multicast delegate, Broadcast calls them synchronously in the order they were added, and Clear
 * detaches all of them at once. The four classes share the same logic and differ only in the
 * number of arguments.
 */
using System;

//--------------------------------------------------------------
// 事件系统
// 用处：用事件触发代替直接的引用调用
// 优势：redux重新调用会导致旧的事件监听，而引用就会丢失监听
//--------------------------------------------------------------
public class JDEvent<T>
{
    private Action<T> _action;
    public string EventName { get; private set; }

    public JDEvent(string name = "")
    {
        EventName = name;
    }
    
    public void AddListener(Action<T> listener)
    {
        // There is no duplicate check, so a listener added twice is called twice per Broadcast and
        // needs two RemoveListener calls to go away.
        _action += listener;
    }

    public void RemoveListener(Action<T> listener)
    {
        if (_action != null)
        {
            // Removes only the last matching occurrence; a listener that was never added leaves
            // the list unchanged.
            _action -= listener;
        }
    }

    public void Broadcast(T p1)
    {
        // Delegates are immutable, so listeners added or removed inside a callback only take
        // effect from the next Broadcast; an exception from one listener stops the rest and
        // reaches the caller.
        _action?.Invoke(p1);
    }

    public void Clear()
    {
        _action = null;
    }
}

public class JDEvent<T1, T2>
{
    private Action<T1, T2> _action;
    public string EventName { get; private set; }

    public JDEvent(string name = "")
    {
        EventName = name;
    }
    
    public void AddListener(Action<T1, T2> listener)
    {
        _action += listener;
    }

    public void RemoveListener(Action<T1, T2> listener)
    {
        if (_action != null)
        {
            _action -= listener;
        }
    }

    public void Broadcast(T1 p1, T2 p2)
    {
        _action?.Invoke(p1, p2);
    }

    public void Clear()
    {
        _action = null;
    }
}

public class JDEvent<T1, T2, T3>
{
    private Action<T1, T2, T3> _action;
    public string EventName { get; private set; }

    public JDEvent(string name = "")
    {
        EventName = name;
    }
    
    public void AddListener(Action<T1, T2, T3> listener)
    {
        _action += listener;
    }

    public void RemoveListener(Action<T1, T2, T3> listener)
    {
        if (_action != null)
        {
            _action -= listener;
        }
    }

    public void Broadcast(T1 p1, T2 p2, T3 p3)
    {
        _action?.Invoke(p1, p2, p3);
    }

    public void Clear()
    {
        _action = null;
    }
}

public class JDEvent<T1, T2, T3, T4>
{
    private Action<T1, T2, T3, T4> _action;
    public string EventName { get; private set; }

    public JDEvent(string name = "")
    {
        EventName = name;
    }
    
    public void AddListener(Action<T1, T2, T3, T4> listener)
    {
        _action += listener;
    }

    public void RemoveListener(Action<T1, T2, T3, T4> listener)
    {
        if (_action != null)
        {
            _action -= listener;
        }
    }

    public void Broadcast(T1 p1, T2 p2, T3 p3, T4 p4)
    {
        _action?.Invoke(p1, p2, p3, p4);
    }

    public void Clear()
    {
        _action = null;
    }
}
