/*
 * Full-screen three-tab ranking dialog. OnShow opens the first tab, then requests the state rank
 * and fills each tab's list from city_battle, state_battle and build in that order before updating
 * the per-tab reminder dots. A single reward strip below shows the reward tiers of the current
 * tab: RefreshReward rebuilds it and records each tier's state in list, which CalculateIndex reads
 * to choose the tier the horizontal switcher moves to. A reward-state event rebuilds the strip
 * after a claim and refreshes the dots.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

/// <summary>
/// 国家 - 国战排行 & 战力排行榜
/// </summary>
public class _D_Top_Country_Rank : DialogWithTabs {
    public override DialogDestroyPattern DestroyPattern { get { return DialogDestroyPattern.Delay; } }
    public override bool IsFullScreen() {
        return true;
    }

    protected override void InitRef() {
        _tabBtns = new[] {
            cuh.Button("Btn_Tab1"),
            cuh.Button("Btn_Tab2"),
            cuh.Button("Btn_Tab3")
        };
        _tabs = new[] {
            cuh.GetGO("Tab_01").AddBehaviour<TabViewBase>(),
            cuh.GetGO("Tab_02").AddBehaviour<TabViewBase>(),
            cuh.GetGO("Tab_03").AddBehaviour<TabViewBase>()
        };

        _listViews = new[] { 
            ListView.Create<_RankListItem>(_tabs[0].transform.Find("Scroll View")) ,
            ListView.Create<_RankListItem>(_tabs[1].transform.Find("Scroll View")), 
            ListView.Create<_RankListItem>(_tabs[2].transform.Find("Scroll View"))
        };

        var goRewardList = transform.Find<RectTransform>("Reward/view/Content", true);
        _rewardList = ListView.Create<CountryRankRewardItem>(goRewardList, goRewardList.GetChild(0).gameObject);
        _rewardSwitch = new SwichContentHorizontal(goRewardList, transform.Find<Button>("btnLeft", true), transform.Find<Button>("btnRight", true),true);
        _remind = new[] {
            _tabBtns[0].transform.Find("Img_redmind").gameObject,
            _tabBtns[1].transform.Find("Img_redmind").gameObject,
            _tabBtns[2].transform.Find("Img_redmind").gameObject
        };
    }
    protected override void OnCreate() {
        base.OnCreate();
        for (int i = 0; i < 3; i++) RegisterTab(_tabs[i], _tabBtns[i]);
	    
	    helpType = HelpType.HonorRank;
	    AddEvent(EventCenter.Instance.RefreshStateReward, () => {
            RefreAfterClaim();
            RefreshRemind();
        });
	    AddEvent(EventCenter.Instance.CloseAllLeagueDialog, () => { if (IsShowing) if (!Singleton<LeagueInfo>.Instance.IsInLeague()) Close(); });
    }

    public void OnShow() {
        // Resetting to -1 makes SwitchTab(0) see a change, so the reward strip is rebuilt even if
        // tab 0 was current the last time.
        _currentIndex = -1;
        SwitchTab(0);
        Uinfo.Instance.CountryRank.GetStateRank(data => {
            RefreshList(data.city_battle, 0);
            RefreshList(data.state_battle, 1);
            RefreshList(data.build, 2);
            RefreshRemind();
        });
    }

    private void RefreshList(List<P_RankItem> d, int pageIndex) {
        var lv = _listViews[pageIndex];
        lv.Clear();
        
        for (int i = 0; i < d.Count; i++) {
            // Ranks are 1-based: the first entry is shown as rank 1, the tenth as rank 10.
            lv.AddItem<_RankListItem>().Refresh(i + 1, d[i]);
        }
    }
    public override void SwitchTab(int tabIndex) {
        // The tab view is shown on every call, but the reward strip is rebuilt and moved, without
        // animation, only when the index changes.
        TabHelper.SwitchTab(tabIndex).OnShow();
        if (tabIndex != _currentIndex) {
            RefreshReward(tabIndex);
            var index = CalculateIndex();
            _rewardSwitch.Show(index, false);
        }
        _currentIndex = tabIndex;
    }

    /// <summary>
    /// Keeps the current tab and animates the switcher to the recomputed tier, since a claim
    /// changes one tier's state.
    /// </summary>
    private void RefreAfterClaim() {
        RefreshReward(_currentIndex);
        var index = CalculateIndex();
        _rewardSwitch.Show(index, true);
    }

    /// <summary>
    /// Returns the first claimable tier; failing that, the tier right after a claimed one if it is
    /// not reached; failing that, the last claimed tier, or 0. Examples: [Claimed, Claimed,
    /// NotReach] gives 2, [Claimed, CanGet, NotReach] gives 1, [Claimed, Claimed] gives 1,
    /// [NotReach, NotReach] gives 0.
    /// </summary>
    private int CalculateIndex() {
        int result = 0;
        for (int x = 0; x < list.Count; x++) {
            if (list[x] == RewardState.CanGet) {
                return x;
            }
            if (list[x] == RewardState.Claimed) {
                result = x;
                if (x + 1 < list.Count) {
                    if (list[x + 1] == RewardState.NotReach)
                        return x + 1;
                }
            }
        }
        return result;
    }

    private int _currentIndex = -1;
    /// <summary>
    /// State of each tier of the current tab, in the same order as the items in _rewardList; 3 is
    /// only the starting capacity.
    /// </summary>
    private readonly List<RewardState> list = new List<RewardState>(3);

    private void RefreshReward(int tabIndex) {
        _rewardList.Clear();
        var type = TabIndexToType(tabIndex);
        var rewards = Cfg.StateReward.GetRewardsByType(type);
        var rankInfo = Uinfo.Instance.CountryRank.GetRewardsInfoByType(type);

        _rewardList.Clear();
        list.Clear();
        for (int i = 0; i < rewards.Count; i++) {
            var rewardCfgMe = rewards[i];
            RewardState state;
            // A tier stays NotReach while the player's count is below its required count; once
            // reached it is Claimed if the reward id is already recorded, else CanGet. Example:
            // count 5 against tiers needing 3 and 10 gives CanGet or Claimed, then NotReach.
            if (rankInfo.count < rewardCfgMe.count) {
                state = RewardState.NotReach;
            } else if (Uinfo.Instance.CountryRank.IsGotReward(rewardCfgMe.id)) {
                state = RewardState.Claimed;
            } else {
                state = RewardState.CanGet;
            }
            list.Add(state);
            _rewardList.AddItem<CountryRankRewardItem>().Refresh(rewards[i], state, rankInfo);
        }
    }
    /// <summary>
    /// Dot i sits on tab button i, and each has its own reward check.
    /// </summary>
    public void RefreshRemind() {
        _remind[0].SetActive(Uinfo.Instance.CountryRank.HasAtkReward());
        _remind[1].SetActive(Uinfo.Instance.CountryRank.HasBattleReward());
        _remind[2].SetActive(Uinfo.Instance.CountryRank.HasBuildReward());
    }

    /// <summary>
    /// Reward types are 1-based: tab 0 maps to type 1, tab 2 to type 3.
    /// </summary>
    public int TabIndexToType(int tabIndex) {
        return tabIndex + 1;
    }

    private Button[] _tabBtns;
    private GameObject[] _remind;
    private TabViewBase[] _tabs;
    private ListView[] _listViews;

    private ListView _rewardList;
    private SwichContentHorizontal _rewardSwitch;
}
