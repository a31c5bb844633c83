using System;
using System.Collections.Generic;
using System.Linq;
using LitJson;

/// <summary>
/// 星球争夺 (ActivityID.PlanetContend): the states fight over the planets round the black hole in
/// steps, before the battle (below Playing), the battle (Playing) and the rewards (above it).
/// </summary>
public class ActInfo_2087 : ActivityInfo
{
    public static class ActiveProcess
    {
        public const int Playing = 2;
    }

    private static ActInfo_2087 _inst;
    public static ActInfo_2087 Instance
    {
        get
        {
            // Same expiry rule as the other activities: once out of duration the cache is dropped
            // and Instance returns null.
            if (_inst != null && !Singleton<ActivityManager>.Instance.IsActDuration(2087))
            {
                _inst = null;
            }
            else if (_inst == null)
            {
                _inst = (ActInfo_2087)Singleton<ActivityManager>.Instance.GetActivityInfo(2087);
            }
            return _inst;
        }
    }

    private P_2087Info _info = new P_2087Info();

    public int Step { get { return _info.step; } }
    public int MapStep { get { return _info.map_step; } }
    /// <summary>The contended planet and the strongholds round it.</summary>
    public int FocusPos { get { return _info.focus_pos; } }
    public List<int> PointPosList { get { return _info.point_pos; } }
    /// <summary>This state's score, and the states' ranking by score.</summary>
    public int Score { get { return _info.score; } }
    public List<P_2087StateRank> RankList { get { return _info.rank_list; } }
    public long MoveCastleEndTs { get { return _info.move_castle_end_ts; } }
    public long DonateSoldierCount { get { return _info.donate_soldier; } set { _info.donate_soldier = value; } }

    /// <summary>The player's kills and reward level, from GetRankList.</summary>
    public P_2087RankData RankData;

    /// <summary>
    /// The rewards of the player's reward level; empty before the first level.
    /// </summary>
    public List<P_Item> PersonRewards
    {
        get
        {
            var data = RankData == null ? null : Cfg.SupremacyReward.GetPersonalData(RankData.current_lv, MapStep);
            return data == null ? new List<P_Item>() : GlobalUtils.ParseItem(data.reward).ToList();
        }
    }

    public override void InitUnique()
    {
        if (!this._data.IsDuration())
        {
            return;
        }

        _inst = this;
        _info = JsonMapper.ToObject<P_2087Info>(this._data.avalue["data"].ToString());
    }

    /// <summary>
    /// Whether the base may move to the contended planets again (the move's cooldown is over).
    /// </summary>
    public bool CheckMoveToStellarCD()
    {
        return MoveCastleEndTs <= TimeManager.ServerTimestamp;
    }

    public void GetRankList(Action callback)
    {
        Rpc.Send<P_2087RankData>("getAct2087RankList", Json.ToJsonString(), data =>
        {
            RankData = data;
            callback();
        });
    }
}

public class P_2087Info
{
    public int step;
    public int map_step;
    public int focus_pos;
    public List<int> point_pos = new List<int>();
    public int score;
    public List<P_2087StateRank> rank_list = new List<P_2087StateRank>();
    public long move_castle_end_ts;
    public long donate_soldier;
}

public class P_2087StateRank
{
    public string state_name;
    public int score;
}

public class P_2087RankData
{
    public int current_lv;
    public long current_kill;
    public int next_lv;
    public long next_kill;
    public List<Act2087RankItemData> kill_rank_info;
}

public class Act2087RankItemData
{
    public int rank;
    public string uname;
    public long kill_sum;
    public int ustate;
}
