/*
 * Drives the full-screen matrix plan dialog with three tabs: a recycling reward list fed by
 * MatrixPlanItemList, and weekly and challenge mission lists rebuilt from MatrixPlanInfo. OnShow
 * sets the countdown, computes a starting scroll row, fills the banner through _OnShow and opens
 * the reward tab. While the dialog is showing, the UpdateMatrixPlan event re-runs the banner, all
 * three lists and the tab red dots, and a per-second TimePassSecond handler keeps the validity
 * countdown current. The banner buttons unlock the advanced pool, open the buy dialog, jump to the
 * fission station or open recharge.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class _D_MatrixPlan : Dialog
{
    Button _lockBtn;
    Button _buyBtn;
    Button _goBtn;
    Button _rechargeBtn;
    Text _countText;
    Text _timeText;
    Text _goldText;
    ScrollRect _scrollRectReward;
    Text _tipText;
    /// <summary>
    /// Reuses row views; RefreshIndexInfo binds each visible row to MatrixPlanItemList by index.
    /// </summary>
    ListReuse3<MatrixPlanItem> _listViewReward;

    private List<Button> _btnTabs;
    private GameObject[] _remindTabs;
    private ListView _listViewWeekly;
    private ListView _listViewChallenge;
    /// <summary>
    /// Index 0 is used for the selected tab and index 1 for the others.
    /// </summary>
    private Sprite[] _btnTabSprites;
    /// <summary>
    /// Reward row to jump to on the next reward-tab switch; zero means no jump.
    /// </summary>
    private int _pos;

    public override bool IsFullScreen()
    {
        return true;
    }

    protected override void InitRef()
    {
        _lockBtn = transform.Find<Button>("Main/Banner/LockGo/Button", true);
        _buyBtn = transform.Find<Button>("Main/Banner/UnLockGo/Button", true);
        _goBtn = transform.Find<Button>("Main/Banner/ButtonGo", true);
        _countText = transform.Find<JDText>("Main/Banner/TextCount", true);
        _timeText = transform.Find<JDText>("Main/Banner/TextTime", true);
        _goldText = transform.Find<JDText>("Main/Title_Main/Button/Text", true);
        _scrollRectReward = transform.Find<ScrollRect>("Main/Scroll View01", true);
        _rechargeBtn = transform.Find<Button>("Main/Title_Main/Button", true);
        _tipText = transform.Find<JDText>("Main/Banner/TextTip", true);
        _listViewWeekly = ListView.Create<MatrixMissionItem>(transform.Find("Main/Scroll View02"));
        _listViewChallenge = ListView.Create<MatrixMissionItem>(transform.Find("Main/Scroll View03"));

        _btnTabs = new List<Button>() { transform.Find<Button>("Main/Menu/ButtonTab1", true), transform.Find<Button>("Main/Menu/ButtonTab2", true), transform.Find<Button>("Main/Menu/ButtonTab3", true) };
        _remindTabs = new GameObject[] { transform.Find<GameObject>("Main/Menu/ButtonTab1/corner", true), transform.Find<GameObject>("Main/Menu/ButtonTab2/corner", true), transform.Find<GameObject>("Main/Menu/ButtonTab3/corner", true) };

        // Captured in InitRef, before any SwitchTab call rewrites the tab images, so these are the
        // first two buttons' sprites as they are when the dialog is built.
        _btnTabSprites = new Sprite[] { _btnTabs[0].image.sprite, _btnTabs[1].image.sprite };

        helpType = HelpType.MatrixPlan;
    }

    protected override void OnCreate()
    {
        // Created in OnCreate, so it exists before SwitchTab(0) in OnShow refreshes it.
        _listViewReward = ListReuse3<MatrixPlanItem>.Create(_scrollRectReward.transform, RefreshIndexInfo);
        _lockBtn.onClick.SetListener(() =>
        {
            AudioManager.Instace.PlaySound(AudioType.Normal, 28, 1f, 0f, 0f, 1f, true);
            Singleton<MatrixPlanInfo>.Instance.UpGrade();
        });
        _buyBtn.onClick.SetListener(() =>
        {
            AudioManager.Instace.PlaySound(AudioType.Normal, 9, 1f, 0f, 0f, 1f, true);
            DialogManager.Show<_D_MatrixPlanBuy>().OnShow();
        });
        _goBtn.onClick.SetListener(() =>
        {
            AudioManager.Instace.PlaySound(AudioType.Normal, 9, 1f, 0f, 0f, 1f, true);
            // Does nothing unless the fission station ranking exists and is in its active period,
            // which is the same condition _OnShow uses to show this button.
            if (Singleton<FissionSpaceStationInfo>.Instance.RankInfo != null && Singleton<FissionSpaceStationInfo>.Instance.RankInfo.IsDuration())
            {
                DialogManager.Show<_D_FissionStation>().OnShow(0);
                Close();
            }
        });
        _rechargeBtn.onClick.SetListener(() =>
        {
            AudioManager.Instace.PlaySound(AudioType.Normal, 9, 1f, 0f, 0f, 1f, true);
            DialogManager.Show<_D_Recharge>().OnShow(-1);
        });
        // Refreshes only while showing and keeps the current tab; every list is rebuilt, including
        // the hidden ones.
        EventCenter.Instance.UpdateMatrixPlan.AddListener(() =>
        {
            if (IsShowing)
            {
                _OnShow();
                if (_listViewReward != null) _listViewReward.Refresh(Singleton<MatrixPlanInfo>.Instance.MatrixPlanItemList.Count);
                RefreshWeeklyMission();
                RefreshChallengeMission();
                RefreshTabBtnRemind();
            }
        });
        // This anonymous handler is never removed in this class; the IsShowing check stops
        // countdown updates while the dialog is hidden.
        TimeManager.Instance.TimePassSecond += (time) =>
        {
            if (IsShowing)
            {
                UpdateTime();
            }
        };

        for (int i = 0; i < _btnTabs.Count; i++)
        {
            int index = i;
            _btnTabs[i].onClick.AddListener(() => SwitchTab(index));
        }
    }

    /// <summary>
    /// The index comes from ListReuse3 and stays below the count passed to Refresh, which is
    /// MatrixPlanItemList.Count.
    /// </summary>
    private static void RefreshIndexInfo(ListItem item, int index)
    {
        ((MatrixPlanItem)item).Refresh(Singleton<MatrixPlanInfo>.Instance.MatrixPlanItemList[index]);
    }

    private void RefreshWeeklyMission()
    {
        // Clears the list and re-adds one item per mission, so the view matches the current list's
        // order and length.
        _listViewWeekly.Clear();
        List<P_MatrixMission> infoList = Singleton<MatrixPlanInfo>.Instance.WeeklyMissionList;
        for (int i = 0; i < infoList.Count; i++)
        {
            P_MatrixMission info = infoList[i];
            MatrixMissionItem item = _listViewWeekly.AddItem<MatrixMissionItem>();
            item.Refresh(info);
        }
    }

    private void RefreshChallengeMission()
    {
        _listViewChallenge.Clear();
        List<P_MatrixMission> infoList = Singleton<MatrixPlanInfo>.Instance.ChallengeMissionList;
        for (int i = 0; i < infoList.Count; i++)
        {
            P_MatrixMission info = infoList[i];
            MatrixMissionItem item = _listViewChallenge.AddItem<MatrixMissionItem>();
            item.Refresh(info);
        }
    }

    private void RefreshTabBtnRemind()
    {
        // One corner marker per tab, in button order: rewards, weekly missions, then challenge
        // missions.
        _remindTabs[0].SetActive(Singleton<MatrixPlanInfo>.Instance.IsRewardAvaliable());
        _remindTabs[1].SetActive(Singleton<MatrixPlanInfo>.Instance.IsWeeklyMissionAvaliable());
        _remindTabs[2].SetActive(Singleton<MatrixPlanInfo>.Instance.IsChallengeMissionAvaliable());
    }

    public void OnShow()
    {
        UpdateTime();
        // Starts the reward list three rows above the current cell. Index 10 gives 7, while index
        // 2 gives -1, which is clamped to 0 and so means no jump.
        _pos = Mathf.Clamp(Singleton<MatrixPlanInfo>.Instance.GetCellIndex() - 3, 0, Singleton<MatrixPlanInfo>.Instance.MatrixPlanItemList.Count);
        _OnShow();
        SwitchTab(0);
    }

    private void _OnShow()
    {
        _goldText.text = Uinfo.Instance.Player.Info.ugold.ToString();
        _countText.text = Lang.Get("裂变粒子总数 <Color=#ffff00ff>{0}</Color>", Singleton<MatrixPlanInfo>.Instance.Exp);
        // With UnLockPro the lock group is hidden and the buy group shown; these calls toggle the
        // buttons' parents, not the buttons themselves.
        if (Singleton<MatrixPlanInfo>.Instance.UnLockPro)
        {
            _lockBtn.transform.parent.gameObject.SetActive(false);
            _buyBtn.transform.parent.gameObject.SetActive(true);
        }
        else
        {
            _lockBtn.transform.parent.gameObject.SetActive(true);
            _buyBtn.transform.parent.gameObject.SetActive(false);
            // Owning at least one of item 16401 changes the lock label to name that item.
            if (Singleton<BagInfo>.Instance.GetItemCount(16401) > 0)
                _lockBtn.GetComponentInChildren<Text>().text = Lang.Get("使用{0}解锁高级奖池", Cfg.Item.GetItemName(16401));
            else
                _lockBtn.GetComponentInChildren<Text>().text = Lang.Get("解锁高级奖池");
        }

        // During the reward period, both mission tabs are usable and the go button follows the
        // fission station's active state. Otherwise the go button is hidden and each mission tab
        // is usable only if its list is non-empty.
        if (Singleton<MatrixPlanInfo>.Instance.RewardLeftTime > 0)
        {
            _tipText.text = Lang.Get("启动空间站装置即可获得裂变粒子");
            if (Singleton<FissionSpaceStationInfo>.Instance.RankInfo != null && Singleton<FissionSpaceStationInfo>.Instance.RankInfo.IsDuration())
            {
                _goBtn.gameObject.SetActive(true);
            }
            else
            {
                _goBtn.gameObject.SetActive(false);
            }
            _btnTabs[1].interactable = true;
            _btnTabs[2].interactable = true;
        }
        else
        {
            _tipText.text = Lang.Get("结算期裂变空间站已关闭");
            _goBtn.gameObject.SetActive(false);

            _btnTabs[1].interactable = Singleton<MatrixPlanInfo>.Instance.WeeklyMissionList.Count > 0;
            _btnTabs[2].interactable = Singleton<MatrixPlanInfo>.Instance.ChallengeMissionList.Count > 0;
        }
    }

    private void SwitchTab(int index)
    {
        // The selected tab gets sprite 0 and all others sprite 1, and only the chosen tab's scroll
        // view stays active.
        for (int i = 0; i < _btnTabs.Count; i++)
        {
            _btnTabs[i].image.sprite = index == i ? _btnTabSprites[0] : _btnTabSprites[1];
        }

        _scrollRectReward.gameObject.SetActive(index == 0);
        _listViewWeekly.ScrollRect.gameObject.SetActive(index == 1);
        _listViewChallenge.ScrollRect.gameObject.SetActive(index == 2);

        switch (index)
        {
            case 0:
                // A pending _pos jump happens once and is then cleared, so later switches back to
                // rewards only refresh in place.
                if (_pos == 0)
                {
                    _listViewReward.Refresh(Singleton<MatrixPlanInfo>.Instance.MatrixPlanItemList.Count);
                }
                else
                {
                    _listViewReward.RefreshAndJumpTo(Singleton<MatrixPlanInfo>.Instance.MatrixPlanItemList.Count, _pos, true);
                    _pos = 0;
                }
                break;
            case 1:
                RefreshWeeklyMission();
                break;
            case 2:
                RefreshChallengeMission();
                break;
        }

        RefreshTabBtnRemind();
    }

    void UpdateTime()
    {
        // LeftTime is read as seconds; a negative value shows the off-season text.
        long time = Singleton<MatrixPlanInfo>.Instance.LeftTime;
        if (time >= 0)
        {
            TimeSpan ts = new TimeSpan(0, 0, (int)time);
            // Up to 172800 s (48 h), the text shows hours, minutes and seconds using TotalHours,
            // so days fold into hours: 100000 s prints 27, 46, 40. Longer times show whole days
            // only, so 200000 s prints 2.
            if (time <= 172800)
            {
                _timeText.text = Lang.Get("有效期 {0}小时{1}分{2}秒\n矩阵计划即将重置", (int)ts.TotalHours, ts.Minutes, ts.Seconds);
            }
            else
            {
                _timeText.text = Lang.Get("有效期  <Color=#00ff99ff>{0}天</Color>", ts.Days);
            }
        }
        else
        {
            _timeText.text = Lang.Get("休赛期");
        }
    }
}
