/*
 * Tracks help requests on both sides. DicMyInfo holds requests the player raised, keyed by
 * help_id, and DicOtherInfo holds other players' open requests the player can answer. Refresh
 * loads both from the server, pushes on 2084 patch them one entry at a time, and the help calls
 * update them after each reply, broadcasting RefreshStateHelpMyInfo or RefreshStateHelpOtherInfo
 * so views redraw. A per-second TimeManager tick walks the player's own requests and asks the
 * server for a fake help once a request has waited long enough. Loading is triggered again when
 * IconOpen entry 24 becomes unlocked, by level-up or by an unlock event.
 */
using System;
using System.Collections.Generic;
using LitJson;
using UnityEngine;

/// <summary>
/// 帮助一览
/// </summary>
public class StateHelpInfo : Singleton<StateHelpInfo>
{
    public override void Begin()
    {
        EventCenter.Instance.PlayerLvUp.AddListener(() =>
        {
            // Matches only the exact level equal to the unlock level of IconOpen entry 24, so it
            // runs when the player reaches that level and not on later level-ups.
            if (PlayerInfo.Instance.Info.ulevel == Cfg.IconOpen.GetData(24).user_lv)
            {
                NotifiMessage();
                Refresh(() =>
                {
                    EventCenter.Instance.RefreshStateHelpOtherInfo.Broadcast();
                });
            }
        });

        EventCenter.Instance.OnIconUnlock.AddListener((unlockId) =>
        {
            if (unlockId == 24)
            {
                NotifiMessage();
                Refresh(() =>
                {
                    EventCenter.Instance.RefreshStateHelpOtherInfo.Broadcast();
                });
            }
        });
    }

    public override void OnLoadingFinish()
    {
        NotifiMessage();
        EventCenter.Instance.AddPushListener(2084, OnPush);
        TimeManager.Instance.TimePassSecond += RefreshFakeCount;
    }

    //拉取协议检测小红点
    private static void NotifiMessage()
    {
        Rpc.SendWithTouchBlocking<P_None>("checkStateHelp", null, (data) =>
        {
        });
    }

    /// <summary>
    /// Other players' requests keyed by help_id. InitData and push kind '3' keep out entries whose
    /// help_count has reached max_count.
    /// </summary>
    public Dictionary<int, P_StateHelpInfo> DicOtherInfo = new Dictionary<int, P_StateHelpInfo>();
    /// <summary>
    /// The player's own active requests keyed by help_id. Entries leave only through a full reload
    /// in InitData or a timeout push of kind '6'.
    /// </summary>
    public Dictionary<int, P_StateHelpInfo> DicMyInfo = new Dictionary<int, P_StateHelpInfo>();

    public void Refresh(Action ac)
    {
        Rpc.SendWithTouchBlocking<P_StateHelp>("getStateHelpInfo", null, (data) =>
        {
            // Each dictionary is replaced only when its list is present in the reply, and the
            // score is overwritten with the server's value.
            InitData(data.selfInfo, data.otherInfo);
            daily_help_score = data.daily_help_score;
            if (ac != null) ac();
        });
    }

    /// <summary>
    /// Set from the server on Refresh and raised locally by add_score after each help given.
    /// </summary>
    private int daily_help_score;

    public int GetDailyScore()
    {
        return daily_help_score;
    }

    // 假人帮助触发的时间间隔
    private static readonly int[] fakeIntervals = { 3, 9, 21, 45, 93, 189 };

    /// <summary>
    /// Runs every second with the current timestamp. A request is skipped once fake help is
    /// disabled for it, once fake_count reaches half of max_count (integer division, so max_count 5
    /// allows 2), or once it is fully helped. Otherwise the wait after startts comes from
    /// fakeIntervals indexed by fake_count. Past the table, each extra step adds 96; for example,
    /// fake_count 7 gives 189 + (7 - 6 + 1) * 96 = 381.
    /// </summary>
    private void RefreshFakeCount(long ts)
    {
        if (DicMyInfo == null || DicMyInfo.Count == 0)
        {
            return;
        }
        int fakeIntervalsLength = fakeIntervals.Length;
        foreach (var item in DicMyInfo)
        {
            P_StateHelpInfo info = item.Value;
            if (info.disableFakeHelp
                || info.fake_count >= info.max_count / 2
                || info.help_count >= info.max_count)
            {
                continue;
            }
            long fakeTime = 0;
            if (info.fake_count < fakeIntervalsLength)
            {
                fakeTime = fakeIntervals[info.fake_count];
            }
            else
            {
                fakeTime = fakeIntervals[fakeIntervalsLength - 1]
                        + (info.fake_count - fakeIntervalsLength + 1) * 96;
            }

            if (ts - info.startts >= fakeTime)
            {
                // Disabled before sending so the next tick does not send again for the same
                // request. Nothing in this class sets it back to false.
                info.disableFakeHelp = true;
                GiveFakeStateHelp(info.help_id, ts);
            }
        }
    }

    private void GiveFakeStateHelp(int helpId, long st)
    {
        // Uses Rpc.Send rather than the touch-blocking variant, and the reply is ignored.
        Rpc.Send<P_None>("giveFakeStateHelp", Json.ToJsonString(helpId, st), (data) => { }, null, true, false);
    }

    public void NeedStateHelp(int type, int teamId, System.Action callback = null, Action errorCallback = null)
    {
        Rpc.SendWithTouchBlocking<P_StateHelpInfo>("needStateHelp", Json.ToJsonString(type, teamId),
         (data) =>
         {
             // Add throws on a help_id that is already in the dictionary.
             DicMyInfo.Add(data.help_id, data);
             MessageManager.Show(Lang.Get("请求帮助成功!"));
             EventCenter.Instance.RefreshStateHelpMyInfo.Broadcast();
             // 有可能是请求加速建造或 请求加速研究
             if (type % 2 == 1) // 情求是加速建造
             {
                 BuildingTeamInfo.Instance.ExtraUpdateTime();
             }
             else
             {
                 // Research requests refresh the production team given by teamId instead of the
                 // building queue.
                 ProduceManager.Instance.ExtraUpdateTime(teamId);
             }
             if (callback != null)
             {
                 callback();
             }
         },
        delegate (string errMsg)
        {
            // Only the caller's error callback runs; the error message is not shown here.
            if (errorCallback != null)
                errorCallback();
        }
        );
    }

    public void GiveNewStateHelp(int id, System.Action<int> callback)
    {
        Rpc.SendWithTouchBlocking<P_StateScore>("giveNewStateHelp", Json.ToJsonString(id),
        (data) =>
        {
            // The answered request is removed even when add_score is 0. Item 42 is credited by the
            // same amount that is added to the daily total.
            DicOtherInfo.Remove(id);
            if (data.add_score > 0)
            {
                daily_help_score += data.add_score;
                BagInfo.Instance.AddItem(42, data.add_score);
            }
            if (callback != null)
                callback(data.add_score);
            MessageManager.Show(Lang.Get("帮助成功!"));
            EventCenter.Instance.RefreshStateHelpOtherInfo.Broadcast();
            AudioManager.Instace.PlaySound(AudioType.Ui, 140);
        });
    }

    public void GiveAllStateHelp(System.Action<int> callback)
    {
        Rpc.SendWithTouchBlocking<P_StateScore>("giveAllStateHelp", null,
        (data) =>
        {
            // Every listed request is cleared locally after helping all, without refetching.
            DicOtherInfo.Clear();
            if (data.add_score > 0)
            {
                daily_help_score += data.add_score;
                BagInfo.Instance.AddItem(42, data.add_score);
            }
            if (callback != null)
                callback(data.add_score);
            EventCenter.Instance.RefreshStateHelpOtherInfo.Broadcast();
        });
    }

    // 为了可以请求帮助
    public bool CanGetStateHelp(int tid, int type = 1, int index = 0)
    {
        // 请求帮助功能是否开启
        if (!Cfg.IconOpen.IsUnlock(24))
        {
            return false;
        }
        // Returns false when a matching request is already active. Requests with tid 0 are matched
        // on type and on tlv against tid, and index 0 matches any team; other requests match on
        // tid and type alone. Example: an active type 2 request with tid 0, tlv 5 and index_id 3
        // blocks CanGetStateHelp(5, 2, 3) and CanGetStateHelp(5, 2), but not CanGetStateHelp(5, 2,
        // 1).
        foreach (var item in DicMyInfo)
        {
            if (item.Value.tid == 0)//建造和研究没有id 通过tlv和type来判断
            {
                if (item.Value.type == type && item.Value.tlv == tid)
                {
                    if (index == 0 || index == item.Value.index_id)
                        return false;
                }
            }
            else
            {
                if (item.Value.tid == tid && item.Value.type == type)
                    return false;
            }
        }
        return true;
    }

    /// <summary>
    /// A null list leaves its dictionary untouched, while a present list, even an empty one,
    /// replaces it. For duplicate help_id entries in the player's own list, the last one wins.
    /// Other players' requests already at max_count are skipped, so a later full duplicate does not
    /// overwrite an earlier open entry.
    /// </summary>
    private void InitData(List<P_StateHelpInfo> myInfo, List<P_StateHelpInfo> otherInfo)
    {
        if (myInfo != null)
        {
            DicMyInfo.Clear();
            for (int i = 0; i < myInfo.Count; i++)
            {
                if (!DicMyInfo.ContainsKey(myInfo[i].help_id))
                {
                    DicMyInfo.Add(myInfo[i].help_id, myInfo[i]);
                }
                else
                {
                    DicMyInfo[myInfo[i].help_id] = myInfo[i];
                }
            }
        }
        if (otherInfo != null)
        {
            DicOtherInfo.Clear();
            for (int i = 0; i < otherInfo.Count; i++)
            {
                if (!DicOtherInfo.ContainsKey(otherInfo[i].help_id))
                {
                    if (otherInfo[i].help_count < otherInfo[i].max_count)
                    {
                        DicOtherInfo.Add(otherInfo[i].help_id, otherInfo[i]);
                    }
                }
                else
                {
                    if (otherInfo[i].help_count < otherInfo[i].max_count)
                    {
                        DicOtherInfo[otherInfo[i].help_id] = otherInfo[i];
                    }
                }
            }
        }
    }

    public P_StateHelpInfo GetMyHelpInfo(int tid, int type, int index = 0)
    {
        // Like CanGetStateHelp, except that the index filter applies to every request and the
        // first match is returned, or null if none matches. Dictionary enumeration order decides
        // which of several matches is returned.
        foreach (P_StateHelpInfo item in DicMyInfo.Values)
        {
            if (item.type == type)
            {
                if (item.tid == tid || (item.tid == 0 && item.tlv == tid))
                {
                    if (index == 0 || index == item.index_id)
                    {
                        return item;
                    }
                }
            }
        }
        return null;
    }

    private void OnPush(int opcode, string data)
    {
        // The first character selects the push kind, and Substring(2) skips it plus one separator
        // character. The rest is JSON, or a bare help_id for kinds '5' and '6'. Kind '1' adds or
        // replaces another player's request.
        if (data[0] == '1')
        {
            P_StateHelpInfo info = JsonMapper.ToObject<P_StateHelpInfo>(data.Substring(2));
            if (!DicOtherInfo.ContainsKey(info.help_id))
            {
                DicOtherInfo.Add(info.help_id, info);
            }
            else
            {
                DicOtherInfo[info.help_id] = info;
            }
            EventCenter.Instance.RefreshStateHelpOtherInfo.Broadcast();
        }
        if (data[0] == '2')
        {
            P_StateHelpInfo info = JsonMapper.ToObject<P_StateHelpInfo>(data.Substring(2));
            if (DicMyInfo.ContainsKey(info.help_id))
            {
                // Only help_count is copied onto the stored request, so its startts and fake-help
                // state stay as they were.
                DicMyInfo[info.help_id].help_count = info.help_count;
            }
            // An odd type takes the building branch, and a type above 2 takes the tactic path
            // inside either branch. Example: type 3 is odd and above 2, so it shows the tactic
            // message and reloads tactic production.
            bool isBuilding = info.type % 2 == 1;
            bool isTactice = false;
            if (info.type > 2)
            {
                isTactice = true;
            }

            if (isBuilding)
            {
                if (!isTactice)
                {
                    if (string.IsNullOrEmpty(info.uname))
                        MessageManager.Show(string.Format(Lang.Get("Lv.{0} {1}获得了建造帮助"), info.tlv, Cfg.Building.GetBuildingName(info.tid)));
                    else
                        MessageManager.Show(string.Format(Lang.Get("{0}帮助你建造Lv.{1} {2}"), info.uname, info.tlv, Cfg.Building.GetBuildingName(info.tid)));
                    BuildingTeamInfo.Instance.Refresh(null);
                }
                else
                {
                    MessageManager.Show(Lang.Get("{0}帮助你加速了获取战术值", info.uname));
                    StateTacticInfo.Instance.GetTacticProduceTeamInfo(null);
                }
            }
            else
            {
                if (!isTactice)
                {
                    if (string.IsNullOrEmpty(info.uname))
                        MessageManager.Show(string.Format(Lang.Get("Lv.{0} {1}获得了研究帮助"), info.tlv, Cfg.Tech.GetTechName(info.tid)));
                    else
                        MessageManager.Show(string.Format(Lang.Get("{0}帮助你研究Lv.{1} {2}"), info.uname, info.tlv, Cfg.Tech.GetTechName(info.tid)));
                    // index_id selects the production team whose data is reloaded.
                    ProduceManager.Instance.GetProduceTeam(info.index_id).Refresh(null);
                }
                else
                {
                    MessageManager.Show(Lang.Get("{0}帮助你加速了获取战术值", info.uname));
                    StateTacticInfo.Instance.GetTacticProduceTeamInfo(null);
                }
            }
            EventCenter.Instance.RefreshStateHelpMyInfo.Broadcast();
        }
        if (data[0] == '3')
        {
            P_StateHelpInfo info = JsonMapper.ToObject<P_StateHelpInfo>(data.Substring(2));
            if (!DicOtherInfo.ContainsKey(info.help_id))
            {
                DicOtherInfo.Add(info.help_id, info);
            }
            else
            {
                // A request that is already listed is removed once it is full, while a request not
                // yet listed is added even when full.
                if (info.help_count >= info.max_count)
                    DicOtherInfo.Remove(info.help_id);
                else
                    DicOtherInfo[info.help_id] = info;
            }
            EventCenter.Instance.RefreshStateHelpOtherInfo.Broadcast();
        }
        if (data[0] == '5')//协助请求被撤回
        {
            // The text after the separator is the help_id itself; Convert.ToInt32 throws if it is
            // not a number.
            if (DicOtherInfo.ContainsKey(Convert.ToInt32(data.Substring(2))))
            {
                DicOtherInfo.Remove(Convert.ToInt32(data.Substring(2)));
            }
            EventCenter.Instance.RefreshStateHelpOtherInfo.Broadcast();
        }
        if (data[0] == '6')//请求帮助超时
        {
            if (DicMyInfo.ContainsKey(Convert.ToInt32(data.Substring(2))))
            {
                DicMyInfo.Remove(Convert.ToInt32(data.Substring(2)));
            }
            EventCenter.Instance.RefreshStateHelpMyInfo.Broadcast();
        }
    }
}

public class P_StateHelp
{
    public List<P_StateHelpInfo> selfInfo;
    public List<P_StateHelpInfo> otherInfo;
    public int daily_help_score;//今日立正值
}

public class P_StateHelpInfo
{
    public int help_id;
    /// <summary>
    /// 玩家名字
    /// </summary>
    public string uname;
    /// <summary>
    /// 玩家头像
    /// </summary>
    public int uphoto;
    /// <summary>
    /// 分队0~4   0为建造
    /// </summary>
    public int index_id;
    /// <summary>
    ///  1建造   2研究科技   3生产资源 
    /// </summary>
    public int type;
    /// <summary>
    /// 已经帮助的次数
    /// </summary>
    public int help_count;
    /// <summary>
    /// 科技Id 又叫研究Id 建筑Id或者是战术值
    /// </summary>
    public int tid;
    /// <summary>
    /// 要升级研究或者建造的等级
    /// </summary>
    public int tlv;
    /// <summary>
    /// 最大帮助次数
    /// </summary>
    public int max_count;

    /// <summary>
    /// Buckets tid by range. For type 1, tid below 1000 gives 0, 1001 to 1999 gives 1, anything
    /// else up to 3000 gives 2, and larger values give 3. Other types use the same split in
    /// millions, except that tid 0 returns tlv. Example: type 2 with tid 1500000 gives 1.
    /// </summary>
    public int baseType
    {
        get
        {
            if (type == 1)
            {
                if (tid < 1000)
                {
                    return 0;
                }
                else if (tid > 1000 && tid < 2000)
                {
                    return 1;
                }
                else if (tid <= 3000)
                {
                    return 2;
                }
                return 3;
            }
            else
            {
                if (tid == 0)
                {
                    return tlv;
                }
                else if (tid < 1000000)
                {
                    return 0;
                }
                else if (tid > 1000000 && tid < 2000000)
                {
                    return 1;
                }
                else if (tid <= 3000000)
                {
                    return 2;
                }
                return 3;
            }
        }
    }

    /// <summary>
    /// 请求帮助的时间戳
    /// </summary>
    public long startts;

    /// <summary>
    /// 已经上线的假人次数
    /// </summary>
    public int fake_count;

    /// <summary>
    /// 是否禁止了假人上线
    /// </summary>
    public bool disableFakeHelp;
}

/// <summary>
/// Reply to giving help. When add_score is 0, no score or item is added.
/// </summary>
public class P_StateScore
{
    /// <summary>
    /// 客户端需要给玩家加的总帮助值
    /// </summary>
    public int add_score;
}
