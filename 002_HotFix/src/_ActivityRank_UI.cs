/*
 * Shows a ranking activity: it fills a scrolling list of ranked players from the activity's info
 * object and slides a reward panel up from below. OnCreate finds the child nodes, loads the info,
 * registers listeners and does a first fill. UpdateUi runs again whenever the activity-update
 * event carries this panel's id, and a per-second event refreshes the countdown. The reward panel
 * is built once inside the main view. It is opened by tweening the main view up and closed by
 * tweening it back to zero, while OnShow resets scroll, position and list height.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 排行榜活动界面类
/// </summary>
public class _ActivityRank_UI : ActivityUI
{
    /// <summary>
    /// 遍历节点的ui
    /// </summary>
    private ObjectGroup _ui;
    /// <summary>
    /// 活动覆盖界面数据
    /// </summary>
    private ActInfo_ActivityRank _actInfo;
    /// <summary>
    /// 排行榜滑动容器
    /// </summary>
    private ListView list;
    /// <summary>
    /// 整体ui为整体移动
    /// </summary>
    private RectTransform _mainView;
    /// <summary>
    /// 当前奖励条目
    /// </summary>
    private GameObject _rankReward;
    /// <summary>
    /// 排行奖励界面
    /// </summary>
    private _Activity_Rank_Inf _reward;
    /// <summary>
    /// 根节点位置矫正
    /// </summary>
    private RectTransform _rootRect;
    /// <summary>
    /// 列表矫正
    /// </summary>
    private RectTransform _listRect;
    /// <summary>
    /// 本节点移动距离
    /// </summary>
    private float _moveDistance;
    /// <summary>
    /// 自己排行节点
    /// </summary>
    private GameObject _objSelfRank;
    /// <summary>
    /// 自己排行节点数字
    /// </summary>
    private Text _textRank;
    /// <summary>
    /// 自己状态标识节点
    /// </summary>
    private _StateFlag _iconUnion;
    /// <summary>
    /// 自己名字节点
    /// </summary>
    private Text _textName;
    /// <summary>
    /// 自己ppt节点
    /// </summary>
    private Text _textPpt;
    /// <summary>
    /// 自己当前奖励
    /// </summary>
    private Text _textReward;

    /// <summary>
    /// 初始化覆盖界面数据
    /// </summary>
    private void InitData()
    {
        // The info for this Aid must be an ActInfo_ActivityRank; any other type makes the cast
        // throw.
        _actInfo = (ActInfo_ActivityRank) Singleton<ActivityManager>.Instance.GetActivityInfo(Aid);
    }

    /// <summary>
    /// 组建初始化方法
    /// </summary>
    public override void Awake()
    {
    }

    /// <summary>
    /// 界面创建时初始化
    /// </summary>
    public override void OnCreate()
    {
        base.OnCreate();
        _ui = gameObject.GetComponent<ObjectGroup>();
        _rootRect = gameObject.GetComponent<RectTransform>();

        Transform mObjList = transform.Find<Transform>("MainView/Scrollview", true);
        _mainView = transform.Find<RectTransform>("MainView", true);
        list = ListView.Create<_ActRankItem>(mObjList);
        _textRank = transform.Find<Text>("MainView/Me/Text_rank", true);
        _iconUnion = new _StateFlag(transform.Find<RectTransform>("MainView/Me/Img_state", true));
        _textName = transform.Find<Text>("MainView/Me/Text_name", true);
        _textPpt = transform.Find<Text>("MainView/Me/Text_count", true);
        _textReward = transform.Find<Text>("MainView/Me/Text_reward", true);
        _objSelfRank = transform.Find("MainView/Me").gameObject;

        // The reward panel sits one root height below the main view, so raising the view by height
        // minus 5 brings it up. For a root 600 high, the view moves to 595.
        _moveDistance = _rootRect.rect.height - 5f;

        // InitData must run before InitUi, because UpdateUi and RefreshRankReward both read
        // _actInfo.
        InitData();
        InitListener();
        InitUi();
    }

    /// <summary>
    /// 基础监听事件
    /// </summary>
    private void InitListener()
    {
        // The event fires for every activity, and UpdateUi ignores ids other than this panel's
        // Aid.
        EventRemover.AddEvent<int>(EventCenter.Instance.UpdateActivityUI, UpdateUi);
        EventRemover.AddTimePassSecondEvent(UpdateTime);

        _ui.Get<Button>("Btn_reward").onClick.AddListener(CheckRankReward);
    }

    /// <summary>
    /// 显示界面更新
    /// </summary>
    private void InitUi()
    {
        UpdateUi(Aid);
    }

    /// <summary>
    /// 更新活动结束时间
    /// </summary>
    private void UpdateTime(long stamp)
    {
        // Per-second ticks skip the text writes while the panel is hidden or destroyed.
        if (gameObject==null || !gameObject.activeInHierarchy)return;
        // Before the start time, the start description replaces the countdown.
        if (stamp - _actInfo._data.startts < 0)
        {
            _ui.Get<Text>("Text_time").text = GlobalUtils.GetActivityStartTimeDesc(_actInfo._data.startts);
            return;
        }
        if (_actInfo.LeftTime >= 0)
        {
            // The seconds are cast to int and split by TimeSpan, so 90061 seconds shows as 1 day,
            // 1 hour, 1 minute and 1 second.
            TimeSpan time =new TimeSpan(0, 0, (int)_actInfo.LeftTime);
            _ui.Get<Text>("Text_time").text = String.Format(Lang.Get("活动倒计时 {0}天{1}小时{2}分{3}秒"), time.Days, time.Hours, time.Minutes, time.Seconds);
        }
        else
        {
            _ui.Get<Text>("Text_time").text= Lang.Get("活动已经结束");
        }
    }

    /// <summary>
    /// 更新界面
    /// </summary>
    private void UpdateUi(int aid)
    {
        if (aid == Aid)
        {
            _ui.Get<Text>("Text_title").text = GetTitleName(Aid);
            _ui.Get<Text>("Text_type").text = GetRankType(aid);
            _ui.Get<Text>("Text_desc").text = Cfg.Act.GetData(aid).act_desc;

            // The list is cleared before each rebuild so repeated updates do not duplicate rows.
            list.Clear();
            for (int i = 0; i < _actInfo._userData.Count; i++)
            {
                // The rank shown comes from each entry's cur_rank, not from its position in the
                // list, and GetRankLv maps that rank to its reward tier.
                int index = _actInfo._userData[i].cur_rank;
                list.AddItem<_ActRankItem>().Refresh(_actInfo._userData[i],index, _actInfo.GetRankLv(index));
            }

            // The player's own row is hidden on every update.
            _objSelfRank.SetActive(false);

            RefreshRankReward();
        }
    }

    /// <summary>
    /// 显示界面调取
    /// </summary>
    public override void OnShow()
    {
        // A value of 1 scrolls the list back to the top.
        list.ScrollRect.verticalNormalizedPosition = 1f;
        UpdateTime(TimeManager.ServerTimestamp);
        ResetUi();
        // The request passes no callback.
        Singleton<ActivityManager>.Instance.RequestUpdateActivityById(Aid, null);

        RefreshRankReward();
    }

    /// <summary>
    /// 重置界面
    /// </summary>
    private void ResetUi()
    {
        _mainView.localPosition = Vector3.zero;
        if (_listRect==null)
            _listRect = list.ScrollRect.GetComponent<RectTransform>();
        // Restores the list to a fixed height of 504 and keeps its width.
        _listRect.sizeDelta = new Vector2(_listRect.sizeDelta.x, 504);
    }

    /// <summary>
    /// 刷新排行奖励奖励
    /// </summary>
    private void RefreshRankReward()
    {
        string desc = Lang.Get("只需冲到对应排名，即可激活领取该档奖励");
        // The reward open time is shown in server time as hours and minutes.
        DateTime dt = TimeManager.ToServerDateTime((long)_actInfo.rewardTs);
        string timeStr = String.Format(Lang.Get("{0}开启"), dt.ToString("HH:mm"));
        // The panel is created only once; later calls only pass fresh data to it.
        if (_rankReward == null)
        {
            _rankReward = GameObject.Instantiate(JDResources.Load<GameObject>("Activity/_Activity_Rank_01_Inf"), _mainView);
            // Placing the panel below the root's bottom edge keeps it out of view until the main
            // view slides up.
            _rankReward.transform.localPosition = new Vector3(0, -_rootRect.rect.height, 0);
            _reward = _rankReward.AddBehaviour<_Activity_Rank_Inf>();
            // The panel's close button calls CloseRankReward, which slides the main view back.
            _reward.SetCloseCb(CloseRankReward);
        }

        // Passes the reward tiers, the player's tier, the open flag, the claim delegate and the
        // player's claimed flag.
        _reward.OnShow(_actInfo._rewardData, desc, _actInfo._rewardLv, timeStr, _actInfo.IsOpen(),_actInfo.GetRewardById,_actInfo._myInfo.rankItem.hasGet,false);
    }

    /// <summary>
    /// 点击排行奖励
    /// </summary>
    public void CheckRankReward()
    {
        // Takes 0.5 seconds to slide the main view up by _moveDistance and reveal the reward
        // panel.
        _mainView.DOLocalMoveY(_moveDistance, 0.5f);
    }

    /// <summary>
    /// 排行奖励关闭按钮
    /// </summary>
    public void CloseRankReward()
    {
        _mainView.DOLocalMoveY(0, 0.5f);
    }

    /// <summary>
    /// 获取类型的中文标题
    /// </summary>
    /// <param name="aid"></param>
    /// <returns></returns>
    private string GetTitleName(int aid)
    {
        // Maps activity ids 2020–2029 to titles, and any other id gets the default title.
        switch (aid)
        {
            case 2020:
                return Lang.Get("充值排行");
            case 2021:
                return Lang.Get("建设排行");
            case 2022:
                return Lang.Get("星球战排行");
            case 2023:
                return Lang.Get("基地战排行");
            case 2024:
                return Lang.Get("打造排行");
            case 2025:
                return Lang.Get("能源排行");
            case 2026:
                return Lang.Get("兵力排行");
            case 2027:
                return Lang.Get("造舰排行");
            case 2028:
                return Lang.Get("募兵排行");
            case 2029:
                return Lang.Get("联盟骨干");
        }
        return Lang.Get("默认排行");
    }

    /// <summary>
    /// 获取类型的中文描述
    /// </summary>
    /// <param name="aid"></param>
    /// <returns></returns>
    private string GetRankType(int aid)
    {
        // Id 2029 has a title but no case here, so it returns an empty string, as any unlisted id
        // does.
        switch (aid)
        {
            case 2020:
                return Lang.Get("充值数额");
            case 2021:
                return Lang.Get("建设次数");
            case 2022:
                return Lang.Get("星球战次数");
            case 2023:
                return Lang.Get("基地战次数");
            case 2024:
                return Lang.Get("打造装备次数");
            case 2025:
                return Lang.Get("获得能源数额");
            case 2026:
                return Lang.Get("耗兵数额");
            case 2027:
                return Lang.Get("抽船次数");
            case 2028:
                return Lang.Get("募兵数量");
        }

        return string.Empty;
    }
}
