/*
 * Stores the state mission table and the daily progress reward table passed to Init, and
 * classifies missions by group and type. Submit missions are told apart by mission_group. The
 * first submit group needs items parsed from mission_finish, and the second needs papers of a
 * given quality and count. Progress rewards are built fresh on each call and gain the odyssey
 * rewards while OdysseyInfo reports an active duration.
 */
using System.Collections.Generic;
using System.Linq;

public class DataStateMission
{
    public Dictionary<int, cfg_state_mission> _data { get; private set; }
    private Dictionary<int, cfg_state_mission_daily_exp> _dailyExpData;

    public readonly int SUBMIT_GROUP1 = 12100;//文件
    public readonly int SUBMIT_GROUP2 = 12101;//论文

    public void Init(Dictionary<int, cfg_state_mission> data, Dictionary<int, cfg_state_mission_daily_exp> dailyExpData)
    {
        _data = data;
        _dailyExpData = dailyExpData;
    }

    /// <summary>
    /// An unknown tid throws, so every method below that takes a tid throws for it too.
    /// </summary>
    public cfg_state_mission GetData(int tid)
    {
        _data.TryGetValue(tid, out var data);
        if (data == null)
        {
            throw new KeyNotFoundException("Can't find the state mission data, tid = " + tid);
        }
        return data;
    }

    public P_StateMissionProcessReward GetProcessRewardById(int id)
    {
        // An unknown progress id returns null instead of throwing.
        if (!_dailyExpData.ContainsKey(id))
        {
            return null;
        }
        var cfg = _dailyExpData[id];
        // A new list is built per call, so appending the odyssey rewards leaves the table
        // untouched.
        var r = new P_StateMissionProcessReward
        {
            id = cfg.id,
            exp = cfg.exp,
            rewards = GlobalUtils.ParseItem(cfg.reward).ToList()
        };
        //巡航活动进行中
        if (Singleton<OdysseyInfo>.Instance.IsDuration)
        {
            r.rewards.AddRange(GlobalUtils.ParseItem(cfg.odyssey_reward));
        }
        return r;
    }

    /// <summary>
    /// Returns 1 for SUBMIT_GROUP1, 2 for SUBMIT_GROUP2 and 0 for any other group; GetSubmitNeedRes
    /// and GetSubmitNeedPaper check these values.
    /// </summary>
    public int IsSubmitMission(int tid)
    {
        var data = GetData(tid);
        var g = data.mission_group;
        if (g == SUBMIT_GROUP1)
        {
            return 1;
        }
        if (g == SUBMIT_GROUP2)
        {
            return 2;
        }
        return 0;
    }

    /// <summary>
    /// 是否建筑类型任务
    /// </summary>
    /// <param name="tid"></param>
    /// <returns></returns>
    public bool IsBuildMission(int tid)
    {
        var data = GetData(tid);
        return data.type == 1;
    }

    /// <summary>
    /// 获取提交需要的物品，资源类型
    /// </summary>
    /// <param name="tid"></param>
    /// <returns></returns>
    public P_Item[] GetSubmitNeedRes(int tid)
    {
        if (IsSubmitMission(tid) != 1)
        {
            return null;
        }
        return GlobalUtils.ParseItem(GetData(tid).mission_finish);
    }
    /// <summary>
    /// 获取提交需要的文件，品质，数量
    /// </summary>
    /// <param name="tid"></param>
    /// <returns></returns>
    public P_SubmitPaperInfo GetSubmitNeedPaper(int tid)
    {
        if (IsSubmitMission(tid) != 2)
        {
            return null;
        }
        // mission_finish holds quality and count separated by '|'. For example, "3|5" gives
        // needQua 3 and needCount 5; a missing part or a non-number throws.
        var param = GetData(tid).mission_finish;
        var ss = param.Split('|');
        int qua = int.Parse(ss[0]);
        int count = int.Parse(ss[1]);
        var items = Cfg.Equip.GetPapersByQua(qua);

        return new P_SubmitPaperInfo
        {
            needQua = qua,
            needCount = count,
            items = items
        };
    }

    public int GetRewardExp(int tid)
    {
        return GetData(tid).reward_exp;
    }
}

public class P_StateMissionProcessReward
{
    public int id;
    public int exp;
    public List<P_Item> rewards;
    public bool is_got;
    /// <summary>
    /// True once the player's daily exp reaches this step's exp; a step of 50 with daily exp 50
    /// already counts as enough.
    /// </summary>
    public bool IsEnough
    {
        get
        {
            return exp <= Singleton<StateMissionInfo>.Instance.DailyInfo.exp;
        }
    }
}

public class P_SubmitPaperInfo
{
    public int needQua;
    public int needCount;
    public List<P_Item> items;
}
