using System;
using System.Collections.Generic;

/// <summary>
/// Keeps released objects for reuse. onGet runs on each object handed out, onPut on each one
/// released (and on each one made in advance); the pool starts with count objects made.
/// </summary>
public class Pool<T>
{
    private readonly Stack<T> _items = new Stack<T>();
    private readonly Func<T> _create;
    private readonly Action<T> _onGet;
    private readonly Action<T> _onPut;
    private int _made;

    /// <summary>
    /// How many objects an empty pool makes: one, or as many as it has made so far.
    /// </summary>
    public PoolFactory.PoolExpandRule ExpandRule = PoolFactory.PoolExpandRule.Double;

    public Pool(Func<T> create, Action<T> onGet, Action<T> onPut, int count)
    {
        _create = create;
        _onGet = onGet;
        _onPut = onPut;
        Expand(count);
    }

    private void Expand(int count)
    {
        for (int i = 0; i < count; i++)
        {
            _made++;
            Put(_create());
        }
    }

    public T Get()
    {
        if (_items.Count == 0)
        {
            Expand(ExpandRule == PoolFactory.PoolExpandRule.One ? 1 : Math.Max(1, _made));
        }
        var item = _items.Pop();
        if (_onGet != null)
        {
            _onGet(item);
        }
        return item;
    }

    public void Put(T item)
    {
        if (_onPut != null)
        {
            _onPut(item);
        }
        _items.Push(item);
    }

    /// <summary>
    /// Forgets the pooled objects; the objects themselves are left to their owner.
    /// </summary>
    public void Clear()
    {
        _items.Clear();
    }
}

public static class PoolFactory
{
    public enum PoolExpandRule
    {
        One,
        Double
    }

    public static Pool<T> Create<T>(Func<T> create, Action<T> onGet, Action<T> onPut, int count)
    {
        return new Pool<T>(create, onGet, onPut, count);
    }
}
