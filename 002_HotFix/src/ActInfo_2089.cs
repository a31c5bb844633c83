using System.Collections.Generic;
using LitJson;

/// <summary>
/// 星球阵型: the states' formations of planets; kills in planet battles count, and in the crusade
/// step the spawns flee along the formation's path.
/// </summary>
public class ActInfo_2089 : ActivityInfo
{
    private static ActInfo_2089 _inst;
    public static ActInfo_2089 Instance
    {
        get
        {
            // Same expiry rule as the other activities: once out of duration the cache is dropped
            // and Instance returns null.
            if (_inst != null && !Singleton<ActivityManager>.Instance.IsActDuration(2089))
            {
                _inst = null;
            }
            else if (_inst == null)
            {
                _inst = (ActInfo_2089)Singleton<ActivityManager>.Instance.GetActivityInfo(2089);
            }
            return _inst;
        }
    }

    public P_2089Info Info;

    public override void InitUnique()
    {
        if (!this._data.IsDuration())
        {
            return;
        }

        _inst = this;
        Info = JsonMapper.ToObject<P_2089Info>(this._data.avalue["data"].ToString());
    }

    /// <summary>
    /// The reward of one defeated spawn, by the spawn's level: the season's reward in a season.
    /// </summary>
    public Dictionary<int, string> GetStarSpawnRewards()
    {
        var rewards = new Dictionary<int, string>();
        foreach (var data in Cfg.Activity2089.GetActData())
        {
            rewards[data.max_lv] = Info.is_season > 0 ? data.reward_season : data.reward_nonseason;
        }
        return rewards;
    }
}

public enum Act2089Step
{
    STEP_CRUSADE = 2, // 讨伐
}

public class P_2089Info
{
    public long kill_num;
    public int is_season;
    public P_2089StepInfo step_info;
    /// <summary>The planet ids of the formation's path.</summary>
    public List<int> form_path = new List<int>();

    public List<int> GetFormPath()
    {
        return form_path;
    }
}

public class P_2089StepInfo
{
    public Act2089Step step;
}
