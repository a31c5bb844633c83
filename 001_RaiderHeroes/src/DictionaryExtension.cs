/*
 * Lets a Dictionary be walked with a callback that receives each key and value, in the
 * dictionary's own enumeration order.
 */
using System;
using System.Collections.Generic;

public static class DictionaryExtension
{
    public static void ForEach<TKey, TValue>(this Dictionary<TKey, TValue> dic, Action<TKey, TValue> eachFunc)
    {
        var enumerator = dic.GetEnumerator();
        while (enumerator.MoveNext())
        {
            var cur = enumerator.Current;
            eachFunc(cur.Key, cur.Value);
        }
    }
}
