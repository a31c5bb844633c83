using System;
using System.Collections.Generic;

/// <summary>
/// Keeps released objects for reuse. onGet runs on each object handed out, onPut on each one
/// released; the pool starts with count objects made.
/// </summary>
public class Pool<T>
{
    private readonly Stack<T> _items = new Stack<T>();
    private readonly Func<T> _create;
    private readonly Action<T> _onGet;
    private readonly Action<T> _onPut;

    public Pool(Func<T> create, Action<T> onGet, Action<T> onPut, int count)
    {
        _create = create;
        _onGet = onGet;
        _onPut = onPut;
        for (int i = 0; i < count; i++)
        {
            _items.Push(create());
        }
    }

    public T Get()
    {
        var item = _items.Count > 0 ? _items.Pop() : _create();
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
}
