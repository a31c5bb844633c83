/*
 * Holds a one-shot value that resets once it is consumed. Set stores a value, Get reads it without
 * clearing it, and Trigger returns it and restores the constructor's reset value. The extensions
 * treat an int as pending when it differs from its reset value and a bool as pending when it is
 * true.
 */
using System;

public class TriggerItem<T>
{
    internal T _trigger;
    internal readonly T resetvalue;
    public TriggerItem(T reset)
    {
        resetvalue = reset;
        _trigger = reset;
    }

    public void Set(T value)
    {
        _trigger = value;
    }

	public T Get()
	{
		return _trigger;
	}

    public T Trigger()
    {
        T t = _trigger;
        _trigger = resetvalue;
        return t;
    }
}

public static class TriggerItemExtension
{
    public static bool CanTrigger(this TriggerItem<int> item)
    {
        return item._trigger != item.resetvalue;
    }

    public static bool CanTrigger(this TriggerItem<bool> item)
    {
        return item._trigger;
    }

    public static bool CheckTrigger(this TriggerItem<bool> item, Action callback)
    {
        bool t = item.Trigger();
        if (callback != null && t)
        {
            callback();
        }
        return t;
    }

    public static int CheckTrigger(this TriggerItem<int> item, Action<int> callback)
    {
        if (item.CanTrigger())
        {
            int t = item.Trigger();
            if (callback != null)
            {
                callback(t);
            }
            return t;
        }
        // When nothing is pending, the callback is not run and the reset value is returned.
        return item.resetvalue;
    }
}
