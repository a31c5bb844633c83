/*
 * Holds the player's state ranking data (city battle, state battle and build) and the tiered count
 * rewards already claimed. GetStateRank and GetStateRankOnLoad fetch the same data and store the
 * lists, the player's own entries and the claimed rewards. They differ only in their callback
 * signature. A RefreshStateReward push triggers a new fetch followed by a RefreshStateReward
 * broadcast. The Has*Reward methods compare the player's counts with three configured thresholds
 * per type and report any tier reached but not yet claimed.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class CountryRankInfo : Singleton<CountryRankInfo>
{
	public P_RankList RankData { get; private set; }
	public List<P_RankItem> AttackRank { get; private set; }
	public List<P_RankItem> BattleRank { get; private set; }
	public List<P_RankItem> BuildRank { get; private set; }
	public List<P_GotReward> GotRewards;

	public P_RankItemMe BuildRankMe { get; private set; }

	public P_RankItemMe AttackRankMe { get; private set; }

	public P_RankItemMe BattleRankMe { get; private set; }

    public override void Begin ()
    {
        EventCenter.Instance.Push.AddListener(delegate(int opcade, string data) {
            if (opcade == NetOpCode.RefreshStateReward) {
                Uinfo.Instance.CountryRank.GetStateRank(delegate(P_RankList arg2) {
                    EventCenter.Instance.RefreshStateReward.Broadcast ();
                });
            }
        });
    }

	/// <summary>
	/// Maps a StateRankType to the player's own entry for it; any other type throws.
	/// </summary>
	public P_RankItemMe GetRewardsInfoByType (int type)
	{
		switch (type) {
		case StateRankType.CountryCityBattle:
			return AttackRankMe;
		case StateRankType.CountryBattle:
			return BattleRankMe;
		case StateRankType.Build:
			return BuildRankMe;
		default:
			throw new Exception ("CountryRankInfo can't find type=" + type);
		}
	}

	public void GetStateRank (Action<P_RankList> callback)
	{
        Rpc.SendWithTouchBlocking<P_RankList>("getStateRankInfo", null, delegate (P_RankList data)
        {
            this.RankData = data;
            this.AttackRank = data.city_battle;
            this.BattleRank = data.state_battle;
            this.BuildRank = data.build;

            this.AttackRankMe = data.me_city_battle_rank;
            this.BattleRankMe = data.me_state_battle_rank;
            this.BuildRankMe = data.me_build_rank;
            // ParseReward runs before got_reward is read, so GotRewards holds the parsed list.
            data.ParseReward();
            this.GotRewards = data.got_reward;

            if (null != callback)
            {
                callback(this.RankData);
            }
        }, null);
	}

    public void GetStateRankOnLoad(Action callback)
    {
        Rpc.SendWithTouchBlocking<P_RankList>("getStateRankInfo", null, delegate (P_RankList data)
        {
            this.RankData = data;
            this.AttackRank = data.city_battle;
            this.BattleRank = data.state_battle;
            this.BuildRank = data.build;

            this.AttackRankMe = data.me_city_battle_rank;
            this.BattleRankMe = data.me_state_battle_rank;
            this.BuildRankMe = data.me_build_rank;
            data.ParseReward();
            this.GotRewards = data.got_reward;

            if (null != callback)
            {
                callback();
            }
        }, null);
    }
	public void GetRankCountReward (int type, int id, Action<P_Item> callback = null)
	{
        Rpc.SendWithTouchBlocking<string>("getStateRankReward", Json.ToJsonString(new object[] { type, id}), delegate (string data)
        {
            // Only the first parsed item is added to the player's items and passed to the
            // callback.
            var items = GlobalUtils.ParseItem(data)[0];
            // Recorded locally so that IsGotReward and the Has*Reward checks see the claim without
            // another fetch.
            this.GotRewards.Add(new P_GotReward
            {
                id = id,
                type = type
            });
            Uinfo.Instance.AddItem(items.id, items.count, false);
            MessageManager.ShowRewards(data);
            if (callback != null)
            {
                callback(items);
            }

        }, null);
	}

	public bool IsGotReward (int id)
	{
		// Matches on id alone; type is not compared.
		return this.GotRewards.Any (t => t.id == id);
	}

    /// <summary>
    /// Reward ids are the type base plus tier: city battle 101 to 103, state battle 201 to 203,
    /// build 301 to 303. For example, an attack count that reaches the second threshold while 102
    /// is unclaimed returns true.
    /// </summary>
    public bool HasReward()
    {
        for (var i = 0; i < 3; ++i)
        {
            if (AttackRankMe.count >= Cfg.StateReward.GetCountSteps(StateRankType.CountryCityBattle)[i])
            {
                var id = 100 + 1 + i;
                if (!IsGotReward(id))
                {
                    return true;
                }
            }
        }

        for (var i = 0; i < 3; ++i)
        {
            if (BattleRankMe.count >= Cfg.StateReward.GetCountSteps(StateRankType.CountryBattle)[i])
            {
                var id = 200 + 1 + i;
                if (!IsGotReward(id))
                {
                    return true;
                }
            }
        }

        for (var i = 0; i < 3; ++i)
        {
            if (BuildRankMe.count >= Cfg.StateReward.GetCountSteps(StateRankType.Build)[i])
            {
                var id = 300 + 1 + i;
                if (!IsGotReward(id))
                {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Same check as HasReward, limited to the city battle tiers 101 to 103.
    /// </summary>
    public bool HasAtkReward()
    {
        for (var i = 0; i < 3; ++i)
        {
            if (AttackRankMe.count >= Cfg.StateReward.GetCountSteps(StateRankType.CountryCityBattle)[i])
            {
                var id = 100 + 1 + i;
                if (!IsGotReward(id))
                {
                    return true;
                }
            }
        }

        return false;
    }
    /// <summary>
    /// State battle tiers only, ids 201 to 203.
    /// </summary>
    public bool HasBattleReward()
    {
        for (var i = 0; i < 3; ++i)
        {
            if (BattleRankMe.count >= Cfg.StateReward.GetCountSteps(StateRankType.CountryBattle)[i])
            {
                var id = 200 + 1 + i;
                if (!IsGotReward(id))
                {
                    return true;
                }
            }
        }

        return false;
    }
    /// <summary>
    /// Build tiers only, ids 301 to 303.
    /// </summary>
    public bool HasBuildReward()
    {
        for (var i = 0; i < 3; ++i)
        {
            if (BuildRankMe.count >= Cfg.StateReward.GetCountSteps(StateRankType.Build)[i])
            {
                var id = 300 + 1 + i;
                if (!IsGotReward(id))
                {
                    return true;
                }
            }
        }

        return false;
    }
}
