/*
 * Holds the player's level-reward state: experience, whether the second reward tier is unlocked,
 * claimed flags per level, and the weekly and challenge missions. Refresh fetches the full state.
 * Init rebuilds the per-level list from the MatrixPlanPrize config, appends an extra entry with Id
 * -1 gated by MaxExp and LeftExCount, and marks claimed rewards from the reply. Claim, buy and
 * mission calls go to the server first, then either refresh or patch local fields, and each path
 * broadcasts UpdateMatrixPlan. MatrixPlanItemData reads Exp and LeftExCount back from this
 * singleton to decide which levels are reachable.
 */
using System.Collections.Generic;
using UnityEngine;

//传变模块：数据类
public class MatrixPlanInfo : Singleton<MatrixPlanInfo>
{
    public bool UnLockPro { get; private set; }
    public int Exp { get; private set; }
    public int LeftExCount { get; private set; }
    /// <summary>
    /// Read from the server-wide switch on each access; not cached here.
    /// </summary>
    public int Open
    {
        get
        {
            return ServerInfoOpen.Instance.Info.matrix_plan_open;
        }
    }

    public long LeftTime
    {
        get
        {
            // Time left until the season end timestamp; it turns negative once that moment passes.
            return ServerStateList.Instance.SeasonInfo.season_ts.end_ts - TimeManager.ServerTimestamp;
        }
    }

    public long RewardLeftTime
    {
        get
        {
            return ServerStateList.Instance.SeasonInfo.season_ts.reward_ts - TimeManager.ServerTimestamp;
        }
    }

    public List<MatrixPlanItemData> MatrixPlanItemList = new List<MatrixPlanItemData>();

    public List<P_MatrixMission> WeeklyMissionList = new List<P_MatrixMission>();

    public List<P_MatrixMission> ChallengeMissionList = new List<P_MatrixMission>();
    
    public override void Begin()
    {
        base.Begin();
        // Push 2512 triggers a refresh only while CurrentGameState is GameState.Battle and is
        // ignored otherwise.
        EventCenter.Instance.AddPushListener(2512, (opcode, msg) =>
        {
            if (Game.Instance.CurrentGameState != GameState.Battle)
            {
                return;
            }
            Refresh(null);
        });
    }

    /// <summary>
    /// Unlocks the pro tier with a badge (item 16401); Refresh then reads the new lv_prize.
    /// </summary>
    public void UpGrade()
    {
        if (Singleton<BagInfo>.Instance.GetItemCount(ItemId.MatrixBadge) <= 0)
        {
            Alert.Ok(Lang.Get("{0}数量不足", Cfg.Item.GetItemName(ItemId.MatrixBadge)));
            return;
        }
        // Refresh runs after the item use returns. Its own UpdateMatrixPlan broadcast is followed
        // by a second one from this callback.
        ItemHelper.UseItem(ItemId.MatrixBadge, 1, s => Refresh(() => EventCenter.Instance.UpdateMatrixPlan.Broadcast()));
    }

    public void Refresh(System.Action callback = null)
    {
        Rpc.SendWithTouchBlocking<P_MatrixPlanData>("getMatrixPlanPrizeInfo", null, (data) =>
        {
            // Each reply replaces all local state through Init before listeners are told.
            Init(data);
            EventCenter.Instance.UpdateMatrixPlan.Broadcast();
            callback?.Invoke();
        });
    }

    public void Init(P_MatrixPlanData data)
    {
        // lv_prize 2 is the only value that unlocks the second tier.
        UnLockPro = (data.lv_prize == 2);
        Exp = data.exp;
        LeftExCount = data.ex_num;
        // The list is rebuilt from config on each call, so the claimed flags come only from this
        // reply.
        MatrixPlanItemList.Clear();
        foreach (var item in Cfg.MatrixPlanPrize.Data)
        {
            MatrixPlanItemData tempData = new MatrixPlanItemData
            {
                Id = item.Key,
                IsGetReward1 = false,
                IsGetReward2 = false
            };
            MatrixPlanItemList.Add(tempData);
        }
        // Entry for the extra reward; MatrixPlanItemData handles any negative Id through the
        // MatrixPlanEx config and MaxExp.
        MatrixPlanItemList.Add(new MatrixPlanItemData()
        {
            Id = -1,
            IsGetReward1 = false,
            IsGetReward2 = false,
        });
        foreach (var detail in data.detail)
        {
            // Detail type 1 marks the first reward of the matching id and any other type marks the
            // second; an id with no entry is ignored.
            if (detail.type == 1)
                MatrixPlanItemList.ForEach((item) =>
                {
                    if (item.Id == detail.id)
                        item.IsGetReward1 = true;
                });
            else
                MatrixPlanItemList.ForEach((item) =>
                {
                    if (item.Id == detail.id)
                        item.IsGetReward2 = true;
                });
        }

        // Missions arrive in the same reply.
        HandleMission(data.mission_list);
    }

    public void GetReward(int id)
    {
        Rpc.SendWithTouchBlocking<P_GetMatrixPlanReward>("drawMatrixPlanPrize", Json.ToJsonString(id), (data) =>
        {
            Uinfo.Instance.AddItemAndShow(data.get_item);
            //弹出过期奖励
            if (!string.IsNullOrEmpty(data.overdue_item))
            {
                // A message is shown only for one or two overdue items; other counts show nothing.
                var overdueItemArray = GlobalUtils.ParseItem(data.overdue_item);
                if (overdueItemArray.Length == 1)
                    MessageManager.Show(Lang.Get("{0}仅在赛季中有效，已过期", Cfg.Item.GetItemName(overdueItemArray[0].id)));
                else if (overdueItemArray.Length == 2)
                    MessageManager.Show(Lang.Get("{0}与{1}仅在赛季中有效，已过期", Cfg.Item.GetItemName(overdueItemArray[0].id), Cfg.Item.GetItemName(overdueItemArray[1].id)));
            }

            // A full refresh, so the claimed flags match the server.
            Refresh();
        });
    }

    public void GetMissionReward(int id, int tid, System.Action callback = null)
    {
        Rpc.SendWithTouchBlocking<P_GetMatrixMissionReward>("drawMatrixPlanMissionReward", Json.ToJsonString(id, tid), (data) =>
        {
            Uinfo.Instance.AddItemAndShow(data.get_rewards);
            // The reply carries the updated mission list, so only the missions are rebuilt,
            // without a full Refresh.
            HandleMission(data.mission_info);
            EventCenter.Instance.UpdateMatrixPlan.Broadcast();
            callback?.Invoke();
        });
    }

    private void HandleMission(List<P_MatrixMission> missions)
    {
        // Both lists are cleared even when missions is null, so a null reply empties them.
        WeeklyMissionList.Clear();
        ChallengeMissionList.Clear();
        if (missions == null)
            return;
        for (int i = 0; i < missions.Count; i++)
        {
            var temp = missions[i];
            var cfg = Cfg.MatrixPlanMission.GetData(temp.tid);
            // Mission config type 1 is weekly and type 2 is challenge; other types are dropped.
            if (cfg.type == 1)
                WeeklyMissionList.Add(temp);
            else if (cfg.type == 2)
                ChallengeMissionList.Add(temp);

        }
    }

    public void BuyGift(int id)
    {
        Rpc.SendWithTouchBlocking<P_MatrixPlanPrizeGift>("buyMatrixPlanPrizeGift", Json.ToJsonString(id), (data) =>
        {
            Uinfo.Instance.AddItem(data.get_items);
            Uinfo.Instance.AddItem(data.cost_item, false);
            // The shown reward string appends the gained experience to the items as one more
            // entry.
            MessageManager.ShowRewards(data.get_items + ",70011|" + data.add_exp.ToString());
            // Exp is raised locally instead of refetched, so IsAvailable on each level reads the
            // new value at once.
            Exp += data.add_exp;
            EventCenter.Instance.UpdateMatrixPlan.Broadcast();
        });
    }

    public bool IsAvailable()
    {
        return IsRewardAvaliable() || IsWeeklyMissionAvaliable() || IsChallengeMissionAvaliable();
    }

    public bool IsRewardAvaliable()
    {
        foreach (var item in MatrixPlanItemList)
        {
            if (UnLockPro)
            {
                // With the second tier unlocked, an entry counts until both rewards are claimed;
                // without it, only the first reward matters.
                if (item.IsAvailable && !(item.IsGetReward1 && item.IsGetReward2))
                    return true;
            }
            else
            {
                if (item.IsAvailable && !item.IsGetReward1)
                    return true;
            }
        }
        return false;
    }

    public bool IsWeeklyMissionAvaliable()
    {
        for (int i = 0; i < WeeklyMissionList.Count; i++)
        {
            // A mission is claimable when finished is positive and get_reward is 0.
            if (WeeklyMissionList[i].finished > 0 && WeeklyMissionList[i].get_reward == 0)
                return true;
        }
        return false;
    }

    public bool IsChallengeMissionAvaliable()
    {
        for (int i = 0; i < ChallengeMissionList.Count; i++)
        {
            if (ChallengeMissionList[i].finished > 0 && ChallengeMissionList[i].get_reward == 0)
                return true;
        }
        return false;
    }

    /// <summary>
    /// Picks the list index to show first. It returns the first reachable entry with a reward still
    /// to claim; failing that, the last reachable entry with any claim, or 0. Example without the
    /// second tier: if levels 0 to 2 are reachable and 0 and 1 are claimed, it returns 2. Once 2 is
    /// claimed too, the second loop also gives 2.
    /// </summary>
    public int GetCellIndex()
    {
        for (int i = 0; i < MatrixPlanItemList.Count; i++)
        {
            MatrixPlanItemData item = MatrixPlanItemList[i];

            if (!item.IsAvailable)
                continue;

            if (UnLockPro)
            {
                if (!item.IsGetReward1 || !item.IsGetReward2)
                    return i;

            }
            else
            {
                if (!item.IsGetReward1)
                    return i;
            }
        }

        int lastUnlockIndex = 0;
        for (int i = 0; i < MatrixPlanItemList.Count; i++)
        {
            MatrixPlanItemData item = MatrixPlanItemList[i];

            if (!item.IsAvailable)
                continue;

            if (item.IsGetReward1 || item.IsGetReward2)
            {
                lastUnlockIndex = i;
            }
        }

        return lastUnlockIndex;
    }

    public void GetInfinityReward(System.Action callback)
    {
        Rpc.SendWithTouchBlocking<P_GetInfinityReward>("drawMatrixPlanPrizeEx", null, (data) =>
        {
            Uinfo.Instance.AddItemAndShow(data.get_item);
            // Set to 0 locally, which makes the Id -1 entry unavailable until Refresh brings a new
            // count.
            LeftExCount = 0;
            EventCenter.Instance.UpdateMatrixPlan.Broadcast();
            callback?.Invoke();
        });
    }
}

/// <summary>
/// Reply of getMatrixPlanPrizeInfo as read by Init.
/// </summary>
public class P_MatrixPlanData
{
    public List<P_MatrixPlanRewardData> detail;
    public List<P_MatrixMission> mission_list;//成员不固定
    public int lv_prize;
    public int exp;
    public int ex_num;
}

public class P_MatrixPlanRewardData
{
    public int id;
    public int type;
}

public class P_UpgradeMatrixPlan
{
    public int lv_prize;
    public int exp;
    public string cost_item;
}

public class P_MatrixPlanPrizeGift
{
    public int add_exp;
    public string get_items;
    public string cost_item;
}

public class MatrixPlanItemData
{
    public int Id;
    public bool IsGetReward1;
    public bool IsGetReward2;

    public P_Item ItemFree
    {
        get
        {
            if (Id < 0)
            {
                // The Id -1 entry uses the first item parsed from the MatrixPlanEx reward; other
                // entries use the level's free prize from config.
                return GlobalUtils.ParseItem(Cfg.MatrixPlanEx.GetData().reward)[0];
            }
            return Cfg.MatrixPlanPrize.GetFreePrize(Id);
        }
    }

    public List<P_Item> ItemProList
    {
        get
        {
            if (Id < 0)
            {
                // The Id -1 entry has no second-tier items and gets a new empty list on each
                // access.
                return new List<P_Item>();
            }
            return Cfg.MatrixPlanPrize.GetProPrizeList(Id);
        }
    }

    public bool IsAvailable
    {
        get
        {
            if (Id < 0)
            {
                // The extra entry needs Exp at or above the config maximum and a remaining count
                // above 0; other entries need Exp at least the level's configured exp. For
                // example, with MaxExp 1000, Exp 1200 and LeftExCount 0, it is unavailable.
                return Singleton<MatrixPlanInfo>.Instance.Exp >= Cfg.MatrixPlanPrize.MaxExp && Singleton<MatrixPlanInfo>.Instance.LeftExCount > 0;
            }
            return Singleton<MatrixPlanInfo>.Instance.Exp >= Cfg.MatrixPlanPrize.GetData(Id).exp;
        }
    }
}

public class P_GetMatrixPlanReward
{
    public string get_item; //领取的奖励；json:[prop_type,prop_id,prop_count]
    public string overdue_item; //过期物品
}

public class P_MatrixMission
{
    public int id; //mission_info表主键
    public int tid;//任务ID
    public int finished; //是否完成
    public int get_reward; //是否领取
    public int do_number; //任务进度
    public int start_ts;
    public int end_ts;
}

public class P_GetMatrixMissionReward
{
    public string get_rewards;
    public List<P_MatrixMission> mission_info;
}

public class P_GetInfinityReward
{
    public string get_item;
}
