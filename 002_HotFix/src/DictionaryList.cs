/*
 * Stores key–value pairs in a dictionary for lookup and in a list for enumeration in insertion
 * order. Add inserts into the dictionary first, so a duplicate key throws before the list is
 * touched. Remove searches the list linearly.
 */
using System.Collections.Generic;


public class DictionaryList<TKey, TValue>
{
    private readonly Dictionary<TKey, ListPair<TKey, TValue>> _dict;
    private readonly List<ListPair<TKey, TValue>> _list;

    public Dictionary<TKey, ListPair<TKey, TValue>> Dict
    {
        get { return _dict; }
    }

    public List<ListPair<TKey, TValue>> List
    {
        get { return _list; }
    }

    public int Count
    {
        // Counted from the dictionary; the list matches it only while these methods alone change
        // the exposed collections.
        get { return _dict.Count; }
    }

    public DictionaryList() : this(0)
    {
    }

    public DictionaryList(int size)
    {
        _dict = new Dictionary<TKey, ListPair<TKey, TValue>>(size);
        _list = new List<ListPair<TKey, TValue>>(size);
    }

    public void Add(TKey key, TValue value)
    {
        var p = new ListPair<TKey, TValue>(key, value);
        _dict.Add(key, p);
        _list.Add(p);
    }

    public void Remove(TKey key)
    {
        if (_dict.TryGetValue(key, out ListPair<TKey, TValue> p))
        {
            _list.Remove(p);
            _dict.Remove(key);
        }
    }

    public void Clear()
    {
        _dict.Clear();
        _list.Clear();
    }
    
    /// <summary>
    /// The getter throws KeyNotFoundException for a missing key, while the setter adds the key.
    /// </summary>
    public TValue this[TKey key]
    {
        get { return _dict[key].Value; }
        set { Set(key, value); }
    }

    public bool ContainsKey(TKey item)
    {
        return _dict.ContainsKey(item);
    }

    public bool TryGetValue(TKey key, out TValue value)
    {
        if (_dict.TryGetValue(key, out ListPair<TKey, TValue> p))
        {
            value = p.Value;
            return true;
        }

        value = default(TValue);
        return false;
    }

    /// <summary>
    /// An existing key keeps its list position, and a new key is appended at the end.
    /// </summary>
    public void Set(TKey key, TValue value)
    {
        if (_dict.TryGetValue(key, out ListPair<TKey, TValue> p))
        {
            p.Value = value;
        }
        else
        {
            Add(key, value);
        }
    }

    /// <summary>
    /// Lets foreach walk the pairs in insertion order.
    /// </summary>
    public IEnumerator<ListPair<TKey, TValue>> GetEnumerator()
    {
        return _list.GetEnumerator();
    }
}
