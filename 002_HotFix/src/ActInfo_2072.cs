using System;
using System.Collections.Generic;
using LitJson;

/// <summary>
/// 世界Boss: the boss corrodes planets, its guards (grand servants) are attacked in state battles,
/// and challenge missions raise the challenge progress.
/// </summary>
public class ActInfo_2072 : ActivityInfo
{
    private static ActInfo_2072 _inst;
    public static ActInfo_2072 Inst
    {
        get
        {
            // Same expiry rule as the other activities: once out of duration the cache is dropped
            // and Inst returns null.
            if (_inst != null && !Singleton<ActivityManager>.Instance.IsActDuration(2072))
            {
                _inst = null;
            }
            else if (_inst == null)
            {
                _inst = (ActInfo_2072)Singleton<ActivityManager>.Instance.GetActivityInfo(2072);
            }
            return _inst;
        }
    }

    public P_2072BossInfo BossInfo;

    public override void InitUnique()
    {
        if (!this._data.IsDuration())
        {
            return;
        }

        _inst = this;
        BossInfo = JsonMapper.ToObject<P_2072BossInfo>(this._data.avalue["data"].ToString());
    }

    public void GetMissionReward(int tid)
    {
        Rpc.SendWithTouchBlocking<string>("getAct2072MissionReward", Json.ToJsonString(tid), getItems =>
        {
            BossInfo.mission_list.Find(m => m.tid == tid).get_reward = 1;
            Uinfo.Instance.AddItemAndShow(getItems);
            EventCenter.Instance.Act2072MissionUpdate.Broadcast();
        });
    }

    public void GetGrandServantInfo(P_WorldUnitInfo planetInfo, Action<P_2072GrandServantInfo> callback)
    {
        Rpc.Send<P_2072GrandServantInfo>("getAct2072GrandServantInfo", Json.ToJsonString(planetInfo.planet_id), callback);
    }

    /// <summary>
    /// Opens a state battle against the guard on that planet.
    /// </summary>
    public void CreateAttackWorldBossGrandServent(int planetId, Action callback)
    {
        Rpc.SendWithTouchBlocking<P_None>("createAct2072GrandServantBattle", Json.ToJsonString(planetId), data => callback());
    }
}

public class P_2072BossInfo
{
    /// <summary>1 is the boss of the level 2 planets, else of the level 12 ones.</summary>
    public int boss;
    public int corrosion_status;
    public int challenge_exp;
    public int max_challenge_exp;
    public List<P_WorldBossMission> mission_list = new List<P_WorldBossMission>();
}

public class P_WorldBossMission
{
    public int tid;
    public int mission_group;
    public long do_number;
    public int finished;
    public int get_reward;

    public bool IsDailyMission { get { return Cfg.Activity2072.IsDailyMission(tid); } }
}

public class P_2072GrandServantInfo
{
    public long soldier_count;
    public string drop;
}
