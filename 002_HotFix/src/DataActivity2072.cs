/*
 * Looks up fields of world-boss challenge missions by tid in the dictionary handed to Init, which
 * must run first. Each getter checks the key and returns a neutral default when tid is absent:
 * null for description and reward, 0 for counts and exp, false for the daily flag and an empty
 * string for click.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class DataActivity2072
{
    private Dictionary<int, cfg_world_boss_challenge_mission> _missionData;

    public void Init(Dictionary<int, cfg_world_boss_challenge_mission> missionData)
    {
        _missionData = missionData;
    }

    public string GetMissionDesc(int tid)
    {
        if (!_missionData.ContainsKey(tid))
        {
            return null;
        }
        return _missionData[tid].desc;
    }

    public int GetNeedCount(int tid)
    {
        if (!_missionData.ContainsKey(tid))
        {
            return 0;
        }
        return _missionData[tid].need_count;
    }

    public List<P_Item3> GetReward(int tid)
    {
        if (!_missionData.ContainsKey(tid))
        {
            return null;
        }
        // Parses the reward string with GlobalUtils.ParseItem3 and copies the result into a new
        // list on each call.
        return GlobalUtils.ParseItem3(_missionData[tid].reward).ToList();
    }

    public bool IsDailyMission(int tid)
    {
        if (!_missionData.ContainsKey(tid))
        {
            return false;
        }
        // Only day_type 1 counts as daily, and every other value gives false.
        return _missionData[tid].day_type==1;
    }

    public int GetAddExp(int tid)
    {
        if (!_missionData.ContainsKey(tid))
        {
            return 0;
        }
        return _missionData[tid].exp;
    }

    public string GetClickFlow(int tid)
    {
        if (!_missionData.ContainsKey(tid))
        {
            return "";
        }
        return _missionData[tid].click;
    }
}
