/*
 * Keeps the client-side state of activity 2109: key counts and pools in Info, claimed rewards, and
 * a list of tracked key bases. InitUnique fills Info from the activity's avalue JSON and requests
 * the tracking list. Each RPC method sends its request with touch blocking. Most success callbacks
 * copy reply fields into local state, adjust items through Uinfo where the reply has a cost or
 * reward, broadcast an EventCenter event, and then invoke the caller's callback. GetSubmitRank
 * only forwards its reply, and the pool and reward helpers read local state and config.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LitJson;

public class ActInfo_2109 : ActivityInfo
{
    private static ActInfo_2109 _inst;
    public static ActInfo_2109 Instance
    {
        get
        {
            var actId = 2109;
            // Returns the cached activity while 2109 is in its duration. The call that finds it
            // ended clears the cache and returns null. While the cache is empty, each call asks
            // ActivityManager again.
            if (_inst != null && !Singleton<ActivityManager>.Instance.IsActDuration(actId))
            {
                _inst = null;
            }
            else if (_inst == null)
            {
                _inst = (ActInfo_2109)Singleton<ActivityManager>.Instance.GetActivityInfo(actId);
            }
            return _inst;
        }
    }

    /// <summary>
    /// Null until InitUnique runs with the activity in duration; the RPC callbacks and pool helpers
    /// dereference it.
    /// </summary>
    public P_ActInfo2109 Info { get; private set; }
    public int MapStep { get; private set; }

    public List<P_2109KeyBaseInfo> KetBaseList { get; private set; }

    public int NextKeyBaseTrackTs { get; private set; }

    /// <summary>
    /// Today's track count is set only by GetKeyBaseList. SearchKeyBaseList and TrackKeyBase leave
    /// it unchanged, so GetTrackCost only changes after the list is reloaded.
    /// </summary>
    public int TrackCount { get; private set; }

    public override bool ShowInCalendar()
    {
        return false;
    }

    public override void InitUnique()
    {
        // Fields are read only while the activity data is in duration. The two timestamps go
        // through ToString and int.Parse; the other fields use LitJson int casts.
        if (_data.IsDuration())
        {
            _inst = (ActInfo_2109)Singleton<ActivityManager>.Instance.GetActivityInfo(_aid);
            Info = new P_ActInfo2109();
            Info.fixed_key_num = (int)_data.avalue["fixed_key_num"];
            Info.already_get_reward = _data.avalue["already_get_reward"].ToString();
            Info.is_get_free_pool = (int)_data.avalue["is_get_free_pool"];
            Info.main_key_num = (int)_data.avalue["main_key_num"];
            Info.moon_key_num = (int)_data.avalue["moon_key_num"];
            Info.reward_start_ts = int.Parse(_data.avalue["reward_start_ts"].ToString());
            Info.reward_end_ts = int.Parse(_data.avalue["reward_end_ts"].ToString());
            Info.personal_pool_num = (int)_data.avalue["personal_pool_num"];
            Info.buy_state_pool_num = (int)_data.avalue["buy_state_pool_num"];
            Info.state_key_num = (int)_data.avalue["state_key_num"];
            Info.state_key_num_max = (int)_data.avalue["state_key_num_max"];
            MapStep = (int)_data.avalue["step"];
            // The list request is asynchronous, so the key-count broadcast below fires before
            // KetBaseList is filled.
            GetKeyBaseList();
            EventCenter.Instance.Update2109KeyNum.Broadcast();
        }
    }

    public override bool IfUpdateAtHour(int hour)
    {
        return hour == 0;
    }

    /// <summary>
    /// 获取免费钥匙
    /// </summary>
    public void GetFreeKey(Action<int> callback)
    {
        Rpc.SendWithTouchBlocking<P_2109BuySecretKey>("takeAct2109FreePoolKey", null, (data) =>
        {
            // Counts only increases over the local counts, which must be read before they are
            // overwritten. For example, local main 3 and moon 1 with a reply of main 5 and moon 1
            // gives 2, while a drop counts as 0.
            int addedKeyNum = 0;
            if (data.main_key_num > Info.main_key_num)
            {
                addedKeyNum += data.main_key_num - Info.main_key_num;
            }
            if (data.moon_key_num > Info.moon_key_num)
            {
                addedKeyNum += data.moon_key_num - Info.moon_key_num;
            }

            Info.main_key_num = data.main_key_num;
            Info.moon_key_num = data.moon_key_num;
            // Marks the free pool as claimed so GetCurrentPoolType moves past type 1.
            Info.is_get_free_pool = 1;
            EventCenter.Instance.Update2109KeyNum.Broadcast();

            callback?.Invoke(addedKeyNum);
        });
    }

    /// <summary>
    /// 购买私人池子钥匙
    /// </summary>
    public void BuyPersonalPoolKey(Action<int> callback)
    {
        // Uses the same key delta as GetFreeKey, then also stores the new personal pool count and
        // deducts the cost through Uinfo.
        Rpc.SendWithTouchBlocking<P_2109BuySecretKey>("buyAct2109PersonalKey", null, (data) =>
        {
            int addedKeyNum = 0;
            if (data.main_key_num > Info.main_key_num)
            {
                addedKeyNum += data.main_key_num - Info.main_key_num;
            }
            if (data.moon_key_num > Info.moon_key_num)
            {
                addedKeyNum += data.moon_key_num - Info.moon_key_num;
            }

            Info.main_key_num = data.main_key_num;
            Info.moon_key_num = data.moon_key_num;
            Info.personal_pool_num = data.personal_pool_num;
            Uinfo.Instance.AddAndReduceItem(string.Empty, data.cost_item);
            EventCenter.Instance.Update2109KeyNum.Broadcast();

            callback?.Invoke(addedKeyNum);
        });
    }

    /// <summary>
    /// 购买公共池子钥匙
    /// </summary>
    public void BuyPublicPoolKey(Action<int> callback)
    {
        // Uses the same key delta and cost deduction as the personal purchase; personal_pool_num
        // and state_key_num keep their values.
        Rpc.SendWithTouchBlocking<P_2109BuySecretKey>("buy2109SecretKey", null, (data) =>
        {
            int addedKeyNum = 0;
            if (data.main_key_num > Info.main_key_num)
            {
                addedKeyNum += data.main_key_num - Info.main_key_num;
            }
            if (data.moon_key_num > Info.moon_key_num)
            {
                addedKeyNum += data.moon_key_num - Info.moon_key_num;
            }

            Info.main_key_num = data.main_key_num;
            Info.moon_key_num = data.moon_key_num;
            Uinfo.Instance.AddAndReduceItem(string.Empty, data.cost_item);
            EventCenter.Instance.Update2109KeyNum.Broadcast();

            callback?.Invoke(addedKeyNum);
        });
    }

    /// <summary>
    /// 领取周排名奖励
    /// </summary>
    public void GetWeekReward(int rank, Action callback)
    {
        Rpc.SendWithTouchBlocking<P_2109GetWeekReward>("get2109WeekReward", Json.ToJsonString(rank), (data) =>
        {
            Info.already_get_reward = data.already_get_reward;
            // Clears the cached parsed list so GotRewardList re-splits the new already_get_reward
            // string on its next read.
            Info.ResetRewardList();
            Uinfo.Instance.AddItemAndShow(data.get_items);
            EventCenter.Instance.Get2109WeekRewards.Broadcast();

            callback?.Invoke();
        });
    }

    /// <summary>
    /// 检查是否有可领取的节点奖励
    /// </summary>
    public bool CheckUnGetReward()
    {
        if (!Singleton<ActivityManager>.Instance.IsActDuration(2109))
            return false;
        
        var list = Cfg.Activity2109.GetRewardList();
        // Equal counts of configured and claimed rewards are taken to mean nothing is left to
        // claim.
        if (list.Count == Info.GotRewardList.Count)
        {
            return false;
        }

        // Reuses the last hit while it is still unclaimed and within fixed_key_num, which skips
        // the scan.
        if (checkDoNum > 0 && !Info.GotRewardList.Contains(checkDoNum) && checkDoNum <= Info.fixed_key_num)
        {
            return true;
        }

        checkDoNum = 0;

        // Finds the first configured do_num that is not yet claimed and is at most fixed_key_num.
        // For example, with fixed_key_num 25, do_nums 10, 20 and 30, and 10 claimed, it stores 20
        // and returns true. Once 20 is claimed, the scan returns false because 30 exceeds 25.
        for (int i = 0; i < list.Count; i++)
        {
            var rewardCfg = list[i];
            if (!Info.GotRewardList.Contains(rewardCfg.do_num) && rewardCfg.do_num <= Info.fixed_key_num)
            {
                checkDoNum = rewardCfg.do_num;
                return true;
            }
        }

        return false;
    }
    
    /// <summary>
    /// Holds the do_num of the last claimable reward CheckUnGetReward found; 0 means nothing is
    /// cached.
    /// </summary>
    private int checkDoNum = 0;

    /// <summary>
    /// 获取提交钥匙的排名
    /// </summary>
    /// <param name="callback"></param>
    public void GetSubmitRank(Action<List<P_2109SubmitRank>> callback)
    {
        Rpc.SendWithTouchBlocking<List<P_2109SubmitRank>>("getAct2109SubmitRank", (string)null, (data) =>
        {
            callback?.Invoke(data);
        });
    }

    /// <summary>
    /// 获取追踪列表
    /// </summary>
    public void GetKeyBaseList(Action callback = null)
    {
        // Replaces the list, the next track time and today's count with the server's values, then
        // broadcasts Update2109KeyBase.
        Rpc.SendWithTouchBlocking<P_2109SearchKeyBase>("getAct2109TrackingList", null, (data) =>
        {
            KetBaseList = data.track_list;
            NextKeyBaseTrackTs = data.next_track_ts;
            TrackCount = data.today_track_num;
            EventCenter.Instance.Update2109KeyBase.Broadcast();

            callback?.Invoke();
        });
    }

    /// <summary>
    /// 搜索追踪列表
    /// </summary>
    public void SearchKeyBaseList(Action callback = null, Action errCallback = null)
    {
        // Asks the server to generate a new list. On failure it shows the localized error text,
        // then runs errCallback.
        Rpc.SendWithTouchBlocking<P_2109SearchKeyBase>("generateAct2109TrackingList", null, (data) =>
        {
            KetBaseList = data.track_list;
            NextKeyBaseTrackTs = data.next_track_ts;
            EventCenter.Instance.Update2109KeyBase.Broadcast();

            callback?.Invoke();
        }, (errorStr) =>
        {
            Alert.Ok(Lang.Get(errorStr));
            errCallback?.Invoke();
        });
    }

    public int GetTrackCost()
    {
        // Truncates 91 × 1.08^TrackCount to an int before multiplying by 1000, so costs step in
        // thousands: 0 gives 91000, 1 gives 98000 (from 98.28), and 2 gives 106000 (from 106.14).
        return (int)(91 * System.Math.Pow(1.08f, TrackCount)) * 1000;
    }

    public void TrackKeyBase(P_2109KeyBaseInfo baseInfo, Action callback = null)
    {
        // Sends uid and land_type and writes the reply into the passed entry itself. If that entry
        // came from KetBaseList, the list shows the new key count and castle id.
        Rpc.SendWithTouchBlocking<P_2109TrackKeyBase>("trackAct2109Castle", Json.ToJsonString(baseInfo.uid, baseInfo.land_type),
            (data) =>
            {
                Uinfo.Instance.AddAndReduceItem(string.Empty, data.cost_item);
                baseInfo.track_castle_id = data.castle_id;
                baseInfo.key_num = data.key_num;
                EventCenter.Instance.Update2109KeyBase.Broadcast();

                callback?.Invoke();
            });
    }

    public int GetCurrentPoolType()
    {
        // Checks in priority order: an unclaimed free pool is type 1, then a personal pool with
        // keys left is type 2, otherwise type 3.
        if (Info.is_get_free_pool == 0)
        {
            return 1;
        }
        else if (Info.personal_pool_num > 0)
        {
            return 2;
        }
        else
        {
            return 3;
        }
    }

    public int GetPoolLeftCount()
    {
        // Type 1 reads the configured maximum for pool 1, type 2 the personal pool count, and any
        // other type the state key count.
        switch (GetCurrentPoolType())
        {
            case 1:
                return Cfg.Activity2109.GetPoolMaxCount(1);
            case 2:
                return Info.personal_pool_num;
            default:
                return Info.state_key_num;
        }
    }

    public bool HaveFreeKeyToGet()
    {
        return Info.is_get_free_pool == 0;
    }
}
