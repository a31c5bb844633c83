/*
 * Holds the state reward and rank reward tables. Init stores them and also sorts the reward rows
 * of types 1, 2 and 3 into three lists that GetRewardsByType hands out directly. Rows of other
 * types stay only in Data. The other lookups scan Data or RankReward linearly and throw when
 * nothing matches, so Init must run before any of them.
 */
using System;
using System.Collections.Generic;

public class DataStateReward
{
    public List<cfg_state_rank_reward> RankReward;
    public List<cfg_state_reward> Data = new List<cfg_state_reward>();
    private List<cfg_state_reward> cityBattle, stateBattle, build;

    /// <summary>
    /// Returns the first row in list order matching both type and count; a later duplicate is never
    /// returned.
    /// </summary>
    public cfg_state_reward GetData(int type, int count)
    {
        cfg_state_reward data = null;

        for (int i = 0; i < Data.Count; i++)
        {
            var sr = Data[i];
            if (sr.type == type && sr.count == count)
            {
                data = sr;
                break;
            }
        }
        if (data == null)
        {
            throw new KeyNotFoundException("Can't find the State Reward data, type = " + type + ", count = " + count);
        }
        return data;
    }
    /// <summary>
    /// 根据id去获取数据
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    public cfg_state_reward GetData(int id)
    {
        cfg_state_reward data = null;
        for (int i = 0; i < Data.Count; i++)
        {
            var sr = Data[i];
            if (sr.id == id)
            {
                data = sr;
                break;
            }
        }
        if (data == null)
        {
            throw new KeyNotFoundException("Can't find the State Reward data, id = " + id);
        }
        return data;
    }
    public void Init(List<cfg_state_reward> data, List<cfg_state_rank_reward> rankReward)
    {
        Data = data;
        RankReward = rankReward;
        // Created on first use with room for three rows each.
        if (cityBattle == null)
        {
            cityBattle = new List<cfg_state_reward>(3);
        }
        if (stateBattle == null)
        {
            stateBattle = new List<cfg_state_reward>(3);
        }
        if (build == null)
        {
            build = new List<cfg_state_reward>(3);
        }
        for (int i = 0; i < data.Count; ++i)
        {
            switch (data[i].type)
            {
                case 1:
                    cityBattle.Add(data[i]);
                    break;
                case 2:
                    stateBattle.Add(data[i]);
                    break;
                case 3:
                    build.Add(data[i]);
                    break;
            }
        }
    }

    public int GetId(int type, int count)
    {
        return GetData(type, count).id;
    }

    /// <summary>
    /// Returns the stored list itself, so changes made by the caller show up in later calls; an
    /// unknown type throws.
    /// </summary>
    public List<cfg_state_reward> GetRewardsByType(int type)
    {
        switch (type)
        {
            case 1: return cityBattle;
            case 2: return stateBattle;
            case 3: return build;
        }
        throw new Exception("cfg_state_reward can't find type=" + type);
    }

    /// <summary>
    /// Counts come out in Data order, unsorted and with duplicates kept; an unknown type gives an
    /// empty list instead of throwing.
    /// </summary>
    public List<int> GetCountSteps(int type)
    {
        List<int> c = new List<int>();
        for (int i = 0; i < Data.Count; i++)
        {
            var data = Data[i];
            if (data.type == type)
            {
                c.Add(data.count);
            }
        }
        return c;
    }

    /// <summary>
    /// 根据排行获得奖励数据
    /// </summary>
    /// <param name="rank"></param>
    /// <returns></returns>
    public cfg_state_rank_reward GetDataByRank(int rank)
    {
        // The first row whose InThisRank accepts the rank wins, so overlapping ranges resolve to
        // the earlier row.
        for (int i = 0; i < RankReward.Count; i++)
        {
            var rd = RankReward[i];
            if (rd.InThisRank(rank))
            {
                return rd;
            }
        }
        throw new ArgumentException("can't find reward of rank " + rank);
    }

    /// <summary>
    /// 根据排行获得奖励数据-道具1
    /// </summary>
    /// <param name="rank"></param>
    /// <returns></returns>
    public P_Item GetReward1ByRank(int rank)
    {
        // Only the first item parsed from reward is returned; an empty reward throws.
        var data = GetDataByRank(rank);
        if (string.IsNullOrEmpty(data.reward))
        {
            throw new Exception("cfg_state_rank_reward reward should not empty min_rank=" + data.min_rank);
        }
        return GlobalUtils.ParseItem(data.reward)[0];
    }
}
