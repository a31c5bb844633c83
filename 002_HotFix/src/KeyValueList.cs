/*
 * Stores key-value pairs in insertion order in a plain list and finds keys by a linear scan. Each
 * lookup goes through FindIndex, which on first use picks a KeyEqualsTester for the key type and
 * then compares keys from front to back, so the first matching pair wins. The indexer, Remove,
 * ContainsKey and TryGetValue all build on that index. Add appends without checking, so duplicate
 * keys can be stored, and only the first of them is reachable by key.
 */
using System;
using System.Collections.Generic;
using System.Text;

///
/// Emulates a Dictionary, except that it's based on a List<>.
/// It's slower than a Dictionary, but it allocates less memory, and
/// it preserves the order of the data that it contains.
/// (It does not implement IDictionary, simply because it gave me more flexibility to not do so,
/// and it was easier this way.)
///

public class KeyValueList<TKey, TValue>
{
    private readonly List<ListPair<TKey, TValue>> _list;

    /// <summary>
    /// Exposes the backing list itself; edits made through it change this collection.
    /// </summary>
    public List<ListPair<TKey, TValue>> List
    {
        get { return _list; }
    }

    /// <summary>
    /// May be set before use to supply custom equality; if left null, FindIndex fills it in.
    /// </summary>
    public KeyEqualsTester<TKey> KeyComparer { get; set; }
	
	public KeyValueList() : this(0){}

    public KeyValueList(int size)
    {
        _list = new List<ListPair<TKey, TValue>>(size);
    }

    /// <summary>
    /// Reading a missing key throws ArgumentOutOfRangeException; writing a missing key appends a
    /// new pair at the end.
    /// </summary>
    public TValue this[TKey key]
    {
        get
        {
            int index = FindIndex(key);
            if (index >= 0)
            {
                return _list[index].Value;
            }
            throw new ArgumentOutOfRangeException("key", $"Can not find key:{key}");
        }
        set
        {
            int index = FindIndex(key);
            if (index >= 0)
            {
                // ListPair is a class, so setting Value changes the stored pair in place.
                _list[index].Value = value;
                return;
            }
            this.Add(key, value);
        }
    }

    public int FindIndex(TKey key)
    {
        int count = _list.Count;
        if (KeyComparer == null)
        {
            // The tester is picked once and cached, so later lookups reuse it.
            KeyComparer = KeyEqualsTester<TKey>.Find();
        }
        for (int i = 0; i < count; i++)
        {
            // Returns the first match: with keys [5, 7, 5], looking up 5 gives index 0.
            if (KeyComparer.Equals(_list[i].Key, key))
            {
                return i;
            }
        }
        return -1;
    }

    public void Add(TKey key, TValue value)
    {
        // No duplicate check here; use the indexer to replace the value of an existing key.
        _list.Add(new ListPair<TKey, TValue>() { Key = key, Value = value });
    }

    public bool Remove(TKey key)
    {
        var index = FindIndex(key);
        if (index >= 0)
        {
            // Removes only the first matching pair; later pairs shift down and keep their order.
            _list.RemoveAt(index);
            return true;
        }
        return false;
    }

    public void Clear()
    {
        _list.Clear();
    }

    public bool ContainsKey(TKey key)
    {
        return FindIndex(key) >= 0;
    }

    public bool TryGetValue(TKey key, out TValue value)
    {
        int index = FindIndex(key);
        if (index >= 0)
        {
            value = _list[index].Value;
            return true;
        }

        value = default(TValue);
        return false;
    }

    /// <summary>
    /// A public GetEnumerator lets foreach walk the pairs in insertion order.
    /// </summary>
    public IEnumerator<ListPair<TKey, TValue>> GetEnumerator()
    {
        return _list.GetEnumerator();
    }
}

public class ListPair<TKey, TValue>
{
    public TKey Key;
    public TValue Value;

    public ListPair(TKey key, TValue value)
    {
        Key = key;
        Value = value;
    }

    public ListPair()
    {
    }

    public override string ToString()
    {
        StringBuilder builder = new StringBuilder();
        builder.Append('[');
        if (Key != null)
        {
            builder.Append(Key.ToString());
        }
        builder.Append(", ");
        if (Value != null)
        {
            builder.Append(Value.ToString());
        }
        builder.Append(']');
        return builder.ToString();
    }
}

public class KeyEqualsTester<T>
{
    public virtual bool Equals(T k1, T k2)
    {
        return k1.Equals(k2);
    }

    /// <summary>
    /// Returns a tester that compares with == when the key type is int or BaseType, and otherwise
    /// the base tester that calls Equals; the as cast succeeds because T is exactly that type in
    /// those branches.
    /// </summary>
    public static KeyEqualsTester<T> Find()
    {
        var tInsType = typeof(T);
        if (tInsType == typeof(int))
        {
            return new KeyEqualsTesterInt() as KeyEqualsTester<T>;
        }
        else if (tInsType == typeof(BaseType))
        {
            return new KeyEqualsTesterBaseType() as KeyEqualsTester<T>;
        }
        return new KeyEqualsTester<T>();
    }
}

public class KeyEqualsTesterInt : KeyEqualsTester<int>
{
    public override bool Equals(int k1, int k2)
    {
        return k1 == k2;
    }
}

public class KeyEqualsTesterBaseType : KeyEqualsTester<BaseType>
{
    public override bool Equals(BaseType k1, BaseType k2)
    {
        return k1 == k2;
    }
}
