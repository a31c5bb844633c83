/*
 * Keeps a static registry of guide effects. Every EffectManageable adds itself in its constructor
 * and leaves through RemoveFromList, and the Find methods look entries up by parent transform,
 * exact runtime type and tag. Lookups run DefaultCheck on each hit; a failing check removes that
 * entry, so the search repeats until a live match or none is found. Clear empties the registry
 * without destroying any GameObjects.
 */
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// 引导物体基类
/// </summary>
public class EffectManageable
{
    public UnityEngine.Transform Parent { protected set; get; }           // 父节点

    public int Tag { protected set; get; }                                // 引导光效的特征tag

    /// <summary>
    /// Registration happens in this base constructor, before the derived constructor body runs, so
    /// a derived constructor that throws still leaves the object in the list.
    /// </summary>
    public EffectManageable(UnityEngine.Transform parent, int tag)
    {
        Parent = parent;
        Tag = tag;
        AddToList();
    }

    private void AddToList()
    {
        EffectManager.OnCreate(this);
    }

    protected virtual void RemoveFromList()
    {
        EffectManager.OnRemove(this);
    }

    /// <summary>
    /// 默认的有效性检查  -- 默认检查物体父节点
    /// </summary>
    public virtual bool DefaultCheck()
    {
        if (Parent == null)
        {
            RemoveFromList();
            return false;
        }
        return true;
    }
}
/// <summary>
/// UI引导光效管理器
/// </summary>
public static class EffectManager
{
    /// <summary> 记录生成的所有引导光效</summary>
    private static List<EffectManageable> _effectsList = new List<EffectManageable>();


    /// <summary>
    /// 根据transform查找引导光效
    /// </summary>
    public static T FindEffectByTransform<T>(UnityEngine.Transform parent) where T : EffectManageable
    {
        // The type match is exact, so subclasses of T are not found. Each failing DefaultCheck
        // shown here removes its entry, shrinking the list by one, so the retry ends.
        var di = _effectsList.FirstOrDefault(d => d.Parent == parent && d.GetType() == typeof(T)) as T;
        if (di != null && !di.DefaultCheck())
        {
            return FindEffectByTransform<T>(parent);
        }
        return di;
    }

    /// <summary>
    /// 根据transform和Tag唯一查找引导光效
    /// </summary>
    public static T FindEffect<T>(UnityEngine.Transform parent, int iconTag) where T : EffectManageable
    {
        // Same as above with the tag added; if several entries match, the earliest registered
        // wins.
        var di = _effectsList.FirstOrDefault(d => d.Parent == parent && d.GetType() == typeof(T) && d.Tag == iconTag) as T;
        if (di != null && !di.DefaultCheck())
        {
            return FindEffect<T>(parent, iconTag);
        }
        return di;
    }

    /// <summary>
    /// 根据Tag查找引导光效
    /// </summary>
    public static T FindEffectByTag<T>(int iconTag) where T : EffectManageable
    {
        var di = _effectsList.FirstOrDefault(d => d.Tag == iconTag && d.GetType() == typeof(T)) as T;
        if (di != null && !di.DefaultCheck())
        {
            return FindEffectByTag<T>(iconTag);
        }
        return di;
    }

    /// <summary>
    /// 根据Tag查找引导光效
    /// </summary>
    public static List<T> FindEffects<T>(int iconTag) where T : EffectManageable
    {
        // Matches are collected newest first, by walking the registration order backwards. If any
        // of them fails DefaultCheck it has already removed itself, and the whole search is
        // redone, so the returned list holds only entries that passed.
        var di = _effectsList.FindAll((d) =>
        {
            return d.Tag == iconTag && d.GetType() == typeof(T);
        }
        );
        List<T> list = new List<T>();

        for (int i = di.Count - 1; i >= 0; i--)
        {
            var item = di[i];
            list.Add(item as T);
        }

        bool needUpdate = false;
        for (int i = list.Count - 1; i >= 0; i--)
        {
            if (!list[i].DefaultCheck())
            {
                needUpdate = true;
            }
        }
        if (needUpdate)
        {
            return FindEffects<T>(iconTag);
        }

        return list;
    }
    /// <summary>
    /// 当引导光效对象被创建时
    /// </summary>
    /// <param name="effect"></param>
    /// <typeparam name="T"></typeparam>
    public static void OnCreate<T>(T effect) where T : EffectManageable
    {
        _effectsList.Add(effect);
    }

    /// <summary>
    /// 当引导光效对象被销毁时
    /// </summary>
    /// <param name="effect"></param>
    /// <typeparam name="T"></typeparam>
    public static void OnRemove<T>(T effect) where T : EffectManageable
    {
        // The guard makes a second removal of the same object harmless.
        if (_effectsList.Contains(effect))
        {
            _effectsList.Remove(effect);
        }
    }


    /// <summary>
    /// Only forgets the wrappers; the effect GameObjects and any button listeners remain.
    /// </summary>
    public static void Clear()
    {
        _effectsList.Clear();
    }
}
