using System;
using System.Collections.Generic;

/// <summary>
/// 临时列表池。A list from Get goes back with Release, which empties it.
/// </summary>
public static class ListPool<T>
{
    private static readonly Stack<List<T>> _pool = new Stack<List<T>>();

    public static List<T> Get()
    {
        return _pool.Count > 0 ? _pool.Pop() : new List<T>();
    }

    public static void Release(List<T> list)
    {
        list.Clear();
        _pool.Push(list);
    }

    /// <summary>
    /// Lends a list for the time of the action.
    /// </summary>
    public static void Using(Action<List<T>> action)
    {
        List<T> list = Get();
        action(list);
        Release(list);
    }
}
