/*
 * Tracks the Odyssey plan. Init turns the getOdysseyPlanInfo state into one OdysseyItemData row
 * per configured prize, each with free and pro claim flags. Pushes 2212 and 2213 and reward claims
 * all go back through Refresh, which calls Init and broadcasts UpdateOdyssey. GetCellIndex and
 * IsAvailable then scan those rows against current exp. The class also holds the static
 * first-charge activity info shown after the pro unlock push.
 */
using System.Collections.Generic;
using UnityEngine;

public class OdysseyInfo : Singleton<OdysseyInfo>
{
    private P_OdysseyData Info { get; set; } = null;
    public bool UnLockPro { get; private set; } = false;
    /// <summary>
    /// Read live as the bag count of item 600101, not taken from the server data.
    /// </summary>
    public long Exp => Singleton<BagInfo>.Instance.GetItemCount(600101);
    /// <summary>
    /// Negative once the end time has passed.
    /// </summary>
    public long LeftTime => _endTime - TimeManager.ServerTimestamp;
    private long _endTime;
    private long _startTime;
    /// <summary>
    /// Start is inclusive and end exclusive; false until Init receives non-null data.
    /// </summary>
    public bool IsDuration => Info != null && TimeManager.ServerTimestamp >= _startTime && TimeManager.ServerTimestamp < _endTime;

    public List<OdysseyItemData> OdysseyItemList = new List<OdysseyItemData>();

    public override void Begin()
    {
        base.Begin();
        EventCenter.Instance.AddPushListener(2213, (opcode, msg) =>
        {
            // Push 2213 refreshes only in the Battle game state.
            if (Game.Instance.CurrentGameState != GameState.Battle) return;
            Refresh();
        });

        // Push 2212 follows the pro unlock. It shows a message, reloads, and updates activity
        // 2001, then shows the first-charge dialog if that activity is available.
        EventCenter.Instance.AddPushListener(2212, (_, msg) =>
        {
            MessageManager.Show(Lang.Get("兰利改造计划高级奖励解锁成功"));
            Refresh();
            Singleton<ActivityManager>.Instance.RequestUpdateActivityById(2001,
                () =>
                {
                    if (FirstChargeInfo != null && FirstChargeInfo.IsAvaliable())
                    {
                        DialogManager.Show<_D_FirstChargeUI>().OnShow();
                    }
                });
        });
    }

    /// <summary>
    /// Pays for the pro tier (PayConfig.UnLockOdyssey) as GiftManager pays a gift; push 2212 tells
    /// when it is unlocked.
    /// </summary>
    public void UpGrade()
    {
        P_Pay pay = PayConfig.UnLockOdyssey;
        IPlatform platform = PlatformSdk.GetInstance();
        Rpc.SendWithTouchBlocking<int>("buyGiftPackageByRMB",
            Json.ToJsonString(new object[] { platform.getPlatformName(), 0, User.BattleServer.index, 12, pay._giftId }),
            orderId => platform.DoPay(SdkHelper.CreatePayData(orderId.ToString(), pay._id.ToString(), pay.GetName(), 0, 1)));
    }

    public void Refresh(System.Action callback = null)
    {
        Rpc.SendWithTouchBlocking<P_OdysseyData>("getOdysseyPlanInfo", null, (data) =>
        {
            Init(data);
            EventCenter.Instance.UpdateOdyssey.Broadcast();
            callback?.Invoke();
        });
    }

    /// <summary>
    /// Null data clears Info and returns, leaving earlier rows and times in place; IsDuration then
    /// reports false.
    /// </summary>
    public void Init(P_OdysseyData data)
    {
        Info = data;
        if (Info == null)
        {
            return;
        }

        UnLockPro = data.lv_prize == 2;
        _endTime = data.end_ts;
        _startTime = data.start_ts;
        OdysseyItemList.Clear();
        // Rows start unclaimed, one per config entry, in config order.
        foreach (var item in Cfg.OdysseyPrize.Data)
        {
            OdysseyItemData odysseyItemData = new OdysseyItemData()
            {
                Id = item.Key,
                IsGetReward1 = false,
                IsGetReward2 = false,
            };
            OdysseyItemList.Add(odysseyItemData);
        }


        // Claim type 1 marks the free reward of the row with that id; any other type marks the pro
        // reward. Ids without a row are ignored.
        foreach (var detail in data.detail)
        {
            if (detail.type == 1)
            {
                OdysseyItemList.ForEach(item =>
                {
                    if (item.Id == detail.id)
                    {
                        item.IsGetReward1 = true;
                    }
                });
            }
            else
            {
                OdysseyItemList.ForEach(item =>
                {
                    if (item.Id == detail.id)
                    {
                        item.IsGetReward2 = true;
                    }
                });
            }
        }
    }

    public static ActInfo_2001 FirstChargeInfo { get; private set; }

    /// <summary>
    /// Null info or a null avalue clears FirstChargeInfo without running the callback.
    /// UpdateActivityUI is broadcast for 2001 in every case.
    /// </summary>
    public static void InitActInfo(P_ActivityInfo actInfo, System.Action callback = null)
    {
        ActInfo_2001 info = (ActInfo_2001) ActivityManager.CreateActivityInfoIns(actInfo.aid);
        info?.InitInfo(actInfo);
        if (info == null || actInfo.avalue == null)
        {
            FirstChargeInfo = null;
        }
        else
        {
            FirstChargeInfo = info;
            callback?.Invoke();
        }

        EventCenter.Instance.UpdateActivityUI.Broadcast(2001);
    }

    public static void ClearActInfo()
    {
        FirstChargeInfo = null;
    }

    public void GetReward(int id)
    {
        Rpc.SendWithTouchBlocking<string>("getOdysseyPlanPrize", Json.ToJsonString(id), (data) =>
        {
            Uinfo.Instance.AddItemAndShow(data);
            Refresh();
        });
    }

    /// <summary>
    /// Returns the first reachable row with a reward still to claim: the free one only, or either
    /// tier once pro is unlocked. Otherwise it returns the last reachable row with any claim, and
    /// otherwise 0. Example: rows 0 and 1 reachable, both free rewards claimed and pro locked gives
    /// 1.
    /// </summary>
    public int GetCellIndex()
    {
        for (int i = 0; i < OdysseyItemList.Count; i++)
        {
            var item = OdysseyItemList[i];
            if (!item.IsAvailable)
            {
                continue;
            }

            if (UnLockPro)
            {
                if (!item.IsGetReward1 || !item.IsGetReward2)
                {
                    return i;
                }
            }
            else
            {
                if (!item.IsGetReward1)
                {
                    return i;
                }
            }
        }

        int lastAvaliableIndex = 0;
        for (int i = 0; i < OdysseyItemList.Count; i++)
        {
            var item = OdysseyItemList[i];
            if (!item.IsAvailable)
            {
                continue;
            }

            if (item.IsGetReward1 || item.IsGetReward2)
            {
                lastAvaliableIndex = i;
            }
        }

        return lastAvaliableIndex;
    }


    /// <summary>
    /// True when a reachable row still has an unclaimed reward for the unlocked tiers; the same
    /// test as the first loop of GetCellIndex.
    /// </summary>
    public bool IsAvailable()
    {
        if (OdysseyItemList == null)
        {
            return false;
        }
        else
        {
            foreach (var item in OdysseyItemList)
            {
                if (UnLockPro)
                {
                    if (item.IsAvailable && !(item.IsGetReward1 && item.IsGetReward2))
                        return true;
                }
                else
                {
                    if (item.IsAvailable && !item.IsGetReward1)
                        return true;
                }
            }
        }

        return false;
    }
}
