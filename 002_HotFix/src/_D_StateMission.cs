/*
 * Shows the state mission screen: the state store's crystal and metal against the capacity for the
 * league's level, a daily progress bar with reward icons and a refresh countdown, and the list of
 * daily missions. OnShow checks that the feature is open. It then requests store data through
 * GetStateStoreInfo and draws progress and missions through RefreshUI from StateMissionInfo.
 * RefreshUI also runs whenever the RefreshStateMission event fires. A timer handler counts down to
 * RefreshTime, which RefreshStateMissionProcess sets. The banner button asks for confirmation,
 * takes the store's resources, then requests store data again and shows what was gained.
 */
using System;
using System.Collections.Generic;
using UnityEngine.UI;

public class _D_StateMission : Dialog
{
    #region Inspector

    private Button _btnGetRes; //仓库领取资源

    public Slider _crySlider;
    public Slider _metalSlider;
    private Text _cryCount;
    private Text _metalCount;

    private Image _fillImg1;
    private Image _fillImg2;

    private ListView _ListView;

    private Slider _sliderMissionExp;
    private List<_StateMissionProcessReward> _processRewardIcons;
    private JDText _textDailyProcess;
    private JDText _textDailyCountDown;
    private JDText _textLeftMissionCount;

    #endregion


    private P_StateStore _storageInfo;
    private cfg_lv_state _lv_state;
    private List<P_StateMission> _missions;
    /// <summary>
    /// Value from StateMissionInfo.GetRefreshTime; the countdown text shows how far it is from the
    /// current server timestamp.
    /// </summary>
    private long RefreshTime;


    public override DialogDestroyPattern DestroyPattern => DialogDestroyPattern.Delay;

    public override bool IsFullScreen()
    {
        return true;
    }

    protected override void OnCreate()
    {
        _missions = new List<P_StateMission>(3);

        _btnGetRes.onClick.AddListener(() =>
        {
            var dlg = Alert.YesNo(Lang.Get("是否领取国家仓库中的资源？"));
            dlg.SetYesCallback(() =>
            {
                //领取国家仓库的资源
                Singleton<StateMissionInfo>.Instance.TakeResourceFromStateStore(data =>
                {
                    // The store is requested again after taking, so the banner shows the new
                    // amounts. The reward popup gets two "type|amount" pairs joined by a comma,
                    // metal first.
                    GetStateStoreInfo(null);
                    string metalAdd = string.Format("{0}|{1}", (int) ResType.Metal, data.add_metal);
                    string cryAdd = string.Format("{0}|{1}", (int) ResType.Crystal, data.add_crystal);
                    MessageManager.ShowRewards(metalAdd + "," + cryAdd);
                });
                // The confirmation closes as soon as the take request is sent, without waiting for
                // the reply.
                dlg.Close();
            });
        });

        EventCenter.Instance.RefreshStateMission.AddListener(RefreshUI);

        // Added once at creation and removed only in OnDestroy, so the handler runs on every
        // TimePassSecond event for the dialog's whole lifetime.
        TimeManager.Instance.TimePassSecond += OnTimePassSecondHandler;
    }

    public override void OnDestroy()
    {
        base.OnDestroy();
        TimeManager.Instance.TimePassSecond -= OnTimePassSecondHandler;
    }

    private void OnTimePassSecondHandler(long ts)
    {
        // The text only changes while the refresh time is now or later; once it has passed, the
        // label keeps its last value. For example, RefreshTime 3600 ahead of the server timestamp
        // passes 3600 to TimeFormat.
        if (RefreshTime - TimeManager.ServerTimestamp >= 0L)
        {
            this._textDailyCountDown.text = string.Format(Lang.Get("任务刷新倒计时 {0}"),
                GLobal.TimeFormat((float) (RefreshTime - TimeManager.ServerTimestamp),
                    false, true));
        }
    }

    protected override void InitRef()
    {
        _btnGetRes = Find<Button>(transform, "Tab_01/Banner/Button");

        _crySlider = Find<Slider>(transform, "Tab_01/Banner/SliderCry");
        _metalSlider = Find<Slider>(transform, "Tab_01/Banner/SliderMetal");
        _cryCount = Find<Text>(transform, "Tab_01/Banner/SliderCry/Text");
        _metalCount = Find<Text>(transform, "Tab_01/Banner/SliderMetal/Text");

        _fillImg1 = Find<Image>(transform, "Tab_01/Banner/SliderCry/Fill Area/Fill");
        _fillImg2 = Find<Image>(transform, "Tab_01/Banner/SliderMetal/Fill Area/Fill");

        var listParent = transform.Find("Tab_01/Scroll View");
        _ListView = ListView.Create<_StateMissionItem>(listParent);

        _sliderMissionExp = Find<Slider>(transform, "Tab_01/Process/Slider");
        _processRewardIcons = new List<_StateMissionProcessReward>();
        var iconParent = transform.Find("Tab_01/Process/Icon");
        // One reward behaviour is added per child of the Icon node, in child order;
        // RefreshStateMissionProcess fills them by that same index.
        for (int i = 0; i < iconParent.childCount; i++)
        {
            _processRewardIcons.Add(iconParent.GetChild(i).gameObject.AddBehaviour<_StateMissionProcessReward>());
        }

        _textDailyProcess = Find<JDText>(transform, "Tab_01/Process/TextProcess");
        _textDailyCountDown = Find<JDText>(transform, "Tab_01/Process/TextCountDown");
        _textLeftMissionCount = Find<JDText>(transform, "FinishCount");
    }

    public void OnShow()
    {
        if (IsDestroyed())
        {
            return;
        }

        // When the feature is not open, the dialog alerts and closes itself without loading
        // anything.
        if (!Singleton<StateMissionInfo>.Instance.IsStateMissinOpen())
        {
            Alert.Ok(Lang.Get("任务第三章完成后开启联盟任务"));
            this.Close();
            return;
        }

        _ListView.Clear();

        // Resets the shared NeedCheckNewMission flag on StateMissionInfo each time the dialog is
        // shown.
        Singleton<StateMissionInfo>.Instance.NeedCheckNewMission = false;

        GetStateStoreInfo(null);

        // RefreshUI draws from the data StateMissionInfo already holds; Refresh is asked for
        // afterwards, and the RefreshStateMission listener redraws whenever that event fires.
        RefreshUI();

        Singleton<StateMissionInfo>.Instance.Refresh();
    }

    /*
     * Res资源
     */
    public void ShowResInfo()
    {
        _cryCount.text = GLobal.NumFormat(_storageInfo.store_crystal) + "/" +
                         GLobal.NumFormat(_lv_state.store_crystal);
        _metalCount.text = GLobal.NumFormat(_storageInfo.store_metal) + "/" + GLobal.NumFormat(_lv_state.store_metal);

        // The fill is stored over capacity, so 300 of 1200 gives 0.25.
        _crySlider.value = (float) _storageInfo.store_crystal / _lv_state.store_crystal;
        _metalSlider.value = (float) _storageInfo.store_metal / _lv_state.store_metal;

        // At or above capacity the bar and its text turn red, below it cyan; 1200 of 1200 is red,
        // 1199 of 1200 is cyan.
        if (_storageInfo.store_crystal >= _lv_state.store_crystal)
        {
            SetSliderAndTextColor(_fillImg1, _cryCount, _ColorConfig.SliderColor.Red);
        }
        else
        {
            SetSliderAndTextColor(_fillImg1, _cryCount, _ColorConfig.SliderColor.Cyan);
        }

        if (_storageInfo.store_metal >= _lv_state.store_metal)
        {
            SetSliderAndTextColor(_fillImg2, _metalCount, _ColorConfig.SliderColor.Red);
        }
        else
        {
            SetSliderAndTextColor(_fillImg2, _metalCount, _ColorConfig.SliderColor.Cyan);
        }
    }

    private void SetSliderAndTextColor(Image sliderFill, Text text, _ColorConfig.SliderColor color)
    {
        // Only Cyan and Red change anything; any other value leaves both the text and the fill
        // sprite as they are.
        switch (color)
        {
            case _ColorConfig.SliderColor.Cyan:
                _ColorConfig.SetSliderTextColor(text, color);
                sliderFill.sprite = cuh.Sprite("SliderFillCyan");
                break;
            case _ColorConfig.SliderColor.Red:
                _ColorConfig.SetSliderTextColor(text, color);
                sliderFill.sprite = cuh.Sprite("SliderFillRed");
                break;
        }
    }

    public void RefreshUI()
    {
        if (IsDestroyed())
        {
            return;
        }

        RefreshStateMissionProcess();
        RefreshMissionList();
    }


    private void RefreshStateMissionProcess()
    {
        var stateMissionInfo = Singleton<StateMissionInfo>.Instance;
        // Progress is exp over exp_limit, capped at 1: 150 of 100 gives 1.5, then 1. The label
        // below caps exp the same way, so it reads 100/100.
        _sliderMissionExp.normalizedValue =
            Math.Min((float) stateMissionInfo.DailyInfo.exp / stateMissionInfo.DailyInfo.exp_limit, 1f);

        var rewards = stateMissionInfo.GetProcessRewardList();

        for (int i = 0; i < _processRewardIcons.Count; i++)
        {
            var reward = _processRewardIcons[i];
            // Every icon is refreshed with its index, and gets null where the reward list has no
            // entry at that index.
            if (rewards.Count > i)
            {
                reward.Refresh(rewards[i], i);
            }
            else
            {
                reward.Refresh(null, i);
            }
        }

        RefreshTime = Singleton<StateMissionInfo>.Instance.GetRefreshTime();
        // Calling the tick handler directly shows the new countdown at once instead of waiting for
        // the next timer event.
        OnTimePassSecondHandler(0L);

        _textDailyProcess.text = Lang.Get("今日进度 <Color=#{2}>{0}</Color>/{1}",
            Math.Min(stateMissionInfo.DailyInfo.exp, stateMissionInfo.DailyInfo.exp_limit),
            stateMissionInfo.DailyInfo.exp_limit, "00ff00");
        _textLeftMissionCount.text = string.Empty;
    }

    private void RefreshMissionList()
    {
        _missions = Singleton<StateMissionInfo>.Instance.GetDailyMission();
        int count = _missions.Count;
        // Missions are sorted by ascending tid, so the list order doesn't depend on the order
        // GetDailyMission returned them in; the sort leaves count unchanged.
        _missions.Sort((P_StateMission a, P_StateMission b) => a.tid.CompareTo(b.tid));

        _ListView.Clear();
        for (int i = 0; i < count; i++)
        {
            _ListView.AddItem<_StateMissionItem>().OnShow(_missions[i], i);
        }
    }

    //刷新仓库数据
    public void GetStateStoreInfo(Action callback = null)
    {
        if (IsDestroyed())
        {
            return;
        }

        // The dialog may be destroyed while the request is pending, so the reply checks again
        // before touching widgets. Capacity comes from the league's current level, and callback
        // runs only after the banner is redrawn.
        Singleton<StateStoreInfo>.Instance.Refresh(() =>
        {
            if (IsDestroyed())
            {
                return;
            }

            _storageInfo = Uinfo.Instance.StateStore.GetStoreStatu();
            _lv_state = Cfg.State.GetStateLvData(Singleton<LeagueInfo>.Instance.Info.lv);

            ShowResInfo();
            callback?.Invoke();
        });
    }
}
