/*
 * Holds the client state of activity 2117: per-state records, each with attack lists, a
 * next-attack timestamp and a finish flag, parsed into ActInfo while the activity runs. The
 * P_Act2117Data helpers find the record whose state matches the player's ustate, gather all
 * attacks into one list, check finish flags and compute the seconds left until the next attack.
 * The activity class adds a shop purchase, a rank query that hands the server reply straight to
 * the caller, and a check whether a given castle id appears among any attacks.
 */
using System.Collections.Generic;
using LitJson;
using UnityEngine;

/// <summary>
/// 最强战队
/// </summary>
public class ActInfo_2117 : ActivityInfo
{
    private static ActInfo_2117 _inst;
    public static ActInfo_2117 Instance
    {
        get
        {
            // The cache is dropped once the activity leaves its duration, and that call returns
            // null; a later call with no cache fetches the info again.
            if (_inst != null && !Singleton<ActivityManager>.Instance.IsActDuration(2117))
            {
                _inst = null;
            }
            else if (_inst == null)
            {
                _inst = (ActInfo_2117)Singleton<ActivityManager>.Instance.GetActivityInfo(2117);
            }
            return _inst;
        }
    }

    public P_Act2117Data ActInfo { get; private set; }

    #region 初始化
    public override void InitUnique()
    {
        // Outside the duration ActInfo is left unchanged, so it stays null if it was never parsed.
        if (!this._data.IsDuration())
        {
            return;
        }

        _inst = (ActInfo_2117)Singleton<ActivityManager>.Instance.GetActivityInfo(_aid);
        ActInfo = JsonMapper.ToObject<P_Act2117Data>(_data.avalue["data"].ToString());
    }
    #endregion

    #region 商店
    public void BuyShopItem(int shopId, int count, System.Action callback = null)
    {
        // Only item gains and costs are applied; a purchase updates neither ActInfo nor any event.
        Rpc.SendWithTouchBlocking<P_Act2117BuyShopItem>("buyAct2117ShopItems", Json.ToJsonString(new object[] {
            shopId, count
        }), (data) =>
        {
            Uinfo.Instance.AddAndReduceItem(data.get_item, data.cost_item, false);
            //奖励显示
            MessageManager.ShowRewards(data.get_item);

            callback?.Invoke();
        });
    }
    #endregion

    #region 排行榜
    public void GetRankInfo(System.Action<P_GetAct2117Rank> callback)
    {
        // No arguments are sent; the reply is passed unchanged to callback.
        Rpc.SendWithTouchBlocking<P_GetAct2117Rank>("getAct2117RankInfo", null, (data) =>
        {
            callback?.Invoke(data);
        });
    }
    #endregion

    /// <summary>
    /// 是否在打该阵营
    /// </summary>
    /// <param name="planetId"></param>
    /// <returns></returns>
    public bool IsInAttackList(int planetId)
    {
        // Goes through GetAllAtkList, so each call also rewrites every attack's state field;
        // matching is by castle_id, and the first hit returns true.
        var attackList = ActInfo.GetAllAtkList();
        foreach (var attack in attackList)
        {
            if (attack.castle_id == planetId)
            {
                return true;
            }
        }
        return false;
    }
}

public class P_Act2117Data
{
    public int step;
    public List<P_Act2117StateInfo> info_list;

    public P_Act2117StateInfo GetMyStateInfo()
    {
        // A null info_list, or no record with the player's ustate, gives null.
        if (info_list != null)
        {
            foreach (var info in info_list)
            {
                if (info.state == Singleton<PlayerInfo>.Instance.Info.ustate)
                {
                    return info;
                }
            }
        }
        return null;
    }

    public List<P_Act2117Attack> GetAllAtkList()
    {
        // A new list is built on each call, but the attack objects inside it are the stored ones,
        // so the state copied onto them stays in ActInfo.
        var atkList = new List<P_Act2117Attack>();
        if (info_list != null)
        {
            foreach (var stateInfo in info_list)
            {
                if (stateInfo.attack_list != null)
                {
                    //先把星球阵营赋值给attack
                    for (int i = 0; i < stateInfo.attack_list.Count; i++)
                    {
                        stateInfo.attack_list[i].state = stateInfo.state;
                    }
                    atkList.AddRange(stateInfo.attack_list);
                }
            }
        }
        return atkList;
    }

    /// <summary>
    /// 某个阵营是否该阵营所有攻打全结束了
    /// </summary>
    /// <returns></returns>
    public bool IsMyStateFinished()
    {
        // A missing record counts as not finished.
        var my = GetMyStateInfo();
        return my != null && my.finish == 1;
    }

    /// <summary>
    /// 某个阵营是否全部结束了
    /// </summary>
    /// <returns></returns>
    public bool IsAllStateFinished()
    {
        // A null or empty info_list counts as all finished, since no record then has finish 0.
        if (info_list != null)
        {
            foreach (var info in info_list)
            {
                if (info.finish == 0)
                {
                    return false;
                }
            }
        }
        return true;
    }

    /// <summary>
    /// 下一次攻击的剩余时间，单位秒
    /// </summary>
    /// <returns></returns>
    public long GetNextAttackTime()
    {
        // The player's own record wins while it is unfinished; otherwise the first unfinished
        // record in list order supplies the timestamp.
        var my = GetMyStateInfo();
        long ts = 0;
        if (my != null && my.finish == 0)
        {
            ts = my.next_attack_ts;
        }
        else if (info_list != null)
        {
            // Skipped when info_list is null, leaving ts at 0.
            for (int i = 0; i < info_list.Count; i++)
            {
                if (info_list[i].finish == 0)
                {
                    ts = info_list[i].next_attack_ts;
                    break;
                }
            }
        }

        // Remaining seconds are clamped at 0; e.g. ts 1000 with now 940 gives 60, while now 1100
        // gives 0. With no unfinished record, ts stays 0, so the result is 0.
        var sec = ts - TimeManager.ServerTimestamp;
        sec = sec > 0 ? sec : 0;
        return sec;
    }
}

public class P_Act2117StateInfo
{
    public int castle_id;
    public long next_attack_ts;
    public int finish;
    public int state;
    /// <summary>
    /// GetAllAtkList copies this record's state onto each entry.
    /// </summary>
    public List<P_Act2117Attack> attack_list;
}

public class P_Act2117Attack
{
    public int uid;
    public string uname;
    public int castle_id;
    public int end_ts;
    public int land_type;
    public int land_lv;
    /// <summary> 0该阵营敌方基地，1该阵营己方基地 </summary>
    public int state;
    /// <summary> 外观 </summary>
    public int coating_id;
}

class P_Act2117BuyShopItem
{
    public string cost_item;
    public string get_item;
}

public class P_GetAct2117Rank
{
    public int my_point;
    public int my_rank;
    public List<P_Act2117Rank> rank_list;
}

public class P_Act2117Rank
{
    public int uid;
    public int point;
    public int rank;
    public string name;
    public int state;
}
