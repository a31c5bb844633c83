/*
 * A two-tab dialog for the activity whose id is held in _aid. Tab 0 shows the ranking list and tab
 * 1 the reward list. OnShow requests a server update for the activity, resets both scroll
 * positions, selects a tab and refreshes. The FissionParticleRankUpdate event refreshes the dialog
 * again when new data arrives. Both tabs reread RankInfo from FissionSpaceStationInfo at refresh
 * time and draw nothing while it is null.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class _D_Top_ParticleRank : Dialog
{
    /// <summary>
    /// Starts at -1 so that the first SetTabBtnSelect call always applies its tab.
    /// </summary>
    private int _tab = -1;

    private ListView _listViewRank;

    private ListView _listViewReward;

    private GameObject _objTitle;

    private Button[] _tabBtns;

    private Sprite[] _btnSprites;

    private Button _btnClose;

    private ActInfo_ActivityRank _actInfo;

    private int _aid;

    public override bool IsFullScreen()
    {
        return false;
    }

    protected override void InitRef()
    {
        _listViewRank = ListView.Create<_ActRankItem>(transform.Find("Main/ScrollView1"));
        _listViewReward = ListView.Create<_ActRankRewards>(transform.Find("Main/ScrollView2"));
        _tabBtns = new Button[2]
        {
            transform.Find<Button>("Main/TabBtn1", isLanguageText: true),
            transform.Find<Button>("Main/TabBtn2", isLanguageText: true)
        };
        _objTitle = transform.Find("Main/Title").gameObject;
        // Index 0 is the selected sprite and index 1 the unselected one.
        _btnSprites = new Sprite[2] { cuh.Sprite("BtnSelect"), cuh.Sprite("BtnUnSelect") };
        _btnClose = transform.Find<Button>("Main/BackCloseBtn", isLanguageText: true);
        _actInfo = Singleton<FissionSpaceStationInfo>.Instance.RankInfo;
        _aid = 2065;
    }

    protected override void OnCreate()
    {
        // The listener is added directly on the event rather than through AddEvent.
        EventCenter.Instance.FissionParticleRankUpdate.AddListener(Refresh);

        //排行榜按钮
        _tabBtns[0].onClick.AddListener(delegate ()
        {
            if (SetTabBtnSelect(0))
            {
                Refresh();
            }
        });
        //奖励按钮
        _tabBtns[1].onClick.AddListener(delegate ()
        {
            if (SetTabBtnSelect(1))
            {
                Refresh();
            }
        });
        _btnClose.onClick.AddListener(Close);
    }

    public void OnShow(int tab = 0)
    {
        Singleton<ActivityManager>.Instance.RequestUpdateActivityById(_aid);
        _listViewRank.ScrollRect.verticalNormalizedPosition = 1f;
        _listViewReward.ScrollRect.verticalNormalizedPosition = 1f;

        // The return value is ignored here, so Refresh still runs when the dialog reopens on the
        // tab that is already selected.
        SetTabBtnSelect(tab);
        Refresh();
    }

    private bool SetTabBtnSelect(int tab)
    {
        // Clicking the tab that is already active returns false, so its click handler skips the
        // refresh.
        if (_tab == tab)
        {
            return false;
        }
        // This works only with two tabs: tab 0 gives 1 and tab 1 gives 0.
        int otherTab = 1 - tab;
        _tab = tab;
        _tabBtns[_tab].image.sprite = _btnSprites[0];
        _tabBtns[otherTab].image.sprite = _btnSprites[1];
        return true;
    }

    private void Refresh()
    {
        if (_tab == 0)
        {
            _listViewRank.ScrollRect.gameObject.SetActive(value: true);
            _objTitle.SetActive(value: true);
            _listViewReward.ScrollRect.gameObject.SetActive(value: false);
            RefreshRank();
        }
        else
        {
            _listViewRank.ScrollRect.gameObject.SetActive(value: false);
            _objTitle.SetActive(value: false);
            _listViewReward.ScrollRect.gameObject.SetActive(value: true);
            // The reward tab re-reads RankInfo and draws nothing when it is null. The rank tab
            // does the same in RefreshRank.
            _actInfo = Singleton<FissionSpaceStationInfo>.Instance.RankInfo;
            if (_actInfo != null)
                RefreshRankReward(_actInfo._myInfo.rankItem.hasGet);
        }

    }

    private void RefreshRank()
    {
        _listViewRank.Clear();
        _actInfo = Singleton<FissionSpaceStationInfo>.Instance.RankInfo;
        if (_actInfo == null)
            return;
        for (int i = 0; i < _actInfo._userData.Count; i++)
        {
            int rank = _actInfo._userData[i].cur_rank;
            // The row's level comes from GetRankLv applied to the user's cur_rank.
            _listViewRank.AddItem<_ActRankItem>().Refresh(_actInfo._userData[i], rank, _actInfo.GetRankLv(rank));
        }
    }

    private void RefreshRankReward(Dictionary<int, bool> hasGet)
    {
        var _rewardData = _actInfo._rewardData;
        _listViewReward.Clear();
        for (int i = 0; i < _rewardData.Count; i++)
        {
            // Every reward's state is computed before any row is built.
            _rewardData[i].state = GetBtnState(_actInfo.IsOpen(), _rewardData[i].id, _actInfo._rewardLv, hasGet);
        }

        var rewardTime = TimeManager.ToServerDateTime(_actInfo.rewardTs);
        // Every row shares one description built from the hour and minute of rewardTs in server
        // time.
        string desc = String.Format(Lang.Get("{0}开启"), rewardTime.ToString("HH:mm"));

        for (int i = 0; i < _rewardData.Count; i++)
        {
            P_RewardData data = _rewardData[i];
            // RefreshRankReward itself is passed in, so a row can redraw the whole reward list.
            _listViewReward.AddItem<_ActRankRewards>().Refresh(data, desc,
                Singleton<FissionSpaceStationInfo>.Instance.GetRewardById, hasGet, RefreshRankReward);
        }
    }

    private int GetBtnState(bool isOpen, int id, int rewardLv, Dictionary<int, bool> hasGet)
    {
        // State 2 means the activity is open, the id equals a positive rewardLv and it has been
        // claimed. State 0 is the same match but not yet claimed, and 4 covers everything else.
        // For example, with rewardLv 3 and hasGet[3] true, id 3 gives 2 and id 2 gives 4.
        if (isOpen)
        {
            if (id == rewardLv && rewardLv > 0)
            {
                // A missing key leaves value false, so an unrecorded matching id gives state 0.
                hasGet.TryGetValue(id, out var value);
                if (value)
                {
                    return 2;
                }
                return 0;
            }
            return 4;
        }
        return 4;
    }
}
