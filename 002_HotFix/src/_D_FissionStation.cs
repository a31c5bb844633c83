/*
 * Drives a full-screen station dialog that shows one of two views: a notice view or a view with
 * four tabs. The notice view shows a countdown before the ranking activity starts, or a start
 * button while first_introduced is 0. OnShow reads State and the seconds left to the start from
 * the station info singleton and picks the view from them. After that, the per-second UpdateTime
 * tick moves the dialog to the tabs once the activity is open. Event listeners keep the particle
 * count, the rank button and the quick-install red dot current. OnClose tears down the Manager
 * component and clears Block before delayed actions are handled.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class _D_FissionStation:BuildingDialog
{ 
    #region 上局代码
    private GameObject _objTabBtn;
    private GameObject _objInitUi;
    private Text _txtLeftTime;
    private Button _btnStart;
    private Text _txtFissionParticle;
    public _FissionStationRoom Tab1;
    public _FissionStationTaskTab Tab2;
    private _FissionStationMatrixTab _tab3;
    public _FissionStationQuickInstallTab Tab4;
    private Button _btnTab1;
    private Button _btnTab2;
    private Button _btnTab3;
    private Button _btnTab4;
    private GameObject _objQuickInstallTip;
    private Button _btnParticleRank;
    private GameObject _rankRedPoint;
    public Vector3 TxtFissionParticlePos;

    public int State; 
    private long _leftTime;
    private bool _startAct;

    /// <summary>
    /// Set in InitRef, so it holds the most recently initialised dialog.
    /// </summary>
    public static _D_FissionStation Instance;
    protected override void InitRef()
    {
        Instance = this;
        _objTabBtn = transform.Find("Btn_Tab").gameObject;
        _objInitUi = transform.Find("Main_00").gameObject;
        _btnStart = transform.Find<Button>("Main_00/Btn");
        _txtLeftTime = transform.Find<JDText>("Main_00/TextTime");
        _txtFissionParticle = transform.Find<JDText>("LvTitle/Button/TextTx");
        Tab1 = transform.Find("Main_01").gameObject.AddBehaviour<_FissionStationRoom>();
        Tab2 = transform.Find("Main_02").gameObject.AddBehaviour<_FissionStationTaskTab>();
        _tab3 = transform.Find("Main_03").gameObject.AddBehaviour<_FissionStationMatrixTab>();
        Tab4 = transform.Find("Main_05").gameObject.AddBehaviour<_FissionStationQuickInstallTab>();//新增加的功能最好使用新的tab序号

        _btnTab1 = transform.Find<Button>("Btn_Tab/Btn_Tab1");
        _btnTab2 = transform.Find<Button>("Btn_Tab/Btn_Tab2");
        _btnTab3 = transform.Find<Button>("Btn_Tab/Btn_Tab3");
        _btnTab4 = transform.Find<Button>("Btn_Tab/Btn_Tab4");
        _objQuickInstallTip = transform.Find<GameObject>("Btn_Tab/Btn_Tab4/Img_redmind");
        _rankRedPoint = transform.Find("CloseBtn/ButtonParticleRank/ImageTip").gameObject;
        _btnParticleRank = transform.Find<Button>("CloseBtn/ButtonParticleRank");
        // The world position is read one frame later rather than during InitRef, after the first
        // frame has been processed with the text in place.
        _Scheduler.Instance.PerformInNextFrame((() =>
        {
            TxtFissionParticlePos = _txtFissionParticle.transform.position;
        }));
    }

    public override bool IsFullScreen ()
    {
        // 是否是全屏页面
        return true;
    }

    protected override void OnCreate ()
    {
        base.OnCreate();
        RegisterTab(Tab1, _btnTab1);
        RegisterTab(Tab2, _btnTab2);
        RegisterTab(_tab3, _btnTab3);
        RegisterTab(Tab4, _btnTab4);
        helpType = HelpType.FissionStation;
        // OnShow runs again in the callback, so State and _leftTime are read again after the
        // activity opens and the view is chosen afresh.
        _btnStart.onClick.AddListener((() => 
        {
            Singleton<FissionSpaceStationInfo>.Instance.OpenFissionStationAct((() =>
            {
                OnShow();
            }));
        }));
        _btnParticleRank.onClick.AddListener(()=>
        {
            DialogManager.Show<_D_Top_ParticleRank>().OnShow();
        });
        AddEvent(EventCenter.Instance.FissionSpaceStationUpdate, (() =>
        {
            CheckTabBtn();
            ShowFissionParticle();
        }));
        AddEvent(EventCenter.Instance.FissionParticleRankUpdate, CheckRankBtnShow);
        AddBufferedEvent(EventCenter.Instance.UpdatePlayerItem, CheckRankBtnShow);
        // The alert and close only happen while the dialog is showing; the Close runs when the
        // alert is confirmed.
        AddEvent(EventCenter.Instance.FissionParticleRankFinished, (() =>
        {
            if (!IsShowing) return;
            Alert.Ok(Lang.Get("活动已结束")).SetCallback(Close);
        }));
        AddEvent(EventCenter.Instance.FissionShopUpdate, CheckQuickInstallTip);
        AddEvent(EventCenter.Instance.FissionDeviceCoinUpdate, CheckQuickInstallTip);
        
        // Subscribed once at creation and removed only when the dialog is destroyed (as are the
        // listeners above), so the tick also runs while the dialog is hidden.
        AddTimePassSecondEvent(UpdateTime);
    }
    /// <summary>
    /// Manager is null until assigned and is nulled again in OnClose, so the per-frame forwarding
    /// only runs between those points.
    /// </summary>
    public override void Update()
    {
        if (Manager == null)
            return;
        Manager.Update(Time.deltaTime);
    }

    /// <summary>
    /// The ts argument is not used; the remaining time is always recomputed from startts and the
    /// server timestamp. For example, 3725 seconds left gives 3725/3600=1, 3725%3600/60=2 and
    /// 3725%60=5, shown as 01:02:05. Once the activity is open, a State of 0 keeps the start
    /// button. Any other State switches to tab 0 exactly once, because SwitchToTab sets _startAct
    /// and later ticks then do nothing.
    /// </summary>
    private void UpdateTime(long ts)
    {
        if (Singleton<FissionSpaceStationInfo>.Instance.IsRankActBeforeOpen())
        {
            _leftTime = Singleton<FissionSpaceStationInfo>.Instance.RankInfo._data.startts - TimeManager.ServerTimestamp;
            _txtLeftTime.text = Lang.Get("{0}后开启",string.Format("{0:D2}:{1:D2}:{2:D2}", _leftTime / 3600, _leftTime % 3600 / 60, _leftTime % 60));
        }
        else
        {
            if (State == 0)
            {
                _btnStart.gameObject.SetActive(true);
                _txtLeftTime.text = "";
            }
            else
            {
                if (!_startAct)
                {
                    SwitchToTab();
                 }
            }
        }
    }

    public override int GetBuildingType()
    {
        return BuildingTypes.FissionSpaceStation;
    }

    public override int GetBuildingPos()
    {
        return BuildingTypes.FissionSpaceStation;
    }
    /// <summary>
    /// A finished season alerts and closes before any state is read. A _leftTime of exactly 0 still
    /// counts as not started, so the notice view shows and the next tick moves on. For example, a
    /// start 100 seconds ahead gives a countdown; a past start with a non-zero first_introduced
    /// opens the tab given by the caller.
    /// </summary>
    public void OnShow(int tab = 0)
    {
        if (Singleton<FissionSpaceStationInfo>.Instance.IsRankActFinished())
        {
            Alert.Ok(Lang.Get("未开启赛季"));
            Close();
            return;
        }
        State = Singleton<FissionSpaceStationInfo>.Instance.FissionStationInfo.first_introduced;
        _leftTime = Singleton<FissionSpaceStationInfo>.Instance.RankInfo._data.startts - TimeManager.ServerTimestamp;
        CheckTabBtn();
        ShowFissionParticle();
        if (_leftTime >= 0 || State == 0)
        {
            SwitchToNotice();
        }
        else
        {
            SwitchToTab(tab);
        }
    }

    /// <summary>
    /// Both checks return early while the dialog is not showing.
    /// </summary>
    private void CheckTabBtn()
    {
        CheckQuickInstallTip();
        CheckRankBtnShow();
    }

    public void ShowFissionParticle()
    {
        _txtFissionParticle.text = GLobal.NumFormat(Singleton<BagInfo>.Instance.GetItemCount(70011));
    }

    /// <summary>
    /// Only the tab buttons and Tab1 are hidden here. The immediate UpdateTime call fills the
    /// countdown text without waiting for the first tick; its argument value does not matter.
    /// </summary>
    private void SwitchToNotice()
    {
        _startAct = false;
        _objTabBtn.SetActive(false);
        _objInitUi.SetActive(true);
        Tab1.gameObject.SetActive(false);
        if (_leftTime >= 0)
        {
            UpdateTime(_leftTime);
            _btnStart.gameObject.SetActive(false);
        }
        else
        {
            _btnStart.gameObject.SetActive(true);
            _txtLeftTime.text = "";
        }
    }

    /// <summary>
    /// _startAct is set first so that UpdateTime stops calling this again on every tick.
    /// </summary>
    private void SwitchToTab(int tab = 0)
    {
        _startAct = true;
        _objTabBtn.SetActive(true);
        _objInitUi.SetActive(false);
        SwitchTab(tab);
    }

    public ObjectGroup GetObjectGroup()
    {
        return cuh;
    }
    /// <summary>
    /// The button is hidden when there is no rank info or the activity is out of its duration.
    /// Because &amp;&amp; binds tighter than ||, the second check reads (not introduced and the
    /// item count is above 0) or introduced.
    /// </summary>
    private void CheckRankBtnShow()
    {
        if (!IsShowing) return;
        var rankinfo = Singleton<FissionSpaceStationInfo>.Instance.RankInfo;
        //活动尚未开启或者已经过期，返回
        if (rankinfo==null||!rankinfo.IsDuration())
        {
            _btnParticleRank.gameObject.SetActive(false);
            return;
        }
        //已开启活动或已经开启过活动并持有原料
        if (Singleton<FissionSpaceStationInfo>.Instance.FissionStationInfo.first_introduced==0
            &&Singleton<BagInfo>.Instance.GetItemCount(70011)>0
            ||Singleton<FissionSpaceStationInfo>.Instance.FissionStationInfo.first_introduced!=0)
        {
            _btnParticleRank.gameObject.SetActive(true);
            _rankRedPoint.SetActive(rankinfo.IsAvaliable());
            // Registers the button with the guide system under a fixed tag id.
            ExposedUI.Expose<S_GuideButtonByTagId>(new S_GuideButtonByTagId(_btnParticleRank,1063));
        }
    }

    private void CheckQuickInstallTip()
    {
        if (!IsShowing) return;
        // The red dot shows when at least one id is in CanQuickInstallIds.
        _objQuickInstallTip.SetActive(Singleton<FissionSpaceStationInfo>.Instance.CanQuickInstallIds.Count>0);
    }

    /// <summary>
    /// Block is cleared before HandleDelayAct, so the delayed actions run with the station no
    /// longer blocked.
    /// </summary>
    protected override void OnClose()
    {
        if (Manager != null)
        {
            Manager.InternalDestroy();
            Manager = null;
            Singleton<FissionSpaceStationInfo>.Instance.Block = false;
            Singleton<FissionSpaceStationInfo>.Instance.HandleDelayAct();
        }
    }

    public Sprite GetUiSprite(string spName)
    {
        return cuh.Sprite(spName);
    }
    
        
    #endregion
    
    #region 数据与管理类
    
    /// <summary>
    /// Ticked from Update and destroyed and released in OnClose.
    /// </summary>
    public TileStateComponent Manager;
    #endregion
}
