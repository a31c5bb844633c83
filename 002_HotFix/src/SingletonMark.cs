/*
 * Keeps at most one mark per concrete type in a static dictionary keyed by runtime type, so
 * registering a new mark replaces the old one. The generic subclass gives each mark type static
 * access to that shared store. RemoveSelf removes the entry only if it still holds this instance,
 * while Remove drops whatever is registered for T. Clear empties the store for all types.
 */
using System;
using System.Collections.Generic;

public class SingletonMark
{
    private static readonly Dictionary<Type, SingletonMark> _markDict = new Dictionary<Type, SingletonMark>();
    
    protected static void AddNewMark<T>(T mark) where T : SingletonMark
    {
        // Keys come from the runtime type, while the lookups use typeof(T), and the two agree when
        // T is the mark's own class.
        var type = mark.GetType();
        _markDict[type] = mark;
    }
    protected static void RemoveMark<T>(T mark) where T : SingletonMark
    {
        var type = mark.GetType();
        SingletonMark t;
        if (_markDict.TryGetValue(type, out t) && t == mark)
            _markDict.Remove(type);
    }
    
    protected static void RemoveMark<T>() where T : SingletonMark
    {
        var type = typeof(T);
        if (_markDict.ContainsKey(type))
            _markDict.Remove(type);
    }
    
    public static T TryGetMark<T>() where T : SingletonMark
    {
        var type = typeof(T);

        if (_markDict.ContainsKey(type))
            return _markDict[type] as T;

        return default(T);
    }

    public static void Clear()
    {
        _markDict.Clear();
    }
}

public abstract class SingletonMark<T> : SingletonMark where T : SingletonMark
{

    public static bool Exist()
    {
        return TryGetMark<T>() != null;
    }

    public static T TryGetMark()
    {
        return TryGetMark<T>();
    }
    
    protected static void AddMark(T mark)
    {
        AddNewMark(mark);
    }

    public static void Remove()
    {
        RemoveMark<T>();
    }

    public void RemoveSelf()
    {
        RemoveMark(this);
    }
}
