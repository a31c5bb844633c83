/*
 * Wraps the rebel schedule table keyed by mid and reads its reward strings. Init stores the table
 * and records each key's enumeration position in midDict. The Previous methods use midDict to find
 * the entry just before a mid. GetData throws for an absent mid, and every reward getter goes
 * through it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DataRebelSchedule
{
    private Dictionary<int, cfg_rebel_schedule> Data = new Dictionary<int, cfg_rebel_schedule>();
    /// <summary>
    /// Maps each key to its zero-based enumeration index; keys 10, 20 and 30 map to 0, 1 and 2.
    /// </summary>
    private Dictionary<int, int> midDict = new Dictionary<int, int>();

    public void Init(Dictionary<int, cfg_rebel_schedule> data)
    {
        Data = data;

        int i = 0;
        // Cleared so that a repeated Init does not hit duplicate-key errors from Add.
        midDict.Clear();
        foreach (int key in data.Keys)
        {
            midDict.Add(key, i++);
        }
    }

    public cfg_rebel_schedule GetData(int mid)
    {
        cfg_rebel_schedule data;
        Data.TryGetValue(mid, out data);

        if(data == null)
        {
            throw new KeyNotFoundException("Can't find cfg_rebel_schedule data, mid = " + mid);
        }

        return data;
    }

    public P_Item[] GetRewards(int mid)
    {
        var data = GetData(mid);
        if (string.IsNullOrEmpty(data.reward_client))
        {
            return null;
        }

        return GlobalUtils.ParseItem(data.reward_client);
    }

    /// <summary>
    /// Splits rand_reward_client on ',' into P_Item entries. Ids 70050, 70051 and 70052 are kept
    /// only while the TimeMechine building is active; other ids are always kept.
    /// </summary>
    public List<P_Item> GetRandRewards(int mid)
    {
        var data = GetData(mid);
        if (string.IsNullOrEmpty(data.rand_reward_client))
        {
            return null;
        }

        var rewards = new List<P_Item>();

        var strs = data.rand_reward_client.Split(',');
        foreach (var s in strs)
        {
            P_Item item = new P_Item(s);
            if (item.id == 70050 || item.id == 70052 || item.id == 70051)
            {
                if (Singleton<BuildingInfo>.Instance.IsBuildingActive(BuildingID.TimeMechine))
                {
                    rewards.Add(item);
                }
            }
            else
            {
                rewards.Add(item);
            }
        }

        return rewards;
    }

    /// <summary>
    /// Returns the first reward entry with the given id, or null.
    /// </summary>
    public P_Item GetItem(int mid, int itemId)
    {
        var rewards = GetRewards(mid);
        if (rewards == null)
        {
            return null;
        }
        for (int i = 0; i < rewards.Length; i++)
        {
            if (rewards[i].id == itemId)
            {
                return rewards[i];
            }
        }
        return null;
    }

    /// <summary>
    /// 取关卡的上一个的奖励列表
    /// </summary>
    /// <param name="mid"></param>
    /// <returns></returns>
    public P_Item[] GetPreviousRewards(int mid)
    {
        // Throws KeyNotFoundException for a mid not in the table; the entry at index 0 has no
        // previous.
        var t = midDict[mid];
        if (t <= 0)
        {
            return null;
        }

        foreach (var pair in midDict)
        {
            if (pair.Value == t - 1)
            {
                return GetRewards(pair.Key);
            }
        }
        return null;
    }

    /// <summary>
    /// 取关卡的上一个的奖励
    /// </summary>
    /// <param name="mid"></param>
    /// <returns></returns>
    public P_Item GetPreviousItem(int mid, int itemid)
    {
        // With no earlier entry, or no matching item in it, returns the item with count 0 rather
        // than null.
        var t = midDict[mid];
        if (t <= 0)
        {
            return new P_Item(itemid, 0);
        }

        P_Item item = null;
        foreach (var pair in midDict)
        {
            if (pair.Value == t - 1)
            {
                item = GetItem(pair.Key, itemid);
            }
        }

        if (item == null)
        {
            item = new P_Item(itemid, 0);
        }

        return item;
    }

    /// <summary>
    /// Returns mid when it is a key; otherwise returns the largest key below mid, so keys 10, 20
    /// and 30 with mid 25 give 20. Returns 0 when no key is smaller.
    /// </summary>
    public int GetSweepMid(int mid)
    {
        if (Data.ContainsKey(mid))
        {
            return mid;
        }

        var t = 0;
        foreach (var pair in Data)
        {
            if (mid > pair.Key && pair.Key > t)
            {
                t = pair.Key;
            }
        }
        return t;
    }

    public bool IsBossMid(int mid)
    {
        return Data.ContainsKey(mid);
    }
}
