/*
 * Shows a task bar with the top-priority main mission for the current scene, a red point when a
 * rewards claim is pending, and a guide finger after an idle delay. Awake resolves UI references
 * first, then subscribes to scene, mission, battle, icon-unlock, milestone and time events, each
 * of which ends in RefreshMissionList, CheckRedPoint, CheckCreateGuide or OnTimePass. RefreshList
 * picks the shown mission into _firstMission, which the click handler, guide check and finger
 * countdown all read. _lastTs and _lastFingerMid together drive the finger timer: a zero _lastTs
 * stops it, and a mission id in _lastFingerMid keeps that mission from getting the finger again.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;


public class TaskBar : JDBehaviour
{
    private GameObject _main;
    private Button _mainBtn;
    private Button _btnOpenTaskDia;
    private GameObject _redPoint;
    private Transform _barHead;
    private RectTransform _barMid;
    /// <summary>
    /// Icon id checked with Cfg.IconOpen to decide whether the mission-dialog buttons work and
    /// whether the bar head is shown.
    /// </summary>
    private readonly int _taskBtnId = 19;
    private int _showCount = 1;
    /// <summary>
    /// Reused buffer, cleared on every RefreshList call and refilled with the missions that pass
    /// its filters.
    /// </summary>
    private readonly List<P_Mission> showMissionList = new List<P_Mission>();

    public override void Awake()
    {
        Instance = this;
        // Must run before InitEvent, whose first RefreshMissionList call already uses _mainBtn,
        // _img0 and both red points.
        InitRef();
        _objOnOff = BelowDialogVisibility.Create(gameObject, new string[]
        {
            "City", "World", "Asteroid", "Moon", "DeadStar"
        });
        EventCenter.Instance.SceneSwitch.AddListener((from, to) =>
        {
            UpdateUI();
        });
        
        TimeManager.Instance.TimePass += OnTimePass;

        InitEvent();
        CheckBtnOpen();
        // The object starts hidden once all listeners are in place; events keep updating it while
        // inactive.
        gameObject.SetActive(false);

        _mainBtn.onClick.AddListener(() =>
        {
            if (_firstMission == null)
                return;
            // A finished mission opens the accomplished dialog and redraws; an unfinished one
            // navigates to its target instead.
            if (_firstMission.IsFinished())
            {
                DialogManager.Show<_D_MissionAccomplished>().OnShow(_firstMission);
                UpdateUI();
            }
            else
            {
                if (Cfg.Mission.GetData(_firstMission.tid).if_main_mission == 0)
                    return;
                // Clearing _lastTs and recording the id stops the finger countdown for this
                // mission, since the player has already clicked it.
                _lastTs = 0;
                _lastFingerMid = _firstMission.tid;
                MissionUtils.OnClickMission(_firstMission.tid);
            }
            HideClickEffect();
        });

        _btnOpenTaskDia.onClick.AddListener(OnClickTaskBtn);
        _taskBtn2.onClick.AddListener(OnClickTaskBtn);
    }

    private void OnClickTaskBtn()
    {
        if (!Cfg.IconOpen.IsUnlock(_taskBtnId))
            return;
        DialogManager.Show<_D_Mission>().OnShow(_index);
    }

    private void CheckBtnOpen()
    {
        if (!Cfg.IconOpen.IsUnlock(_taskBtnId))
        {
            SetTaskBtnActive(false);
            return;
        }
        SetTaskBtnActive(true);
    }
    
    private void SetTaskBtnActive(bool active)
    {
        _barHead.gameObject.SetActive(active);
        // The middle section moves to x 40 while the head is shown and to -49 while it is hidden.
        float x = active ? 40 : -49;
        _barMid.anchoredPosition = new Vector2(x, 0);
    }

    private void InitRef()
    {
        _main = transform.Find("Root/Mask/Main").gameObject;
        _mainBtn = transform.Find<Button>("Root/Mask/Main/Image", true);
        _btnOpenTaskDia = transform.FindButton("Root/Mask/Main/Image/Head/Btn_OpenMissionDia", true);
        _redPoint = _btnOpenTaskDia.transform.Find("Point").gameObject;
        _redPoint.SetActive(false);
        _taskDesc = transform.Find<Text>("Root/Mask/Main/Image/Mid/Text_desc", true);
        _barHead = transform.Find("Root/Mask/Main/Image/Head");
        _barMid = transform.Find("Root/Mask/Main/Image/Mid").GetComponent<RectTransform>();
        
        _img0 = _main.transform.Find("Image0").gameObject;
        _taskBtn2 = _img0.transform.FindButton("Head/Btn_OpenMissionDia", true);
        _redPoint2 = _taskBtn2.transform.Find("Point").gameObject;
    }

    private void InitEvent()
    {
        RefreshMissionList(Singleton<MissionInfo>.Instance.MissionList);
        EventCenter.Instance.MissionRefresh.AddListener(RefreshMissionList);
        
        EventCenter.Instance.EnteringBattle.AddStatusListener((oldSta, curSta) =>
        {
            if (curSta == false)
            {
                // Runs when the battle status turns false, so a guide held back during battle is
                // shown once the battle ends.
                CheckCreateGuide();       
            }
        });

        EventCenter.Instance.OnIconUnlock.AddListener((id) =>
        {
            if (id == _taskBtnId)
                SetTaskBtnActive(true);
        });
        
        EventCenter.Instance.MilepostUpdate.AddListener((needMove) =>
        {
            CheckRedPoint();
        });

        UpdateUI();
    }

    /// <summary>
    /// Tab passed to the mission dialog; CheckRedPoint sets it to 3, 2 or -1.
    /// </summary>
    private int _index;

    private void RefreshMissionList(P_MissionList pMissionList)
    {
        int count = RefreshList(pMissionList);
        if (count == 0)
        {
            _mainBtn.gameObject.SetActive(false);
            // With no mission to show, the alternate image appears only once chapter 0 is
            // finished.
            _img0.SetActive(Singleton<MissionInfo>.Instance.IsChapterFinish(0));
        }
        else 
        {
            _mainBtn.gameObject.SetActive(true);
            _img0.SetActive(false);
        }
        CheckRedPoint();
    }

    private void RefreshMissionsData()
    {
    }

    public void UpdateUI()
    {
        RefreshMissionList(Singleton<MissionInfo>.Instance.MissionList);
    }

    private void CheckRedPoint()
    {
        _index = -1;
        bool mileCheck = CheckMileStone();
        bool missionCheck = CheckMission();
        _redPoint.SetActive(mileCheck || missionCheck);
        _redPoint2.SetActive(mileCheck || missionCheck);
        // Milestone only gives 3; a finished mission gives 2 whether or not a milestone is
        // pending; neither leaves -1.
        if (mileCheck && !missionCheck) _index = 3;
        else if (!mileCheck && missionCheck) _index = 2;
        else if (mileCheck) _index = 2;
    }

    private bool CheckMileStone()
    {
        List<P_RookieInfo> rookieInfos = Singleton<MilepostInfo>.Instance.GetAllNodeInfos();
        // A null node list counts as nothing to claim.
        if (rookieInfos == null)
        {
            return false;
        }
        int rookieInfoLen = rookieInfos.Count;

        for (int i = 0; i < rookieInfoLen; i++)
        {
            P_RookieInfo rookieinfo = rookieInfos[i];
            // A node is claimable when it is completed and its get_reward is still 0; the first
            // such node ends the scan.
            if (Singleton<MilepostInfo>.Instance.IsNodeCompleted(rookieinfo.m_index)
                && rookieinfo.get_reward == 0)
            {
                return true;
            }
        }
        return false;
    }

    private bool CheckMission()
    {
        List<P_Mission> missionList = Singleton<MissionInfo>.Instance.MissionList.mission;
        int len = missionList.Count;
        for (int i = 0; i < len; i++)
        {
            P_Mission mission = missionList[i];
            if (mission.IsFinished())
            {
                int tid = mission.tid;
                // Only finished missions with if_main_mission 0 that are not world missions raise
                // the red point, the opposite set from what RefreshList shows.
                if (Cfg.Mission.GetData(tid).if_main_mission == 0 && !Cfg.Mission.IsWorldMission(tid))
                    return true;
            }
        }
        return false;
    }

    private EffectGuideFinger clickEffect;
    public void ShowClickEffect()
    {
        // The finger effect is created on the first call and only re-shown afterwards, so there is
        // one instance per bar.
        if (clickEffect != null)
            clickEffect.ShowEffect();
        else
            clickEffect = new EffectGuideFinger(_mainBtn.transform, 1011);
    }

    public void HideClickEffect()
    {
        if (clickEffect != null)
            clickEffect.HideEffect();
    }

    public void SetEffect(bool show)
    {
        if (_finishEffect == null)
        {
            // Created lazily on first use, parented to the main bar 15 units above its centre,
            // then only toggled.
            _finishEffect = Instantiate(JDResources.Load<GameObject>("PFB_re_mission_fin"), _main.transform, false);
            _finishEffect.transform.localPosition = new Vector3(0, 15, 0);
        }
        _finishEffect.SetActive(show);
    }

    [Tooltip("完成任务效果")]
    private GameObject _finishEffect = null;

    public static TaskBar Instance;

    public int RefreshList(P_MissionList pMissionList)
    {
        // Missions are kept only if main, placed for the current scene and passing the type rule;
        // for example, a non-main mission, a type 2 mission of chapter 4 while chapter 5 is
        // unlocked, and a type 0 mission leave a count of 1.
        List<P_Mission> list = pMissionList.mission;
        string currScene = _GameSceneManager.Instance.CurrentScene.Name;
        showMissionList.Clear();
        for (int i = 0; i < list.Count; ++i)
        {
            P_Mission m = list[i];
            cfg_mission missionCfg = Cfg.Mission.GetData(m.tid);
            if (missionCfg.if_main_mission == 0)
                continue;
            if (!DataMission.FilterMissionPlace(missionCfg.show_in_world, currScene))
                continue;
            int type = missionCfg.type;
            // Types 0 and 3 always pass, types 1 and 2 only for the currently unlocked chapter of
            // that type, and any other type is dropped.
            switch (type)
            {
                case 0:
                    showMissionList.Add(m);
                    break;
                case 1:  //全星球任务中引导任务，只显示当前已解锁的军团任务
                    if (missionCfg.chapter == Singleton<MissionInfo>.Instance.GetUnlockChapterId(type))
                        showMissionList.Add(m);
                    break;
                case 2:
                    if (missionCfg.chapter == Singleton<MissionInfo>.Instance.GetUnlockChapterId(type))
                        showMissionList.Add(m);
                    break;
                case 3://世界任务
                    showMissionList.Add(m);
                    break;
            }
        }
        // After sorting, index 0 becomes the main item, and the returned count lets
        // RefreshMissionList toggle the button.
        showMissionList.Sort(MissionInfo.ComparePriority);
        _showCount = showMissionList.Count;
        if (_showCount > 0)
            RefreshMainItem(showMissionList[0]);
        else
            RefreshMainItem(null);
        return _showCount;
    }

    [Tooltip("任务列表")]
    private Text _taskDesc;

    private GameObject _img0;


    private void RefreshMainItem(P_Mission mission)
    {
        _firstMission = mission;
        if (mission == null)
        {
            // With nothing shown, both the finger and the finish effect are hidden so none is left
            // over from the last mission.
            HideClickEffect();
            SetEffect(false);
            return;
        }
        bool isFinish = mission.IsFinished();
        SetEffect(mission.IsFinished());
        if (isFinish)
            HideClickEffect();
        cfg_mission missionData = Cfg.Mission.GetData(mission.tid);
        // For a name "X" with do_number 2 and need_count 5 this yields "X (2/5)" with 2 in green,
        // then the description on a new blue line.
        var desc = string.Format("{0}", missionData.name);
        int needCount = missionData.need_count;
        if (needCount > 0)
        {
            desc += $" (<Color=#00FF66FF>{mission.do_number}</Color>/{needCount})";
        }
        string textLocal = missionData.mission_desc;
        if (!string.IsNullOrEmpty(textLocal))
        {
            desc += "\n" + string.Format("<Color=#00CCFFFF>{0}</Color>", textLocal);
        }
        string TaskInfo = Lang.Get("{0}", desc);
        _taskDesc.text = TaskInfo;
        // The finger countdown starts at server time only if the mission has a finger delay and
        // has not had the finger already; otherwise zero keeps OnTimePass idle.
        if (missionData.finger_sec != 0 && mission.tid != _lastFingerMid)
            _lastTs = TimeManager.ServerTimestamp;
        else
            _lastTs = 0;
        
        CheckCreateGuide();
    }

    private P_Mission _firstMission;

    #region 任务引导

    private BelowDialogVisibility _objOnOff;

    private void CheckCreateGuide()
    {
        if (_firstMission == null)
            return;
        // needCheckState is cleared before the call, so the creation guide runs once per mission
        // object and only outside battle.
        if (_firstMission.needCheckState == true 
            && _firstMission.IsFinished() == false
            && EventCenter.Instance.EnteringBattle.CurStatus == false)
        {
            _firstMission.needCheckState = false;
            MissionUtils.OnMissionCreateShow(_firstMission.tid);
        }
    }
    #endregion

    #region 点击引导箭头

    private long _lastTs;
    private int _lastFingerMid;

    /// <summary>
    /// Called on each time tick; shows the finger once the shown mission has sat unfinished with no
    /// dialog open for longer than its finger_sec.
    /// </summary>
    private void OnTimePass(long ts)
    {
        if (_firstMission == null)
            return;
        if (_lastTs == 0 || _firstMission.tid == _lastFingerMid)
            return;

        if (_firstMission.IsFinished())
            return;

        int fingerSec = Cfg.Mission.GetData(_firstMission.tid).finger_sec;
        if (fingerSec == 0)
            return;

        // 打开中的弹窗不为0，则不开始倒计时，并重置
        if (DialogManager.GetShownDialogList().Count > 0)
        {
            // Any open dialog restarts the countdown from the current tick rather than pausing it.
            _lastTs = ts;
            return;
        }
        
        // With _lastTs 1000 and finger_sec 10, a tick of 1011 passes (11 > 10) while 1010 does
        // not; afterwards the mission id blocks a repeat.
        if ((ts - _lastTs) > fingerSec)
        {
            _lastTs = 0;
            _lastFingerMid = _firstMission.tid;

            ShowClickEffect();
        }
    }
    #endregion


    private Button _taskBtn2;
    private GameObject _redPoint2;
}
