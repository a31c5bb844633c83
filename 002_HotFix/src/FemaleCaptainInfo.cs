/*
 * Holds the female captain event state from the server in Info and sends its charge, reward,
 * decode and selection calls. AddListenAfterRefresh reads config values into static fields. It
 * also refetches Info when the player reaches the open level or push 2502 arrives. Every fetch
 * schedules another one a second after end_ts, so Info follows period ends without other triggers.
 * Charging keeps the old period in Info; when the server reports a new period it sets
 * periodChange, claims the charge reward after a short delay and refetches four seconds later.
 */
using System;
using System.Collections.Generic;

public class FemaleCaptainInfo : Singleton<FemaleCaptainInfo>
{ 
    public static int FullProgress = 100;
    private int _openLv = 0;
    /// <summary>
    /// Copy of Info.open from the last fetch; OpenFunc reads it.
    /// </summary>
    private int _openFemaleCapt = 0;

    public static int DayFreeCharge = 0;
    public static int ChargeCost = 0;

    public static int DrawCost = 0;
    public static int DrawCostTicket = 0;
   
    public P_CaptainPeriod Info = new P_CaptainPeriod();
     
     
    public void AddListenAfterRefresh()
    {
        // The open level comes from the icon config of the button; the static costs from FuncAttr
        // are reloaded on each call.
        cfg_icon_open open = Cfg.IconOpen.GetData(IconTag.ButtonNvCaptain);
        _openLv = open.user_lv;

        DayFreeCharge = Cfg.FuncAttr.GetIntAttrByName("female_captain_free_charge_num");
        ChargeCost = Cfg.FuncAttr.GetIntAttrByName("female_captain_charge_gold");
        DrawCost = Cfg.FuncAttr.GetIntAttrByName("female_captain_decode_gold");

        DrawCostTicket = 1;
        // Fetches only when the new level equals the open level exactly, so later level-ups do
        // nothing.
        EventCenter.Instance.PlayerLvUp.AddListener(() =>
        {
            if (Singleton<PlayerInfo>.Instance.Info == null)
                return;
            if (Singleton<PlayerInfo>.Instance.Info.ulevel == _openLv)
            {
                GetFemaleCaptainInfo(null);
            }
        });

        EventCenter.Instance.AddPushListener(2502, (opcode, dataStr) =>
        {
            GetFemaleCaptainInfo(null);
        });
    }

    public void GetFemaleCaptainInfo(Action ac)
    {
        Rpc.SendWithTouchBlocking<P_CaptainPeriod>("getFemaleCaptainInfo", Json.ToJsonString(), (data) =>
        {
            Info = data;
            _openFemaleCapt = Info.open;
            EventCenter.Instance.FemaleCaptUpdate.Broadcast();

            AddNextRefreshTs();
            if (ac != null)
                ac();
        });
    }

    public void AddNextRefreshTs()
    {
        //已注册过则不再添加，防止添加多次
        if (Info.end_ts > TimeManager.ServerTimestamp && !UpdateManager.Instance.ContainEvent(Info.end_ts + 1, CountDownRefresh))
        {
            // Scheduled one second after end_ts; the guard above stops repeated fetches from
            // registering the same time twice, and an end_ts that has already passed schedules
            // nothing.
            UpdateManager.Instance.AddEvent(Info.end_ts + 1, CountDownRefresh);    
        }
    }


    private void CountDownRefresh()
    {
        GetFemaleCaptainInfo(null);
    }

    public void Charge()
    {
        // Charging is blocked while a period change is being processed, until a fetch replaces
        // Info.
        if (Info.periodChange)
            return;

        if (Info.period != 1)
        {
            Alert.Ok(Lang.Get("当前不在充能阶段"));
            return;
        }

        // Type 1 is the free charge, used while free_draw_count is above 0; otherwise the player
        // confirms paying ChargeCost and type 2 is sent.
        if (Info.free_draw_count > 0)
        {
            SendCharge(1);
        }
        else
        {
            var notice = Lang.Get("充能需要消耗{0}氪晶，是否继续", ChargeCost);
            Singleton<PromptInfo>.Instance.Notice(500, notice, ChargeCost, () =>
            {
                SendCharge(2);
            });
        }
    }

    void SendCharge(int type)
    {
        Rpc.SendWithTouchBlocking<P_CaptainPeriod>("chargeCaptain", Json.ToJsonString(type), data =>
        {
            // The old period is saved before Info is replaced and written back into the new Info.
            // Info.period keeps the old value, while newPeriod holds the server's value.
            int period = Info.period;
            int newPeriod = data.period;
            if (!string.IsNullOrEmpty(data.cost_item))
                ItemHelper.AddItem(data.cost_item, false);
            Info = data;
            Info.period = period;
           
            if (data.auto_get == 1)//自动领取
            {
                if (string.IsNullOrEmpty(data.get_items))
                {
                    // An auto-claim with no items throws and skips the broadcast and scheduling
                    // below.
                    throw new Exception("auto_get reward should not empty");
                }

                ItemHelper.AddItem(data.get_items, true);
                SplitReward(data.get_items);
            }

            EventCenter.Instance.FemaleCaptUpdate.Broadcast();

            AddNextRefreshTs();
            //跨期
            if (!PeriodChange(period, newPeriod))
                return;
            // Example: a charge in period 1 that the server moves to period 2 leaves Info.period
            // at 1 and sets this flag. The reward claim runs 0.5 s later (1.5 s with auto_get),
            // and the refetch 4 s after that.
            Info.periodChange = true;
            //跨期通知做领取奖励处理，如果开启了自动领取，则奖励播放应该添加延迟
            float delay = 0.5f;
            if (data.auto_get == 1)
                delay = 1.5f;
            //先给个延迟，充能直接调用领取奖励，奖励界面会立即运行downtimer，导致oldperiod（rep等等）值从0开始读，解码一般情况下时间充足不会有问题
            _Scheduler.Instance.PerformWithDelay(delay, () =>
            {
                GetChargeReward();
                //跨组后延迟GetInfo
                _Scheduler.Instance.PerformWithDelay(4, () =>
                {
                    // Reads the Info that is current at that moment, which a fetch in between may
                    // already have replaced.
                    if(Info.periodChange )
                        GetFemaleCaptainInfo(null);
                }); 
            });
        });
    }

    private void SplitReward(string reward)
    {

        P_Item[] items = GlobalUtils.ParseItem(reward);
        var itemsLen = items.Length;
        // More than 6 items are shown in two batches: 7 items give 3 and then 4. Six or fewer go
        // out in one call.
        if (itemsLen > 6)
        {
            int halfLen = itemsLen / 2;
            List<P_Item> halfReward = new List<P_Item>(itemsLen);
            for (var i = 0; i < halfLen; i++)
            {
                halfReward.Add(items[i]);
            }
            MessageManager.ShowRewards(halfReward);
            halfReward.Clear();
            for (int i = halfLen; i < items.Length; i++)
            {
                halfReward.Add(items[i]);
            }
            MessageManager.ShowRewards(halfReward);
        }
        else
        {
            MessageManager.ShowArrayRewards(items);
        }
    }

    public bool PeriodChange(int oldPeriod, int newPeriod)
    {
        if (oldPeriod != newPeriod)
            return true;
        return false;
    }

    public void GetChargeReward(Action ac = null)
    {

        if (!CanGetReward())
            return;

        // Cleared before sending, so a second call before the reply finds CanGetReward false and
        // returns.
        Info.can_get_rewards = string.Empty;

        Rpc.SendWithTouchBlocking<string>("getChargeReward", Json.ToJsonString(), reward =>
        {
            // The shown reward data is dropped once the reward is claimed.
            Info.charge_captains_reward = null;
            Uinfo.Instance.AddItem(reward, true, false);

            SplitReward(reward);

            EventCenter.Instance.FemaleCaptUpdate.Broadcast();

            if (ac != null)
                ac();
        });
    }


    public void SelectDecodeObject(int cid)
    {
        Rpc.SendWithTouchBlocking<P_CaptainPeriod>("selectDecodeObject", Json.ToJsonString(cid), data =>
        {
            // Info is replaced wholesale by the reply.
            Info = data;
            MessageManager.Show(Lang.Get("成功选择解码舰长"));
            EventCenter.Instance.FemaleCaptUpdate.Broadcast();
        });
    }

    public void CaptainDraw(int type, Action<P_DecodeReward> ac)
    {
        Rpc.SendWithTouchBlocking<P_DecodeReward>("decodeCaptain", Json.ToJsonString(type), data =>
        {
            // Gains and costs are applied in one call before the callback runs.
            Uinfo.Instance.AddAndReduceItem(data.get_items, data.cost_item, true, true);

            if (ac != null)
                ac(data);
        });
    }


    public int GetChargeCidByIndex(int index)
    {
        var idDic = Info.charge_captain_list;
        if (idDic == null)
        {
            throw new Exception("charge_captain_list should not null period=" + Info.period);
        }
        int cid;
        // The index is looked up as a string key, so index 2 reads key "2". A missing key leaves
        // cid at 0 and throws, as does a stored 0.
        idDic.TryGetValue(index.ToString(), out cid);
        if (cid == 0)
        {
            throw new Exception("charge_captain_list find no index data, period=" + Info.period);
        }       
        return cid;
    }

    public List<int> GetDecodeCidList()
    {
        return Info.decode_captain_list;
    }

    public int GetChoosedFemaleCaptId()
    {
        string idJson = Info.female_captain_list;
        int id;
        // The whole string must parse as one int, so a comma-separated list of choices throws
        // here.
        if (!int.TryParse(idJson, out id))
            throw new Exception("format wrong female_captain_list=" + idJson + "period=" + Info.period);
        return id;
    }

    public List<int> GetFemaleListToChoose()
    {
        string idJson = Info.female_captain_list;
        if (string.IsNullOrEmpty(idJson))
        {
            throw new Exception("female_captain_list should not null period=" + Info.period);
        }
        string[] ids = idJson.Split(',');
        // Exactly three ids are required; any other count or a non-numeric id throws.
        if (ids.Length != 3)
        {
            throw new Exception("female_captain_list count should == 3 now = " + idJson + "period=" + Info.period);
        }
        List<int> idList = new List<int>(3);
        for (int i = 0; i < ids.Length; i++)
        {
            int id;
            if (!int.TryParse(ids[i], out id))
                throw new Exception("format wrong female_captain_list=" + idJson);
            idList.Add(id);
        }
        return idList; 
    }

    public bool CanFreeCharge()
    {
        // Same free-charge condition as Charge, plus the period-1 check.
        return Info.free_draw_count > 0 && Info.period == 1;
    }

    public bool CanGetReward()
    {
        return !string.IsNullOrEmpty(Info.can_get_rewards);
    }

    public int GetProgressLv()
    {
        int lv;
        // Progress of 60 and up gives 3, 30 to 59 gives 2, and below 30 gives 1; for example, 45
        // gives 2.
        if (Info.progress >= 60)
        {
            lv = 3;
        }
        else if (Info.progress >= 30)
        {
            lv = 2;
        }
        else
        {
            lv = 1;
        }
        return lv;
    }

    public bool CanGetRewardLater()
    {
        return !string.IsNullOrEmpty(Info.can_get_rewards);
    }

    public void ClearShowedData()
    {
        if (Info.charge_captains_reward != null)
            Info.charge_captains_reward.Clear();
    }
    public Dictionary<string, int> GetShowedData()
    {
        var data = Info.charge_captains_reward;
        if (data == null)
            return null;
        // Returns a copy, so ClearShowedData does not empty a dictionary a caller already holds;
        // returns null when there is no reward data.
        var showed = new Dictionary<string, int>();
        foreach (var _pair in data)
        {
            showed.Add(_pair.Key, _pair.Value);
        }
        return showed;
    }

    public bool OpenFunc()
    {
        if (_openFemaleCapt == 1)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// 按钮解锁判断
    /// </summary>
    /// <returns></returns>
    public bool IsUnlock()
    {
        // Needs both the open flag from the last fetch and a player level at or above the config
        // value.
        var btnLv = Cfg.FuncAttr.GetIntAttrByName("female_capt_btnlv");
        var userLv = Singleton<PlayerInfo>.Instance.Info.ulevel;
        return Singleton<FemaleCaptainInfo>.Instance.OpenFunc() && userLv >= btnLv;
    }
}



/// <summary>
/// Server reply for the event, stored as Info; periodChange is set on the client by SendCharge.
/// </summary>
public class P_CaptainPeriod
{
    public int period;
    public int open;
    public int free_draw_count;
    public int progress;
    public string can_get_rewards;
    //unite captain list
    public Dictionary<string, int> charge_captain_list;

    public string highlight_info;
    public Dictionary<string, int> charge_captains_reward;
    public string next_highlight_info;
    public int auto_get;
    public string get_items;
    public long end_ts;
    public string female_captain_list;
    public List<int> decode_captain_list;
    public string cost_item;


    /// <summary>
    /// 如果数据换期了，这个值为true
    /// </summary>
    public bool periodChange;
}
 

public class P_DecodeReward : IProtocolPostprocess
{
    /// <summary>
    /// 开启了50级的探索基地解码奖励之后才会有
    /// </summary>
    public P_Captain get_captain;
    /// <summary>
    /// 解码出的其他奖励类的物品
    /// </summary>
    public string get_items;

    /// <summary>
    /// 消耗的物品
    /// </summary>
    public string cost_item;


    public int preDecodeRate;
    public int curDecodeRate;
    public void OnToObject()
    {
        // When the reply carries a captain, it is passed to TempInfo; replies without one do
        // nothing here.
        if (get_captain != null)
        {
            Singleton<TempInfo>.Instance.PushCaptainInfo(get_captain);
        }
    }
}
