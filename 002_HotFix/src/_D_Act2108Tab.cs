/*
 * Shows the activity's mission dialog with two tabs: a score tab and a plain mission tab. InitRef
 * finds both tab behaviours and OnCreate registers them with the base tab logic. Both tabs refresh
 * when the mission-update event fires, or when a remind event names CircularRuinsBattle. While
 * refreshing, the score tab counts claimable score missions in RewardToGet. The dialog reads that
 * count afterwards to set the first tab's red point, so the refresh must come first.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class _D_Top_2108Mission : DialogWithTabs
{
    #region 成员变量

    private Button _btnClose;
    private Button[] _tabBtns;
    private _Act2108ScoreMissionTab _scoreTab;
    private _Act2108NormalMissionTab _missionTab;
    private GameObject[] _tabReminds;
    private Sprite[] _tabBtnSprite;

    #endregion

    #region 基类方法
    public override bool IsFullScreen()
    {
        return false;
    }

    protected override void InitRef()
    {
        _btnClose = transform.Find<Button>("Main/CloseBtn");
        _tabBtns = new Button[]
        {
            transform.Find<Button>("Main/TabBtn/TabBtn1"),
            transform.Find<Button>("Main/TabBtn/TabBtn2"),

        };
        _tabReminds = new GameObject[]
        {
            _tabBtns[0].transform.Find("redPoint").gameObject,
            _tabBtns[1].transform.Find("redPoint").gameObject,
        };

        _scoreTab = transform.Find("Main/Tab01").gameObject.AddBehaviour<_Act2108ScoreMissionTab>();
        _missionTab = transform.Find("Main/Tab02").gameObject.AddBehaviour<_Act2108NormalMissionTab>();

        // Keeps the sprites the two tab buttons have when loaded. The first button's sprite is
        // returned as the selected look and the second's as the unselected look.
        _tabBtnSprite = new Sprite[]
        {
            _tabBtns[0].image.sprite,
            _tabBtns[1].image.sprite
        };
    }
    public override Sprite GetSelectSprite()
    {
        return _tabBtnSprite[0];
    }
    public override Sprite GetUnSelectSprite()
    {
        return _tabBtnSprite[1];
    }
    protected override void OnCreate()
    {
        base.OnCreate();
        AddEvent(EventCenter.Instance.Update2108Mission, RefreshMissionList);

        this.AddEvent<int, bool>(EventCenter.Instance.RemindActivity, (aid, remind) =>
        {
            if (aid == ActivityID.CircularRuinsBattle)
            {
                RefreshMissionList();
            }
        });

        RegisterTab(_scoreTab, _tabBtns[0]);
        RegisterTab(_missionTab, _tabBtns[1]);

        _btnClose.onClick.AddListener(Close);
    }
    #endregion

    #region 内部方法
    public void OnShow()
    {
        // The second tab is switched to before the first, so the dialog ends on the first tab.
        SwitchTab(1);//根据需求只刷新任务tab
        SwitchTab(0);
        // RewardToGet is only current after the score tab has refreshed its list. The second tab's
        // red point is always turned off, here and in RefreshMissionList.
        _tabReminds[0].SetActive(_scoreTab.RewardToGet > 0);
        _tabReminds[1].SetActive(false);
    }
    void RefreshMissionList()
    {
        // Events that arrive while the dialog is hidden, or after the activity data is gone, are
        // ignored.
        if (!IsShowing) {
            return;
        }
        if(ActInfo_2108.Instance == null)
        {
            return;
        }
        _scoreTab.OnShow();
        _missionTab.OnShow();
        _tabReminds[0].SetActive(_scoreTab.RewardToGet > 0);
        _tabReminds[1].SetActive(false);
    }
    #endregion
}
/// <summary>
/// The score tab shows a banner with the player's activity score and two panels that slide over
/// each other. The score panel holds point tasks, built once from config. The mission panel holds
/// score-type missions, rebuilt on every refresh.
/// </summary>
class _Act2108ScoreMissionTab : TabViewBase 
{
    private ListView _listViewPointTasks;
    private ListView _listViewScoreMission;
    private RectTransform _missionPanel;
    private RectTransform _scorePanel;
    private Button _btnCheckReward;
    private Button _btnGetScore;
    private JDText _textScore;

    /// <summary>
    /// Set at the end of OnCreate. Until then OnShow does nothing, because the views it writes to
    /// have not been found.
    /// </summary>
    private bool _inited;
    private Tween _tween;
	private float _tweenTs = 0.5f;///动画时间

    /// <summary>
    /// Counts the score-type missions whose IsToGet is true as of the last RefreshMissionList. It
    /// is reset to zero before each count.
    /// </summary>
    public int RewardToGet { get; private set; }

    public override void OnCreate()
    {
        _textScore = transform.Find<JDText>("Banner/TextScore");

        _listViewPointTasks = ListView.Create<_Act2108PointTaskItem>(transform.Find("Mask/ScorePanel/ScrollView1"));
        var list = Cfg.Activity2108.GetPointTasks();
        // Point-task items are created only here. RefreshMissionList later refreshes them by
        // index, so GetPointTasks must not return more entries later than it does now.
        for (int i = 0; i < list.Count; i++)
        {
            _listViewPointTasks.AddItem<_Act2108PointTaskItem>().Refresh(list[i]);
        }

        _listViewScoreMission = ListView.Create<_Act2108MissionItem>(transform.Find("Mask/MissionPanel/ScrollView2"));

        _missionPanel = transform.Find<RectTransform>("Mask/MissionPanel");
        _scorePanel = transform.Find<RectTransform>("Mask/ScorePanel");

        _btnCheckReward = transform.Find<Button>("ButtonCheckReward");
        _btnGetScore = transform.Find<Button>("ButtonGetScore");
        _inited = true;

        _btnCheckReward.onClick.AddListener(() =>
        {
            SwtichTab(0, true);
        });
        _btnGetScore.onClick.AddListener(() =>
        {
            SwtichTab(1, true);
        });
    }

    public override void OnShow()
    {
        ActInfo_2108 act = ActInfo_2108.Instance;
        if(act == null || !_inited)
        {
            return;
        }
        _textScore.text = Lang.Get("已获得个人积分: {0}", act.ActScore);
        RefreshMissionList();
        SwtichTab(0, false);
    }
    ///
    ///其他函数
    ///
    void RefreshMissionList()
    {
        var info = ActInfo_2108.Instance;
        var pointTasks = Cfg.Activity2108.GetPointTasks();
        for (int i = 0; i < pointTasks.Count; i++)
        {
            ((_Act2108PointTaskItem)_listViewPointTasks._listItems[i]).Refresh(pointTasks[i]);
        }

        _listViewScoreMission.Clear();
        var sortList = info.MissionList;
        // Sorts the list from MissionList as follows. Lower get_reward comes first. When both
        // get_reward values are nonzero, lower mission_group comes first, then higher tid. When
        // both are zero, higher finished comes first, then lower mission_group, then lower tid.
        // For example, two unclaimed, equally finished missions in group 2 with tid 5 and 7 are
        // ordered 5 then 7.
        sortList.Sort((m1, m2) =>
        {
            //还没领奖的排在前面
            if (m1.get_reward != m2.get_reward)
            {
                return m1.get_reward.CompareTo(m2.get_reward);
            }
            else if (m1.get_reward != 0)
            {
                //都领了则按任务组和tid排
                if (m1.mission_group != m2.mission_group)
                {
                    return m1.mission_group.CompareTo(m2.mission_group);
                }

                return m2.tid.CompareTo(m1.tid);
            }

            //都没领的 完成的排前面
            if (m1.finished != m2.finished)
            {
                return m2.finished.CompareTo(m1.finished);
            }

            if (m1.mission_group != m2.mission_group)
            {
                return m1.mission_group.CompareTo(m2.mission_group);
            }
            return m1.tid.CompareTo(m2.tid);
        });
        RewardToGet = 0;
        for (int i = 0; i < sortList.Count; i++)
        {
            var m = sortList[i];
            // Only missions of the configured score task type are listed and counted.
            if(m.type == Cfg.Activity2108.ScoreTaskType)
            {
                _listViewScoreMission.AddItem<_Act2108MissionItem>().Refresh(m);
                if (m.IsToGet())
                {
                    RewardToGet++;
                }
            }
        }
    }

    /// <summary>
    /// Index 0 brings in the mission panel and shows the get-score button. Index 1 brings in the
    /// score panel and shows the check-reward button. Without doTween, the target panel is placed
    /// at the origin and the other panel is hidden at once.
    /// </summary>
    void SwtichTab(int index, bool doTween = false)
    {
        if (index == 0) //显示积分部分
        {
            _btnCheckReward.gameObject.SetActive(false);
            _btnGetScore.gameObject.SetActive(true);
            if (doTween)
            {
                DoPanelTween(_scorePanel, _missionPanel, 1);
            }
            else
            {
                _missionPanel.gameObject.SetActive(true);
                _missionPanel.localPosition = Vector3.zero;

                _scorePanel.gameObject.SetActive(false);
            }
        }
        else
        {
            _btnCheckReward.gameObject.SetActive(true);
            _btnGetScore.gameObject.SetActive(false);
            if (doTween)
            {
                DoPanelTween(_missionPanel, _scorePanel, -1);
            }

            else
            {
                _scorePanel.gameObject.SetActive(true);
                _scorePanel.localPosition = Vector3.zero;

                _missionPanel.gameObject.SetActive(false);
            }
        }
    }
    /// <summary>
    /// Slides objIn into place while objOut leaves, both over _tweenTs seconds starting together.
    /// With a 600-high panel and direction 1, objIn moves from y 600 to 0 and objOut from 0 to
    /// -600; direction -1 mirrors this. Both panels stay active afterwards, and callback runs at
    /// the end.
    /// </summary>
    void DoPanelTween(RectTransform objOut, RectTransform objIn, int direction, Action callback = null)
    {
        // A playing sequence is killed, and every call makes a new sequence for its tweens.
        if (_tween != null && _tween.IsPlaying())
            _tween.Kill();
        _tween = DOTween.Sequence();

        var rectOut = objOut.rect;
        var rectIn = objIn.rect;
        objOut.gameObject.SetActive(true);
        objIn.gameObject.SetActive(true);
        objOut.localPosition = Vector3.zero;
        objIn.transform.localPosition = new Vector3(0, direction * rectIn.height, 0);
        ((Sequence)_tween).Insert(0, objOut.DOLocalMoveY(-rectOut.height * direction, _tweenTs))
            .Insert(0, objIn.transform.DOLocalMoveY(0, _tweenTs))
            .InsertCallback(_tweenTs, () =>
            {
                callback?.Invoke();
            });
    }
}
