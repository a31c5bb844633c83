/*
 * Pairs a list and a hash set, so iteration keeps insertion order while Contains is a set lookup.
 * Add does not skip duplicates, so the list can hold copies that the set counts once.
 */
using System;
using System.Collections.Generic;

public class HashSetList<T>
{
    private List<T> list = new List<T>();

    private HashSet<T> set = new HashSet<T>();

    public List<T> List
    {
        get { return list; }
    }

    public HashSet<T> Set
    {
        get { return set; }
    }

    public int Count { get { return List.Count; } }

    public void Add(T item)
    {
        Set.Add(item);
        List.Add(item);
    }

    public void Remove(T item)
    {
        Set.Remove(item);
        List.Remove(item);
    }

    public bool Contains(T item)
    {
        return set.Contains(item);
    }

    public void Clear()
    {
        Set.Clear();
        List.Clear();
    }

    public void ForEach(Action<T> work)
    {
        List.ForEach(work);
    }
}
