/*
 * Keeps a client-side copy of the player's autonomous fleet intellect items and their missions.
 * Blocking RPC calls fill and update this copy, and their success handlers replace or patch
 * CombatList and MissionList. After any change to CombatList, HandleCombatSystemInfo rebuilds the
 * fid-keyed index that the query methods read. UpdateFleetCombat or UpdateCombatMission is then
 * broadcast so listeners see the new state. Begin registers a push listener that triggers a full
 * reload. The unlock, upgrade and reward handlers index or append to the lists directly, so a full
 * load has to run before them.
 */
using System;
using System.Collections.Generic;

public class FleetCombatSystemInfo : Singleton<FleetCombatSystemInfo>
{
    /// <summary>
    /// Server push code; any push received on it triggers a full reload of both lists.
    /// </summary>
    private const int CombatSystemPushOpcode = 2661;

    /// <summary>
    /// Index of CombatList by fid, rebuilt by HandleCombatSystemInfo. When the list has several
    /// entries for one fid, this holds the first entry with a nonzero level, or the last entry if
    /// every entry for that fid is at level 0.
    /// </summary>
    private Dictionary<int, P_FleetCombatItem> _dicCombatItem = new Dictionary<int, P_FleetCombatItem>();
    public List<P_FleetCombatItem> CombatList { get; private set;}
    public List<P_CombatMission> MissionList { get; private set; }

    /// <summary>
    /// The push payload is ignored; the listener always refetches everything from the server.
    /// </summary>
    public override void Begin()
    {
        EventCenter.Instance.AddPushListener(CombatSystemPushOpcode, (int opcode, string data) =>
        {
            GetFleetCombatSystemInfo();
        });
    }

    public void Refresh(Action callback)
    {
        GetFleetCombatSystemInfo(callback);
    }

    public void GetFleetCombatSystemInfo(Action callback = null)
    {
        // The reply replaces both lists wholesale and the index is rebuilt. Both update events are
        // broadcast before the optional callback runs, so the callback and listeners see the same
        // state.
        Rpc.SendWithTouchBlocking<P_FleetCombatSystemInfo>("getAutonomousFleetIntellectInfo"
           , null
           , (P_FleetCombatSystemInfo data) =>
           {
               CombatList = data.fleet_list;
               MissionList = data.mission_list;
               HandleCombatSystemInfo();

               EventCenter.Instance.UpdateFleetCombat.Broadcast();
               EventCenter.Instance.UpdateCombatMission.Broadcast();

               if (callback != null)
               {
                   callback();
               }
           }
           , null);
    }

    /// <summary>
    /// 解锁作战系统功能
    /// </summary>
    public void UnlockCombatItem(Action<int> callback)
    {
        // The reply carries a single newly unlocked item. It is appended to CombatList rather than
        // reloading the list, and the callback receives its fid.
        Rpc.SendWithTouchBlocking<P_UnlockCombatItem>("unlockAutonomousFleetIntellect"
             , null
             , (P_UnlockCombatItem data) =>
             {
                 // Applies the reply's cost string to the player's item counts before the list
                 // changes.
                 Uinfo.Instance.AddAndReduceItem(string.Empty, data.cost_item);
                 CombatList.Add(data.fleet);
                 HandleCombatSystemInfo();
                 EventCenter.Instance.UpdateFleetCombat.Broadcast();
                 if (callback != null)
                 {
                     callback(data.fleet.fid);
                 }
             }
             , null);
    }

    /// <summary>
    /// 随机升级自律系统
    /// </summary>
    public void UpgradeRandomCombatIterm(int count, Action<P_UpgradeRandomCombatItem> callback)
    {
        Rpc.SendWithTouchBlocking<P_UpgradeRandomCombatItem>("upgradeAutonomousFleetIntellect"
             , Json.ToJsonString(count)
             , (P_UpgradeRandomCombatItem data) =>
             {
                 Uinfo.Instance.AddAndReduceItem(string.Empty, data.cost_item);
                 // The previous list is kept before it is replaced, so old levels can be compared
                 // against the index rebuilt from the new list.
                 var oldList = CombatList;
                 CombatList = data.fleet_list;
                 HandleCombatSystemInfo();
                 var list = new List<int>();
                 // Each old fid is looked up in the rebuilt index, so the new list is expected to
                 // contain every fid of the old one. Example: old fid 4 at lv 2 and new fid 4 at
                 // lv 3 puts 4 into LvUpItems; fids whose level did not rise are left out.
                 for (int i = 0; i < oldList.Count; i++)
                 {
                     var item = oldList[i];
                     if (_dicCombatItem[item.fid].lv > item.lv)
                     {
                         list.Add(item.fid);
                     }
                 }
                 // LvUpItems is filled on the client from the comparison, not taken from the
                 // reply.
                 data.LvUpItems = list;
                 EventCenter.Instance.UpdateFleetCombat.Broadcast();
                 if (callback != null)
                 {
                     callback(data);
                 }
             }
             , null);
    }

    /// <summary>
    /// 指定升级自律系统
    /// </summary>
    public void UpgradeCertainCombatIterm(int fid, Action callback)
    {
        // The reply item replaces only the first entry with the same fid, in place. If no entry
        // matches, the list is unchanged, but the index is still rebuilt.
        Rpc.SendWithTouchBlocking<P_UpgradeCombatItem>("directUpgradeAutonomousFleetIntellect"
           , Json.ToJsonString(fid)
           , (P_UpgradeCombatItem data) =>
           {
               Uinfo.Instance.AddAndReduceItem(string.Empty, data.cost_item);
               for (int i = 0; i < CombatList.Count; i++)
               {
                   if (CombatList[i].fid == data.fleet.fid)
                   {
                       CombatList[i] = data.fleet;
                       break;
                   }
               }
               HandleCombatSystemInfo();
               EventCenter.Instance.UpdateFleetCombat.Broadcast();
               if (callback != null)
               {
                   callback();
               }
           }
           , null);
    }

    /// <summary>
    /// 给作战队伍设置系统功能
    /// </summary>
    public void SetCombatItemToFleet(int fid, int teamId, Action callback = null)
    {
        // The team id is sent first and the fid second. The reply's full list replaces CombatList,
        // because the assignment can affect other entries' teamId.
        Rpc.SendWithTouchBlocking<P_SetCombatItemToFleet>("setAutonomousFleetIntellectTeam"
           , Json.ToJsonString(teamId, fid)
           , (P_SetCombatItemToFleet data) =>
           {
               CombatList = data.fleet_list;
               HandleCombatSystemInfo();
               EventCenter.Instance.UpdateFleetCombat.Broadcast();
               if (callback != null)
               {
                   callback();
               }
           }
           , null);
    }

    /// <summary>
    /// 领取任务奖励
    /// </summary>
    public void GetMissionReward(int tid, Action callback = null)
    {
        // Only the mission whose tid matches the reply is replaced, and only the first match.
        // Missions are not indexed, so no rebuild is needed here.
        Rpc.SendWithTouchBlocking<P_GetCombatMossionReward>("getAutonomousFleetIntellectUpReward"
           , Json.ToJsonString(tid)
           , (P_GetCombatMossionReward data) =>
           {
               Uinfo.Instance.AddItemAndShow(data.get_rewards);
               for (int i = 0; i < MissionList.Count; i++)
               {
                   if (MissionList[i].tid == data.mission_info.tid)
                   {
                       MissionList[i] = data.mission_info;
                       break;
                   }
               }
               EventCenter.Instance.UpdateCombatMission.Broadcast();
               if (callback != null)
               {
                   callback();
               }
           }
           , null);
    }

    #region 逻辑处理

    /// <summary>
    /// 根据队伍ID获取对应装备
    /// </summary>
    public P_FleetCombatItem GetCombatInfoByTeam(int teamId)
    {
        // Searches the list rather than the index. It returns the first entry with that teamId, or
        // null when no entry is assigned to the team.
        for (int i = 0; i < CombatList.Count; i++)
        {
            if (CombatList[i].teamId == teamId)
            {
                return CombatList[i];
            }
        }

        return null;
    }

    /// <summary>
    /// Index lookup, so it follows the duplicate rule of HandleCombatSystemInfo; returns null for
    /// an unknown fid.
    /// </summary>
    public P_FleetCombatItem GetCombatInfoByFid(int fid)
    {
        if (_dicCombatItem.ContainsKey(fid))
        {
            return _dicCombatItem[fid];
        }

        return null;
    }

    /// <summary>
    /// 是否有作战系统功能可以解锁
    /// </summary>
    public bool HaveCombatSystemToActive()
    {
        // Returns true as soon as any configured item can be unlocked; an empty config gives
        // false.
        var allConfig = Cfg.CombatSystem.GetDataList();
        for (int i = 0; i < allConfig.Count; i++)
        {
            var config = allConfig[i];
            if (IsCombatSystemToActive(config))
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// 作战系统功能是否已经解锁
    /// </summary>
    public bool IsCombatSystemActive(int fid)
    {
        var data = GetCombatInfoByFid(fid);
        // An entry at level 0 counts as locked even though it exists.
        return data != null && data.lv > 0;
    }

    /// <summary>
    /// 作战系统功能是否可以解锁
    /// </summary>
    public bool IsCombatSystemToActive(cfg_autonomous_fleet_intellect data)
    {
        // An item is unlockable only while it is missing or at level 0. Then every activation
        // condition must be met, meaning the item with that id must be at a level of at least
        // count. Example: a condition of id 3, count 2 fails while item 3 is at lv 1.
        var compare = GetCombatInfoByFid(data.id);
        if (compare == null || compare.lv == 0)
        {
            bool active = true;
            var list = data.GetActiveCondition();
            // An empty condition list leaves active true, so the item is unlockable.
            for (int i = 0; i < list.Length; i++)
            {
                var id = list[i].id;
                var lv = list[i].count;
                var info = GetCombatInfoByFid(id);
                if (info == null || info.lv < lv)
                {
                    active = false;
                    break;
                }
            }

            if (active)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// 某类型是否全部无法解锁
    /// </summary>
    public bool IsTypeAllCantActive(int type)
    {
        // Returns false once any item of the type is active or unlockable. A type with no config
        // entries also yields true.
        var allConfig = Cfg.CombatSystem.GetDataList();
        for (int i = 0; i < allConfig.Count; i++)
        {
            var config = allConfig[i];
            if (config.type == type)
            {
                if (IsCombatSystemActive(config.id) || IsCombatSystemToActive(config))
                {
                    return false;
                }
            }
        }

        return true;
    }

    /// <summary>
    /// 检查是否全部都已解锁
    /// </summary>
    public bool IsAllCombatSystemActive()
    {
        var allConfig = Cfg.CombatSystem.GetDataList();
        // Checks each configured fid through the index, so duplicate or level-0 entries do not
        // count as unlocked.
        for (int i = 0; i < allConfig.Count; i++)
        {
            if (!IsCombatSystemActive(allConfig[i].id))
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// 需要升级的系统功能个数
    /// </summary>
    public int GetNeedUpGradeCombatItemCount()
    {
        // Compares each list entry with the maximum level from config; duplicate fid entries are
        // each counted.
        int lessLvCount = 0;
        for (int i = 0; i < CombatList.Count; i++)
        {
            var maxLv = Cfg.CombatSystem.GetMaxLv(CombatList[i].fid);
            if (CombatList[i].lv < maxLv)
            {
                lessLvCount++;
            }
        }

        return lessLvCount;
    }

    public bool HaveMissionRewardToGet()
    {
        // MissionList stays null until the first full load, hence the guard.
        if (MissionList == null || MissionList.Count == 0)
        {
            return false;
        }

        for (int i = 0; i < MissionList.Count; i++)
        {
            // A mission counts when it is finished but its reward is not yet claimed.
            if (MissionList[i].finished && !MissionList[i].get_reward)
            {
                return true;
            }
        }

        return false;
    }

    private void HandleCombatSystemInfo()
    {
        // Clearing first drops fids that are no longer in the list.
        _dicCombatItem.Clear();
        for (int i = 0; i < CombatList.Count; i++)
        {

            if (!_dicCombatItem.ContainsKey(CombatList[i].fid))
            {
                _dicCombatItem.Add(CombatList[i].fid, CombatList[i]);
            }
            else
            {
                // A duplicate replaces the stored entry only while that entry is at level 0. Once
                // a leveled entry is stored, later duplicates are ignored.
                if (_dicCombatItem[CombatList[i].fid].lv == 0)
                {
                    _dicCombatItem[CombatList[i].fid] = CombatList[i];
                }
            }
        }
    }
    #endregion
}


#region 数据来源

public class P_FleetCombatSystemInfo
{
    public List<P_FleetCombatItem> fleet_list;
    public List<P_CombatMission> mission_list;
}

public class P_FleetCombatItem
{
    public int fid;
    public int teamId;
    public int lv;
    public int exp;
}

public class P_CombatMission
{
    public int tid;
    public bool get_reward;
    public bool finished;
    public int do_number;
    public long get_reward_ts;
    public long finish_ts;
}

public class P_UnlockCombatItem
{
    public string cost_item;
    public P_FleetCombatItem fleet;
}

public class P_UpgradeRandomCombatItem
{
    public string cost_item;
    public List<P_FleetCombatItem> fleet_list;
    /// <summary>
    /// Comma-separated fid|exp pairs, one per item that gained experience.
    /// </summary>
    public string add_exp;
    /// <summary>
    /// Comma-separated index|fid|exp triples. Each index points into the entries parsed from
    /// add_exp.
    /// </summary>
    public string add_exp_cri;
    public List<int> LvUpItems;

    public P_UpgradeCombatItemForShow[] GetUpGradeDetail()
    {
        // Example: add_exp "5|10,7|20" gives entries (fid 5, exp 10) and (fid 7, exp 20). Then
        // add_exp_cri "1|9|30" sets entry 1's explore_fid to 9 and explore_exp to 30.
        var splitval = add_exp.Split(',');
        var upExps = new P_UpgradeCombatItemForShow[splitval.Length];
        for (int i = 0; i < splitval.Length; i++)
        {
            var kvs = splitval[i].Split('|');
            upExps[i] = new P_UpgradeCombatItemForShow()
            {
                fid = Convert.ToInt32(kvs[0]),
                exp = Convert.ToInt32(kvs[1]),
            };
        }
        // When add_exp_cri is null or empty, the explore fields stay 0.
        if (!string.IsNullOrEmpty(add_exp_cri))
        {
            var crivals = add_exp_cri.Split(',');
            for (int i = 0; i < crivals.Length; i++)
            {
                var iterm = crivals[i].Split('|');
                int index = Convert.ToInt32(iterm[0]);
                upExps[index].explore_fid = Convert.ToInt32(iterm[1]);
                upExps[index].explore_exp = Convert.ToInt32(iterm[2]);
            }
        }
        return upExps;
    }
}

public class P_UpgradeCombatItem
{
    public string cost_item;
    public P_FleetCombatItem fleet;
}

public class P_SetCombatItemToFleet
{
    public List<P_FleetCombatItem> fleet_list;
}

public class P_GetCombatMossionReward
{
    public string get_rewards;
    public P_CombatMission mission_info;
}

//前端展示对比用
public class P_UpgradeCombatItemForShow
{
    public int fid;
    public int exp;
    public int explore_fid;
    public int explore_exp;
}

#endregion
