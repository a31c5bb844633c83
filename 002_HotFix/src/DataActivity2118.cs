/*
 * Serves activity 2118 config. Init stores the gift, normal reward, super reward and task tables,
 * and the getters pick rows by step, score and claim history. The step-based reward lookups depend
 * on each table being ordered by ascending step. The super-reward checks are all built on
 * GetSuperRewardList. Init must run before the list-based getters are used.
 */
using System;
using System.Collections.Generic;

public class DataActivity2118
{
    /// <summary>
    /// Returns the same array instance on every call, so a caller that edits it changes the cost
    /// seen by every other caller.
    /// </summary>
    public P_Item[] GetMakeFireCrackerCost()
    {
        return MakeFireCrackerCost;
    }

    public P_Item GetLightFirecrackersCost()
    {
        return new P_Item(80104, 1);
    }

    public List<cfg_act_2118_gift> GetGiftList()
    {
        return _listGift;
    }

    /// <summary>
    /// Scans rows in order and stops at the first step above the requested one. It clears the list
    /// each time a higher step begins, so only rows of the highest step not above the requested
    /// step remain. For example, steps 1,1,2,2,3 with step 2 give the two step-2 rows, and step 0
    /// gives an empty list.
    /// </summary>
    public List<cfg_act_2118_normal_reward> GetNormalRewardList(int step)
    {
        var list = new List<cfg_act_2118_normal_reward>();
        int curStep = 0;
        for (var index = 0; index < _listNormalReward.Count; index++)
        {
            var v = _listNormalReward[index];
            if (v.step > step)
            {
                break;
            }

            if (curStep < v.step)
            {
                curStep = v.step;
                list.Clear();
            }

            list.Add(v);
        }

        return list;
    }

    /// <summary>
    /// Uses the same highest-step selection as GetNormalRewardList, over the super reward table.
    /// </summary>
    public List<cfg_act_2118_super_reward> GetSuperRewardList(int step)
    {
        var list = new List<cfg_act_2118_super_reward>();
        int curStep = 0;
        for (var index = 0; index < _listSuperReward.Count; index++)
        {
            var v = _listSuperReward[index];
            if (v.step > step)
            {
                break;
            }

            if (curStep < v.step)
            {
                curStep = v.step;
                list.Clear();
            }

            list.Add(v);
        }

        return list;
    }

    /// <summary>
    /// Walks the current step's rows from last to first. It returns the first id whose need_point
    /// the score reaches and that is not in gotList; 0 means no row qualifies.
    /// </summary>
    public int GetCurSuperRewardId(int fireScore, int step, List<int> gotList)
    {
        var list = GetSuperRewardList(step);
        for (int i = list.Count - 1; i >= 0; i--)
        {
            var data = list[i];
            if (fireScore >= data.need_point)
            {
                var id = data.id;
                if (gotList.Contains(id))
                {
                    continue;
                }
                else
                {
                    return id;
                }
            }
        }

        return 0;
    }

    /// <summary>
    /// Gives the threshold for the next claim: the need_point of the row at index fireCount, or of
    /// the last row once fireCount reaches the row count, which needs a non-empty list. A negative
    /// fireCount gives 0.
    /// </summary>
    public int GetSuperRewardLimit(int fireCount, int step)
    {
        var fireLimit = 0;
        var list = GetSuperRewardList(step);
        if (fireCount >= list.Count)
        {
            fireLimit = list[list.Count - 1].need_point;
        }
        else if (fireCount >= 0)
        {
            fireLimit = list[fireCount].need_point;
        }

        return fireLimit;
    }

    /// <summary>
    /// Returns false once every row of the step has been claimed; otherwise it compares the score
    /// against GetSuperRewardLimit.
    /// </summary>
    public bool CanGetSuperReward(int firePoint, int fireCount, int step)
    {
        var list = GetSuperRewardList(step);
        if (fireCount >= list.Count)
        {
            return false;
        }

        return firePoint >= GetSuperRewardLimit(fireCount, step);
    }

    /// <summary>
    /// Linear scan by tid; returns null when no task matches.
    /// </summary>
    public cfg_act_2118_task GetMissionData(int tid)
    {
        foreach (var data in _listTask)
        {
            if (data.tid == tid)
            {
                return data;
            }
        }

        return null;
    }


    private List<cfg_act_2118_gift> _listGift;
    private List<cfg_act_2118_normal_reward> _listNormalReward;
    private List<cfg_act_2118_super_reward> _listSuperReward;
    private List<cfg_act_2118_task> _listTask;
    private P_Item[] MakeFireCrackerCost = { new P_Item(80101, 1), new P_Item(80102, 1), new P_Item(80103, 1) };

    public void Init(List<cfg_act_2118_gift> cfg_act_2118_gifts,
        List<cfg_act_2118_normal_reward> cfg_act_2118_normal_rewards,
        List<cfg_act_2118_super_reward> cfg_act_2118_super_rewards,
        List<cfg_act_2118_task> cfg_act_2118_tasks)
    {
        _listGift = cfg_act_2118_gifts;
        _listNormalReward = cfg_act_2118_normal_rewards;
        _listSuperReward = cfg_act_2118_super_rewards;
        _listTask = cfg_act_2118_tasks;
    }
}
