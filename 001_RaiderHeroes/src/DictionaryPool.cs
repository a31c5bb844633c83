/*
 * Each key and value type pair gets its own static pool of dictionaries; Get takes one from it,
 * Release puts it back, and the pool is given Clear as its cleanup callback.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Dictionary缓存
/// 键值对慎用, 只用作临时缓存
/// 用完立即释放!
/// </summary>
internal static class DictionaryPool<T1, T2>
{
    private static readonly Pool<Dictionary<T1, T2>> dicPool = new Pool<Dictionary<T1, T2>>(() => new Dictionary<T1, T2>(), null, l=>l.Clear(), 1);

    public static Dictionary<T1, T2> Get()
    {
        return DictionaryPool<T1, T2>.dicPool.Get();
    }

    public static void Release(Dictionary<T1, T2> toRelease)
    {
        DictionaryPool<T1, T2>.dicPool.Put(toRelease);
    }
}
