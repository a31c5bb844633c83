/*
 * Shows the rebel stage map as a vertically scrolling list of rows, each holding stage items
 * placed at the position Cfg.Rebel gives each stage id (mid). OnShow fetches the player's
 * progress, and RefreshChapter picks a window of stage states around a focus stage or the latest
 * stages. AddChapterStage turns those states into rows through the LoopListView, which calls back
 * into AppendRebelStage and InsertRebelStage to load more as the player scrolls, and into
 * MoveBackground to drag two background layers along. CurrentStages, the
 * AddedFirstRow/AddedLastRow row bounds and the new_added_mid/old_added_mid mid bounds record what
 * is loaded, and every path that adds or drops rows must keep them in step. Battle events refresh
 * single stages, redraw the connecting lines, animate to the next stage and update the sweep
 * panel. Clear resets all of this when the dialog closes or must reload around a distant stage.
 */
using UnityEngine;
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System.Linq;
using System;
using UnityEngine.Events;

/// <summary>
/// Full-screen dialog; OnCreate also publishes it through the static Instance field.
/// </summary>
public class _D_Stages : Dialog
{
    private Canvas _bgCanvas;
    private RectTransform _scrollRect;
    private Canvas _rebelCanvas;
    private RectTransform _rectCanvas;
    private GameObject _blockLayer;
    private int _dialogHeight;
    /// <summary>
    /// Row heights passed as the offset to AddNewRebelLine: ordinary rows use 184, and rows for
    /// which Cfg.Rebel.IsConstellationStartRow is true use 430.
    /// </summary>
    private readonly int RebelRowHeight = 184;
    private readonly int RebelSpecialRowHeight = 430;

    private _Stage_UniverseBg _universe;
    private _Stage_ConstellationBg _constellation;

    public LoopListView RebelList { get; private set; }

    #region view

    private Button _btnShipSection;
    private Text _textSectionCount;
    private Transform _transUnlockBuilding;
    private Image _iconUnlockReward;

    private readonly Vector3 _unlockBuildingScale = new Vector3(1.88f, 1.88f, 1f);
    private readonly Vector3 _unlockRewardFinalPos = new Vector3(0f, 102f, 0f);
    /// <summary>
    /// Base duration of the unlock flight; DoGetBuildingTween scales it by the distance flown
    /// relative to the viewport height.
    /// </summary>
    private readonly float _unlockMoveTime = 2f;
    /// <summary>
    /// Delay applied to both the scale tween and the move tween before they start.
    /// </summary>
    private readonly float _unlockBuildingDelayTime1 = 0.5f;
    private GameObject _tipGo;
    private Button _btnStarTravel;
    #endregion

    #region stage
    private Vector3 _showPos = Vector3.zero;
    /// <summary>
    /// Far off to the right; the scroll view is parked here while rows are built and moved to
    /// _showPos once WaitJumpToScreenPos has positioned the list.
    /// </summary>
    private Vector3 _hidePos = new Vector3(2000, 0, 0);

    private int cur_mid; //叛军进度ID
    private int next_mid; //叛军现在可以打的ID
    /// <summary>
    /// Reused buffer of configs for RefreshStage, cleared on every call.
    /// </summary>
    private List<cfg_rebel_dungeon> stage_infos;
    /// <summary>
    /// Loaded rows keyed by row number (StagePos.y); GetRebelItem looks up the row here first, then
    /// the slot within it.
    /// </summary>
    private Dictionary<int, _StageItem_Row> CurrentStages;

    /// <summary>
    /// Lowest mid currently loaded. 100000 marks nothing loaded, so the first added stage is always
    /// smaller; AppendRebelStage treats a value above Cfg.Rebel.MaxMid as empty.
    /// </summary>
    private int old_added_mid = 100000;
    private List<int> _listRewardRebel;
    public GameObject _objMoveEffect;
    #region rowInfo

    /// <summary>
    /// Lowest row number loaded, which is the bottom of the list; 0 means no rows exist yet.
    /// </summary>
    private int AddedLastRow = 0;
    /// <summary>
    /// Highest row number loaded, the top of the list; rows above it are added with
    /// AddNewRebelLine(false, ...).
    /// </summary>
    private int AddedFirstRow = 0;

    /// <summary>
    /// 当前最大关卡ID
    /// </summary>
    private int new_added_mid = 0;
    #endregion

    #endregion

    public override DialogDestroyPattern DestroyPattern
    {
        get { return DialogDestroyPattern.DelayGroup; }
    }

    public override bool IsFullScreen()
    {
        return true;
    }

    protected override void OnCreate()
    {
        helpType = HelpType.Rebel;
        CurrentStages = new Dictionary<int, _StageItem_Row>();
        Instance = this;
        // Dialog height in pixels, captured once and passed to both background layers' Init for
        // alignment.
        _dialogHeight = (int)transform.GetComponent<RectTransform>().rect.height;

        _btnStarTravel = transform.Find<Button>("BtnStarTravel", true);
        _tipGo = transform.Find<GameObject>("BtnStarTravel/RedPoint", true);

        InitEventListener();

        //商船碎片
        _btnShipSection.onClick.AddListener(() =>
        {
            AudioManager.Instace.PlaySound(AudioType.Effect, 66);
            // Opens the detail of next_mid with its state at index next_mid - 1, so next_mid must
            // already be at least 1 from GetUserRebelInfo.
            DialogManager.Show<_D_StageDetail>().OnShow(Cfg.Rebel.GetRebelDugeonData(next_mid), Singleton<StageInfo>.Instance.RebelStatesInfo[next_mid - 1]);
        });

        // Creates the FlightRebelRedPoint flag with value true only when it is missing; an
        // existing value is left as it is.
        if (!Singleton<PlayerFlagsInfo>.Instance.IsExist("FlightRebelRedPoint"))
        {
            Singleton<PlayerFlagsInfo>.Instance.AddKey("FlightRebelRedPoint", "true");
        }

        _sweepBtn.onClick.AddListener(() =>
        {
            // GetSweepMid maps the progress id to a sweepable stage; 0 or less means nothing can
            // be swept yet, and the click does nothing.
            int mid = Cfg.RebelSchedule.GetSweepMid(cur_mid);
            if (mid <= 0)
            {
                return;
            }
            DialogManager.Show<_D_Top_Rebel>().OnShow(mid); 
        });

        _btnLootShop.onClick.AddListener(() =>
        {
            DialogManager.Show<_D_Top_LootShop>().OnShow();
        });

        RebelList = new LoopListView(this);
        RebelList.MinBorderDistance = 1440;
        RebelList.AddAfter += AppendRebelStage;
        RebelList.AddPrevious += InsertRebelStage;
        RebelList.LateMove += MoveBackground;
        RebelList.ListViewStart<_StageItem_Row>(_scrollRect);
        new _BuffIconBar(cuh.Get<ObjectGroup>("Buff")).Start();
    }

    private void InitEventListener()
    {
        // RebelBattleEnd has two handlers: BattleEnd refreshes the item and its line directly,
        // while the lambda below reloads progress and re-adds the battled stage through
        // RefreshBattleRebel.
        this.AddEvent<P_Battle>(EventCenter.Instance.RebelBattleEnd, BattleEnd);
        this.AddEvent<P_Battle, bool>(EventCenter.Instance.RebelBattleGetRewards, BattleReturn);

        AddEvent(EventCenter.Instance.RefreshShipSection, RefreshShipSection);

        // Refreshes a stage only while this dialog is shown and the stage is loaded; a mid of 0 or
        // below is ignored.
        this.AddEvent<int>(EventCenter.Instance.GetStageReward, (int mid) =>
        {
            if (!DialogManager.IsDialogShown<_D_Stages>())
                return;
            if (mid > 0)
            {
                var item = GetRebelItem(mid);
                if (item == null)
                    return;
                item.RefreshUI();
            }
        });

        AddEvent<P_Battle>(EventCenter.Instance.RebelBattleEnd, (P_Battle battleLog) =>
        {
            if (battleLog == null || battleLog.win != 1)
                return;
            RefreshBattleRebel(battleLog.mid);
        });

        AddEvent(EventCenter.Instance.StarTravelUpdate, ResetTip);
        AddEvent(EventCenter.Instance.StarTravelMoveToNext, ResetTip);
        AddEvent(EventCenter.Instance.PlayerLvUp, CheckStarTravelOpen);
        AddEvent(EventCenter.Instance.UpdatePlayerTili, RefreshSweepRedPoint);
        EventCenter.Instance.WorldBuffUpdate.AddListener(() =>
        {
            if (!IsShowing)
            {
                return;
            }
            // The world buff tip shows whenever GetBuffOnShow returns more than zero.
            _tipText.SetActive(Uinfo.Instance.WorldBuff.GetBuffOnShow() > 0);
        });

        _btnStarTravel.onClick.AddListener(() =>
        {
            // Opening star travel replaces this dialog, which closes itself after showing the new
            // one.
            DialogManager.Show<_D_StarTravel>().OnShow();
            Close();
        });
    }

    void CheckStarTravelOpen()
    {
        int lvNum = Singleton<PlayerInfo>.Instance.Info.ulevel;
        // The star travel button is shown from player level 50 upward.
        _btnStarTravel.gameObject.SetActive((lvNum >= 50));
    }

    private void Clear()
    {
        // Undoes what OnShow and scrolling built, returning the bounds to their nothing-loaded
        // values so the next AddChapterStage starts a fresh first row.
        RebelList.Clear();
        RebelList.KillMoveTweener();
        // Must run while CurrentStages is still filled, because KillArrowTweener finds the
        // next_mid item through it.
        KillArrowTweener();
        focus_mid = -1;
        StageOpening = false;
        AddedFirstRow = 0;
        AddedLastRow = 0;
        old_added_mid = 100000;
        new_added_mid = 0;
        foreach (var item in CurrentStages.Values)
        {
            item.Clear(false);
        }
        CurrentStages.Clear();

        // The unlock-building tweens are killed so their OnComplete cannot open the unlock dialog
        // after a reset.
        if (_tweenMove != null)
        {
            _tweenMove.Kill();
            _tweenMove = null;
        }
        if (_tweenScale != null)
        {
            _tweenScale.Kill();
            _tweenScale = null;
        }
        // Also releases the touch block and the Esc lock in case the unlock animation was cut
        // short.
        SetOperationBlock(false);
        // Parks the list off-screen until the next WaitJumpToScreenPos shows it again.
        RebelList.ListView.ScrollRect.transform.localPosition = _hidePos;
        RebelList.CloseMoveSwitch();
    }

    /// <summary>
    /// Stage to centre on at the next refresh; 0 or below means next_mid. GetTargetRebelItem
    /// consumes it by setting it to 0.
    /// </summary>
    int focus_mid = -1;
    /// <summary>
    /// Screen position handed to RebelList.JumpToScreenPos for focus_mid; OnShow defaults it to
    /// 0.5.
    /// </summary>
    float _focusScreenPos;
    /// <summary>
    /// True from the first OnShow until Clear; lets a repeated OnShow keep the rows already loaded.
    /// </summary>
    private bool StageOpening = false;

    public void OnShow(int mid = -1, float toScreenPos = 0.5f, Action callbackAfterRefresh = null)
    {
        // The background canvas sorts three below the dialog canvas and the stage list one below
        // it, so the list draws above the backgrounds and the dialog widgets draw above both.
        _bgCanvas.sortingOrder = Canvas.sortingOrder - 3;
        _bgCanvas.gameObject.SetSortingOrderToChildren(_bgCanvas.sortingOrder);
        _rebelCanvas.sortingOrder = Canvas.sortingOrder - 1;
        // Icon 31 gates the feature; while it is locked the dialog shows an alert and closes
        // without loading anything.
        if (!Cfg.IconOpen.IsUnlock(31))
        {
            Alert.Ok(Lang.Get("未发现叛军")).SetCallback(Close);
            return;
        }
        // Already open with no target: the current rows and scroll position are left untouched.
        if (StageOpening && mid <= 0)
        {
            return;
        }
        if (StageOpening)
        {
            // A target outside the loaded mid range clears everything so it can be reloaded around
            // that target; a target inside the range reuses the rows.
            if (mid > new_added_mid || mid < old_added_mid)
                Clear();
        }
        this.focus_mid = mid;
        this._focusScreenPos = toScreenPos;
        StageOpening = true;
        UpdateInfo();
        ResetTip();

        CheckStarTravelOpen();
        RefreshSweepRedPoint();

        _tipText.SetActive(Uinfo.Instance.WorldBuff.GetBuffOnShow() > 0);
    }

    protected override void OnClose()
    {
        Clear();
        RebelList.CloseMoveSwitch();
    }

    void ResetTip()
    {
        _tipGo.SetActive(Singleton<StarTravelInfo>.Instance.IsAvailable());
    }

    public void OpenAndShowSweep(int mid = -1, float toScreenPos = 0.5f, Action callbackAfterRefresh = null)
    {
        // After showing, the sweep panel also opens when GetSweepMid(cur_mid) is positive, using
        // cur_mid as it is stored when OnShow returns.
        OnShow(mid, toScreenPos, callbackAfterRefresh);
        int sweepMid = Cfg.RebelSchedule.GetSweepMid(cur_mid);
        if (sweepMid <= 0)
            return;
        DialogManager.Show<_D_Top_Rebel>().OnShow(sweepMid);
    }

    private void UpdateInfo(Action callback = null)
    {
        RefreshShipSection();
        // Progress is fetched again when no rows exist or the focus stage is not loaded; otherwise
        // the stored next_mid and cur_mid are reused.
        if (RebelList.ListView._listItems.Count == 0 || (focus_mid > 0 && GetRebelItem(focus_mid) == null))
        {
            Singleton<StageInfo>.Instance.GetUserRebelInfo(data =>
            {
                next_mid = data.next_rebel;
                cur_mid = data.cur_rebel;
                // A focus beyond the playable stage is dropped, so the view lands on next_mid
                // instead.
                if (focus_mid > next_mid)
                {
                    focus_mid = -1;
                }
                RefreshChapter(() =>
                {
                    // OpenMoveSwitch is called only after the jump; Clear calls CloseMoveSwitch,
                    // so it stays off from a reset until the view is positioned.
                    WaitJumpToScreenPos(focus_mid, _focusScreenPos, () => RebelList.OpenMoveSwitch());
                });
                UpdateSweepState();
                if (callback != null)
                {
                    callback();
                }
            });
        }
        else
        {
            // Stops any scroll tween from the previous view before re-centring; this path always
            // passes 0.5 rather than _focusScreenPos.
            RebelList.KillMoveTweener();
            if (focus_mid > next_mid)
            {
                focus_mid = -1;
            }
            RefreshChapter(() =>
            {
                WaitJumpToScreenPos(focus_mid, 0.5f, () => RebelList.OpenMoveSwitch());
            });
            if (callback != null)
            {
                callback();
            }
        }
    }

    public void RefreshBattleRebel(int battleMid)
    {
        // Reloads progress first, so RefreshStage compares battleMid with the updated cur_mid.
        Singleton<StageInfo>.Instance.GetUserRebelInfo(data =>
        {
            next_mid = data.next_rebel;
            cur_mid = data.cur_rebel;
            RefreshStage(battleMid);
        });
    }

    private void WaitJumpToScreenPos(int targetMid, float pos, Action callback = null)
    {
        // With no explicit target, GetTargetRebelItem picks focus_mid or next_mid and writes the
        // chosen mid back into targetMid.
        _Stages_StageItem currentRebel = targetMid < 0 ? GetTargetRebelItem(out targetMid) : GetRebelItem(targetMid);
        if (currentRebel == null)
        {
            // Target not loaded: OnShow is called again for it, which clears and reloads when it
            // lies outside the range, and the lines are marked for redraw on the next
            // BattleReturn.
            if (targetMid > 0 && DialogManager.IsDialogShown<_D_Stages>())
            {
                OnShow(targetMid, pos);
                _needRefreshLine = true;
            }
            return;
        }
        int row = currentRebel._info.GetPos().y;
        // Positioning is deferred to the next frame; if Clear has emptied CurrentStages by then,
        // nothing happens.
        NextFrameShowBehaviour(() =>
        {
            if (CurrentStages.Count <= 0)
                return;
            RebelList.JumpToScreenPos(currentRebel.transform, pos);
            RebelList.ListView.ScrollRect.transform.localPosition = _showPos;
            // The viewport y of the target's row lets both backgrounds align their art with that
            // row.
            float screenY = DialogManager.GetDialogCamera().WorldToViewportPoint(CurrentStages[row].transform.position).y;
            _constellation.Init(row, screenY, _dialogHeight);
            _universe.Init(row, screenY, _dialogHeight);
            if (callback != null)
                callback();
        });
    }

    /// <summary>
    /// 根据next_mid或focus_mid获取目标关卡
    /// </summary>
    private _Stages_StageItem GetTargetRebelItem(out int targetMid)
    {
        // Takes focus_mid when positive, else next_mid, and resets focus_mid to 0 so later
        // refreshes fall back to next_mid.
        targetMid = focus_mid > 0 ? focus_mid : next_mid;
        focus_mid = 0;
        return GetRebelItem(Cfg.Rebel.GetRebelDugeonPos(targetMid));
    }

    private _Stages_StageItem GetRebelItem(StagePos pos)
    {
        // A row that is not loaded returns null instead of throwing.
        if (!CurrentStages.ContainsKey(pos.y))
        {
            return null;
        }
        return CurrentStages[pos.y].GetStageItem(pos.x);
    }

    private _Stages_StageItem GetRebelItem(int mid)
    {
        if (!Cfg.Rebel.CheckRebelExist(mid))
            return null;
        StagePos pos = Cfg.Rebel.GetRebelDugeonPos(mid);
        return GetRebelItem(pos);
    }

    //指定中心进度展示一个界面
    private void RefreshChapter(Action callback = null)
    {
        List<P_Rebel_state> states = Singleton<StageInfo>.Instance.RebelStatesInfo;
        List<P_Rebel_state> showStates = new List<P_Rebel_state>();
        // Without a focus, the last 16 states are loaded newest first: with 40 states, i runs from
        // 40 down to 25. With fewer than 16 states, all of them are loaded.
        if (focus_mid <= 0)
        {
            int count = states.Count;
            int j = states.Count >= 16 ? count - 15 : 1;
            for (int i = count; i >= j; i--)
            {
                showStates.Add(states[i - 1]);
            }
        }
        else
        {
            // With a focus, states load from focus_mid + 17 (capped at the state count) down to
            // focus_mid - 18 (at least 1); focus 30 out of 100 states gives mids 47 down to 12.
            int end = focus_mid + 18 - 1 > states.Count ? states.Count : focus_mid + 18 - 1;
            int j = focus_mid - 18 > 1 ? focus_mid - 18 : 1;
            for (int i = end; i >= j; i--)
            {
                showStates.Add(states[i - 1]);
            }
        }
        // Descending order matters: the first state creates the starting row, and each later,
        // lower row is added beneath it.
        AddChapterStage(showStates, callback, false);
    }

    private void RefreshLineUntilEndFrame(List<P_Rebel_state> states, Action callback = null)
    {
        NextFrameShowBehaviour(() =>
        {
            _Stages_StageItem current = null;
            // Items are taken in list order, and each loaded item is linked to the previous loaded
            // one, so an unloaded gap joins the loaded items on either side of it.
            foreach (P_Rebel_state state in states)
            {
                var cr = GetRebelItem(state.mid);
                if (cr != null)
                {
                    if (current == null)
                    {
                        current = cr;
                        continue;
                    }
                    cr.InitLine(current);
                    current = cr;
                }
            }
            if (callback != null)
                callback();
        });
    }

    /// <summary>
    /// 在当前可打进度刷新连线 (概率性LastMid+1出现在屏幕上)
    /// </summary>
    private void RefreshNewLineUntilEndFrame()
    {
        // Covers mids from one before cur_mid (at least 1) up to the highest loaded; cur_mid 20
        // and new_added_mid 26 give 19 through 26. It reads states[i - 1], so new_added_mid must
        // not exceed the state count.
        int start = cur_mid > 1 ? cur_mid - 1 : 1;
        int end = new_added_mid;
        List<P_Rebel_state> states = Singleton<StageInfo>.Instance.RebelStatesInfo;
        List<P_Rebel_state> showStates = new List<P_Rebel_state>();
        for (int i = start; i <= end; i++)
        {
            showStates.Add(states[i - 1]);
        }
        RefreshLineUntilEndFrame(showStates);
    }

    private void AppendRebelStage()
    {
        // Stops when mid 1 is already loaded, or when nothing is loaded and old_added_mid is still
        // at its sentinel.
        if (old_added_mid == 1 || old_added_mid > Cfg.Rebel.MaxMid)
            return;
        List<P_Rebel_state> appendStates = new List<P_Rebel_state>();
        List<P_Rebel_state> states = Singleton<StageInfo>.Instance.RebelStatesInfo;
        // Aims twelve rows below the current bottom (never below row 1), then steps down to the
        // nearest row that has a starting mid, so whole rows are loaded.
        int targetRow = AddedLastRow - 12 > 1 ? AddedLastRow - 12 : 1;
        int oldMid = old_added_mid - 1;
        while (true)
        {
            if (Cfg.Rebel.StartRowRebel.ContainsKey(targetRow))
                break;
            targetRow--;
        }
        int start = Cfg.Rebel.StartRowRebel[targetRow];
        // Adds mids from just below the lowest loaded down to that row's first mid; old_added_mid
        // 80 and a start of 50 give 79 down to 50, in the same descending order as RefreshChapter.
        for (int i = oldMid; i >= start; i--)
        {
            appendStates.Add(states[i - 1]);
        }
        AddChapterStage(appendStates);
    }

    private void InsertRebelStage()
    {
        // Stages more than six past the playable one are never loaded upward; with next_mid 40,
        // nothing more is added once new_added_mid reaches 46.
        int hideMaxMid = next_mid + 6;
        if (new_added_mid >= hideMaxMid)
        {
            return;
        }

        List<P_Rebel_state> updateStates = new List<P_Rebel_state>();
        List<P_Rebel_state> states = Singleton<StageInfo>.Instance.RebelStatesInfo;
        Dictionary<int, int> endRowRebel = Cfg.Rebel.EndRowRebel;
        int lastRow = Cfg.Rebel.LastRow;
        int startMid = new_added_mid + 1;
        // Aims twelve rows above the current top, capped at the last row, then steps up until
        // EndRowRebel has an entry for the row.
        int targetRow = AddedFirstRow + 12 < lastRow ? AddedFirstRow + 12 : lastRow;
        //中间可能有空值导致异常
        while (endRowRebel.ContainsKey(targetRow) == false)
            targetRow += 1;
        // The last mid of that row, capped at next_mid + 6; loading stops early if the state list
        // is shorter.
        int end = endRowRebel[targetRow] > hideMaxMid ? hideMaxMid : endRowRebel[targetRow];
        for (int i = startMid; i <= end; i++)
        {
            if (states.Count < i)
                break;
            updateStates.Add(states[i - 1]);
        }
        AddChapterStage(updateStates);
    }

    /// <summary>
    /// 移动背景
    /// </summary>
    /// <param name="preY"></param>
    private void MoveBackground(float preY)
    {
        // LateMove passes the content's previous world y, and both background layers shift by the
        // same delta.
        var diffY = RebelList.ListContent.position.y - preY;
        _universe.Move(diffY);
        _constellation.Move(diffY);
    }

    /// <summary>
    /// 得到一个关卡排，它的位置处于一个对话框正上方。 所以它要么位于整个对话框中心的上方;要么它的部分或全部与当前对话框重叠。
    /// 遍历当前已创建的行，求得关卡排ID的最小值
    /// 如果当前排的任意部分在该四边形区域，并且当前排的ID要小于最小ID，那么就刷新最小ID
    /// 最终的最小ID就是我们要找的关卡排ID。
    /// </summary>
    /// <returns></returns>
    private int GetMiddleLineInDialog()
    {
        if (_rectCanvas == null)
        {
            _rectCanvas = _rebelCanvas.GetComponent<RectTransform>();
        }
        int minRowId = 0;
        foreach (KeyValuePair<int, _StageItem_Row> kv in CurrentStages)
        {
            _StageItem_Row row = kv.Value;
            Vector3 position = _rectCanvas.InverseTransformPoint(row.transform.position);
            Rect bound = new Rect(_rectCanvas.rect);
            bound.y = _rectCanvas.rect.center.y;//处于上半部分
            bound.height = _rectCanvas.rect.height / 2;
            if (bound.Contains(position))
            {
                int id = row.RowId;
                // 0 doubles as none found, so the first matching row always sets the minimum.
                if (id < minRowId || minRowId == 0) minRowId = id;
            }
        }
        return minRowId;
    }

    private void RefreshStage(int battleMid, Action callback = null)
    {
        if (stage_infos == null)
        {
            stage_infos = new List<cfg_rebel_dungeon>();
        }
        stage_infos.Clear();
        cfg_rebel_dungeon battleRebel = Cfg.Rebel.GetRebelDugeonData(battleMid);
        stage_infos.Add(battleRebel);
        // After a win on cur_mid, the configs from Cfg.Rebel.GetStages(next_mid, 6) are fetched as
        // well, so newly opened stages appear; other battles refresh only their own stage.
        if (battleMid == cur_mid)
        {
            stage_infos.AddRange(Cfg.Rebel.GetStages(next_mid, 6));
        }
        Singleton<StageInfo>.Instance.GetRebelStatesInfo(stage_infos, data =>
        {
            // inBattle true keeps AddChapterStage from redrawing every line; BattleEnd and
            // BattleReturn draw the lines for battles.
            AddChapterStage(data, callback, true);
        });
    }

    private void AddChapterStage(List<P_Rebel_state> data, Action callback = null, bool inBattle = false)
    {
        // States that arrive after the dialog was hidden or destroyed are dropped.
        if (!IsShowing || IsDestroyed())
            return;
        // Bounds before adding; they are used afterwards to realign the universe background
        // against a row that already existed.
        var preLastRow = AddedLastRow;
        var preFirstRow = AddedFirstRow;

        bool addRebelToTop = false;
        foreach (var state in data)
        {
            cfg_rebel_dungeon config = Cfg.Rebel.GetRebelDugeonData(state.mid);
            StagePos pos = config.GetPos();
            int row = pos.y;
            // Row already loaded: only the slot is filled and the mid bounds are widened, and no
            // new row is created.
            if (CurrentStages.ContainsKey(row))
            {
                CurrentStages[row].SetStageItem(pos.x, config, state);
                if (state.mid > new_added_mid)
                {
                    new_added_mid = state.mid;
                }
                else if (state.mid < old_added_mid)
                {
                    old_added_mid = state.mid;
                }

                continue;
            }
            // No rows yet: this state creates the first row and sets all four bounds to it.
            if (AddedLastRow <= 0)
            {
                //第一行
                var item = AddNewRebelLine(true, 0).Init(row);
                item.SetStageItem(pos.x, config, state);
                CurrentStages.Add(row, item);
                new_added_mid = old_added_mid = state.mid;
                AddedFirstRow = AddedLastRow = row;
                continue;
            }
            int offset;
            // Row below the bottom: every missing row from AddedLastRow - 1 down to the target is
            // created at the bottom, so gaps are filled, but only the target row gets a stage
            // item.
            if (row < AddedLastRow)
            {
                for (int i = AddedLastRow - 1; i >= row; i--)
                {
                    // The offset is 0 while the list is under MaxAddedListNum rows; at or above
                    // it, the negative height of the row at AddedFirstRow is passed.
                    offset = CurrentStages.Count >= RebelList.MaxAddedListNum ?
                        Cfg.Rebel.IsConstellationStartRow(AddedFirstRow) ? RebelSpecialRowHeight : RebelRowHeight : 0;
                    var item = AddNewRebelLine(true, -offset).Init(i);
                    CurrentStages.Add(i, item);
                    if (i == row)
                    {
                        item.SetStageItem(pos.x, config, state);
                    }
                    if (i < AddedFirstRow)
                    {
                        AddedLastRow = i;
                    }
                }
                if (state.mid < old_added_mid)
                {
                    old_added_mid = state.mid;
                }
                continue;
            }
            // Otherwise the row is above the top: rows AddedFirstRow + 1 through the target are
            // added upward with positive offsets, taller for constellation start rows.
            addRebelToTop = true;
            for (int i = AddedFirstRow + 1; i <= row; i++)
            {
                offset = Cfg.Rebel.IsConstellationStartRow(i) ? RebelSpecialRowHeight : RebelRowHeight;
                var item = AddNewRebelLine(false, offset).Init(i);
                CurrentStages.Add(i, item);
                if (i == row)
                {
                    item.SetStageItem(pos.x, config, state);
                }
                if (i > AddedFirstRow)
                    AddedFirstRow = i;
            }
            if (state.mid > new_added_mid)
            {
                new_added_mid = state.mid;
            }

            continue;
        }
        // Once the list finishes adding and removing, the universe background is re-anchored on
        // preFirstRow when rows went on top, else on preLastRow. Both callbacks then redraw all
        // lines unless inBattle, and then invoke callback.
        RebelList.AddDeleteLineEnd(() =>
        {
            int row = addRebelToTop ? preFirstRow : preLastRow;
            if (row > 0)
            {
                NextFrameShowBehaviour(() =>
                {
                    if (CurrentStages == null || !CurrentStages.ContainsKey(row))
                        return;
                    float screenY = DialogManager.GetDialogCamera().WorldToViewportPoint(CurrentStages[row].transform.position).y;
                    _universe.Init(row, screenY, _dialogHeight);
                });
            }
            if (!inBattle)
            {
                RefreshLineUntilEndFrame(Singleton<StageInfo>.Instance.RebelStatesInfo);
                if (callback != null)
                    callback();
            }
            else
            {
                if (callback != null)
                    callback();
            }
        }, () =>
        {
            //对话框恢复
            if (!inBattle)
            {
                RefreshLineUntilEndFrame(Singleton<StageInfo>.Instance.RebelStatesInfo);
                if (callback != null)
                    callback();
            }
            else
            {
                if (callback != null)
                    callback();
            }
        });
    }

    /// <summary>
    /// The two handlers keep the bounds consistent when a row is dropped. Dropping the top row
    /// lowers new_added_mid to just below the mid its Clear returns and moves AddedFirstRow down by
    /// one. Dropping the bottom row raises old_added_mid just above it and moves AddedLastRow up by
    /// one.
    /// </summary>
    private _StageItem_Row AddNewRebelLine(bool addToBottom = true, int offset = 0)
    {
        return RebelList.AddNewLine<_StageItem_Row>(addToBottom, () =>
        {
            //remove 第一行
            var line = CurrentStages[AddedFirstRow];
            CurrentStages.Remove(AddedFirstRow);
            int mid = line.Clear(false);
            if (mid <= new_added_mid)
            {
                new_added_mid = mid - 1;
            }
            AddedFirstRow -= 1;
        }, () =>
        {
            //remove 最后一行
            var line = CurrentStages[AddedLastRow];
            CurrentStages.Remove(AddedLastRow);
            int mid = line.Clear(true);
            if (mid >= old_added_mid)
            {
                old_added_mid = mid + 1;
            }
            AddedLastRow += 1;
        }, offset);
    }

    /// <summary>
    /// RebelBattleEnd handler: on a win, redraws the battled item and its line to the previous
    /// stage, using the rows already loaded.
    /// </summary>
    private void BattleEnd(P_Battle battlelog)
    {
        if (battlelog == null || battlelog.win != 1)
            return;
        var kvp = GetRebelItem(battlelog.mid);
        if (kvp == null)
            return;
        kvp.RefreshUI();
        // Mid 1 has no previous stage to link to.
        if (battlelog.mid > 1)
            kvp.InitLine(GetRebelItem(battlelog.mid - 1));
    }

    /// <summary>
    /// Set when WaitJumpToScreenPos had to reload; the next BattleReturn redraws all lines and
    /// resets it.
    /// </summary>
    private bool _needRefreshLine = false;

    /// <summary>
    /// 战斗返回 比如数量增加，扫荡等：刷新战斗的关
    /// </summary>
    private void BattleReturn(P_Battle battlelog, bool isSweep)
    {
        if (!IsShowing)
            return;

        if (_needRefreshLine)
        {
            _needRefreshLine = false;
            RefreshLineUntilEndFrame(Singleton<StageInfo>.Instance.RebelStatesInfo);
        }

        if (battlelog == null)
            return;

        // Sweep results end here, after any pending line redraw.
        if (isSweep)
            return;

        var kvp = GetRebelItem(battlelog.mid);
        if (kvp != null)
        {
            // The HP countdown plays for boss stages, for a win on the progress stage, or for a
            // loss on the next playable stage.
            if (Cfg.Rebel.CheckBossRebel(battlelog.mid)
                || (battlelog.win > 0 && battlelog.mid == cur_mid)
                || (battlelog.win <= 0 && battlelog.mid == next_mid)
                )
            {
                kvp.DoPercentCountDown(battlelog.hp_percentage);
            }
        }

        // Hint shown when a boss stage is lost and has never been won.
        if (Cfg.RebelSchedule.IsBossMid(battlelog.mid) && battlelog.win == 0 && kvp != null && kvp._rebel_state.win_count < 1)
        {
            MessageManager.Show(Lang.Get("本关卡战斗胜利后扫荡效率将会提高"));
        }

        if (battlelog.win != 1)
        {
            return;
        }
        // Reward counts animate only on the first win of a boss stage, when win_count has just
        // become 1.
        if (Cfg.RebelSchedule.IsBossMid(battlelog.mid))
        {
            UpdateSweepState(battlelog.win == 1 && kvp != null && kvp._rebel_state.win_count == 1);
        }
        else
        {
            UpdateSweepState();
        }
        // First win of the progress stage. Either the building unlock animation runs, which blocks
        // input and ends handling here, or lines are redrawn and the view scrolls to next_mid with
        // a transition animation from the beaten stage.
        if (battlelog.mid == cur_mid && kvp != null && kvp._rebel_state.win_count == 1)
        {
            int unlockPos = Cfg.Rebel.GetUnlockBuildingPos(cur_mid);
            if (unlockPos != 0)
            {
                SetOperationBlock(true);
                DoGetBuildingTween(unlockPos, kvp.GetRewardIconPos());
                return;
            }
            if (new_added_mid > 1)
            {
                RefreshNewLineUntilEndFrame();
            }
            var before = kvp;
            var next = GetRebelItem(next_mid);
            // Both items must be loaded and initialized; otherwise no scroll or animation happens.
            if (next == null || !before.Inited || !next.Inited)
                return;

            WaitToMoveToCenter(next);

            next.SetTransitionAnime(before);
        }
        else if (kvp != null)
        {
            kvp.RefreshUI();
            if (battlelog.mid > 1)
                kvp.InitLine(GetRebelItem(battlelog.mid - 1));
        }

        // Reached only after a win that did not take the building unlock path.
        if (Singleton<StageInfo>.Instance.GetNewEmergency)
        {
            DialogManager.Show<_D_Top_EmergencyTips>();
        }
    }

    private void DoGetBuildingTween(int unlockPos, Vector3 rewardPos)
    {
        // Runs next frame with input blocked; the icon starts at the reward position at scale 1
        // and flies to _unlockRewardFinalPos while growing to _unlockBuildingScale.
        NextFrameShowBehaviour(() =>
        {
            SetOperationBlock(true);
            _objMoveEffect.SetActive(false);
            _transUnlockBuilding.gameObject.SetActive(true);
            _transUnlockBuilding.localScale = Vector3.one;
            _transUnlockBuilding.position = rewardPos;
            _iconUnlockReward.sprite = Cfg.Building.GetBuildingIcon(unlockPos);
            // Duration scales with distance: a flight as long as RebelList.ViewPortY takes 2 s,
            // and one half that long takes 1 s.
            float time = _unlockMoveTime * (_unlockRewardFinalPos - _transUnlockBuilding.localPosition).magnitude / RebelList.ViewPortY;
            _tweenScale = _transUnlockBuilding.DOScale(_unlockBuildingScale, time).SetEase(Ease.InCubic).SetDelay(_unlockBuildingDelayTime1);
            // Completion opens the unlock dialog and lifts the block a frame later; the tweens are
            // kept in fields so Clear can kill them.
            _tweenMove = _transUnlockBuilding.DOLocalMove(_unlockRewardFinalPos, time).SetEase(Ease.InCubic).SetDelay(_unlockBuildingDelayTime1).OnComplete(() =>
            {
                DialogManager.Show<_D_Top_UnlockNewBuilding>().OnShow(unlockPos);
                NextFrameShowBehaviour(() => SetOperationBlock(false));
            });
            // Lines are redrawn alongside the flight, because BattleReturn returns before its own
            // redraw on this path.
            if (new_added_mid > 1)
            {
                RefreshNewLineUntilEndFrame();
            }
        });
    }

    /// <summary>
    /// 对话框滑动到中心
    /// </summary>
    /// <param name="nextRebel"></param>
    private void WaitToMoveToCenter(_Stages_StageItem nextRebel)
    {
        //对话框不显示/节点不存在, 不处理
        if (!IsShowing || gameObject == null || !gameObject.activeInHierarchy)
        {
            return;
        }
        // Next frame, both backgrounds are aligned to next_mid's row before the given item is
        // scrolled to the centre; that row must be present in CurrentStages.
        NextFrameShowBehaviour(() =>
        {
            //背景对齐
            int row = Cfg.Rebel.GetRebelDugeonPos(next_mid).y;
            float screenY = DialogManager.GetDialogCamera().WorldToViewportPoint(CurrentStages[row].transform.position).y;
            _constellation.Init(row, screenY, _dialogHeight);
            _universe.Init(row, screenY, _dialogHeight);
            //滚动
            var targetLocat = nextRebel.transform;
            RebelList.ScrollToCenter(targetLocat);
        });
    }

    private void KillArrowTweener()
    {
        // Stops the transition animation that BattleReturn starts on the next_mid item, if that
        // item is loaded.
        _Stages_StageItem item = GetRebelItem(Cfg.Rebel.GetRebelDugeonPos(next_mid));
        if (item != null)
        {
            item.StopTransitionAnime();
        }
    }

    private void RefreshShipSection()
    {
        // Shows the bag count of item 34, formatted by GLobal.NumFormat; it also runs on the
        // RefreshShipSection event.
        _textSectionCount.text = GLobal.NumFormat(Uinfo.Instance.Bag.GetItemCount(34));
    }

    private void RefreshSweepRedPoint()
    {
        if (!IsShowing)
            return;
        int tiliNum = Uinfo.Instance.Player.Info.u_tili;
        // The red point shows at 100 or more tili, or below 20 tili when buying tili needs no
        // gold.
        if (tiliNum >= 100 || (Singleton<PlayerInfo>.Instance.Info.u_tili_buy_need_gold <= 0 && Singleton<PlayerInfo>.Instance.Info.u_tili < 20))
        {
            _sweepRedPoint.SetActive(true);
        }
        else
        {
            _sweepRedPoint.SetActive(false);
        }
    }

    protected override void InitRef()
    {
        //REFERENCE
        _bgCanvas = Find<Canvas>("BG");
        // Scroll View supplies both the list canvas and the RectTransform that the list runs in.
        _rebelCanvas = Find<Canvas>("Scroll View");
        _scrollRect = Find<RectTransform>("Scroll View");
        _universe = new _Stage_UniverseBg();
        _universe.OnCreate(Find<Transform>("BG/Universe"));
        _constellation = Find("BG/Constellation").gameObject.AddBehaviour<_Stage_ConstellationBg>();

        _btnShipSection = FindButton("Title/Button_Components");
        _textSectionCount = FindText("Title/Button_Components/Text");
        _blockLayer = transform.Find("TouchBlock").gameObject;

        _transUnlockBuilding = transform.Find("TouchBlock/BtnBuilding");
        _iconUnlockReward = transform.Find<Image>("TouchBlock/BtnBuilding/Image", true);
        _objMoveEffect = transform.Find("PFB_StateMission_particle_fly").gameObject;
        _sweepBtn = transform.Find<Button>("ButtonSweep", true);
        _sweepRedPoint = transform.Find<GameObject>("ButtonSweep/RedPoint", true);
        _rewardSweepGo = transform.Find<GameObject>("SweepIconInf", true);
        _rewardGoList = new GameObject[]
        {
            transform.Find<GameObject>("SweepIconInf/01", true),
            transform.Find<GameObject>("SweepIconInf/02", true),
            transform.Find<GameObject>("SweepIconInf/03", true)
        };
        _tipText = transform.Find<GameObject>("Buff/TextTip", true);
        _btnLootShop = transform.Find<Button>("ButtonShop", true);

        //REFERENCE
    }

    public static _D_Stages Instance;

    private DG.Tweening.Tween _tweenScale;
    private DG.Tweening.Tween _tweenMove;

    /// <summary>
    /// Switches the touch-blocking layer and the game's Esc blocking together, so touches and Esc
    /// stay blocked during the unlock animation.
    /// </summary>
    private void SetOperationBlock(bool isBlock)
    {
        if (isBlock)
        {
            _blockLayer.SetActive(isBlock);
            Game.Instance.SetBlockEsc(true);
        }
        else
        {
            _blockLayer.SetActive(isBlock);
            Game.Instance.SetBlockEsc(false);
        }
    }

    #region 扫荡调整

    private Button _sweepBtn;
    private GameObject _sweepRedPoint;
    private GameObject _rewardSweepGo;
    private GameObject[] _rewardGoList;
    private GameObject _tipText;
    private Button _btnLootShop;
    private int deltaWidth = 62;
    private void UpdateSweepState(bool showEffect = false)
    {
        // No sweepable stage hides the sweep button, the reward strip and the loot shop together.
        int mid = Cfg.RebelSchedule.GetSweepMid(cur_mid);
        if (mid <= 0)
        {
            _sweepBtn.gameObject.SetActive(false);
            _rewardSweepGo.SetActive(false);
            _btnLootShop.gameObject.SetActive(false);
            return;
        }
        _sweepBtn.gameObject.SetActive(true);
        _btnLootShop.gameObject.SetActive(true);
        // A null reward list hides only the strip; both buttons stay visible.
        P_Item[] items = Cfg.RebelSchedule.GetRewards(mid);
        if (items == null)
        {
            _rewardSweepGo.SetActive(false);
            return;
        }
        _rewardSweepGo.SetActive(true);
        Cfg.RebelSchedule.GetPreviousRewards(mid);
        // There are three slots; rewards beyond the third are not shown, and unused slots are
        // hidden.
        for (int i = 0; i < _rewardGoList.Length; i++)
        {
            GameObject go = _rewardGoList[i];
            if (i < items.Length)
            {
                go.SetActive(true);
                P_Item item = items[i];
                ItemForShow itemForShow = new ItemForShow(item.id, item.count);
                go.transform.Find<Image>("Icon", true).sprite = itemForShow.GetIcon();
                go.transform.Find<Image>("Qua", true).color = _ColorConfig.GetQuaColor(itemForShow.GetQua());
                Text countText = go.transform.Find<Text>("Text", true);
                P_Item oldItem = Cfg.RebelSchedule.GetPreviousItem(mid, item.id);
                // Counts are shown divided by 100, so a count of 230 reads x2.3.
                float start = item.count / 100f;
                // With showEffect and a larger new count, the text counts up from the previous
                // count over one second in gold, rounded to one decimal, then turns back to cyan;
                // 150 to 230 runs from x1.5 up to x2.3.
                if (showEffect)
                {
                    float end = oldItem.count / 100f;
                    if (start > end)
                    {
                        countText.color = new Color(1, 0.8f, 0f);
                        DOTween.To(() => end, x =>
                        {
                            end = x;
                            countText.text = Lang.Get("x{0}", (float)Math.Round(end, 1));
                        }, start, 1f)
                        .SetEase(Ease.OutQuad)
                        .OnComplete(() =>
                            {
                                countText.color = new Color(0.6f, 1, 1);
                                countText.text = Lang.Get("x{0}", start);
                            });
                    }
                    else
                    {
                        countText.text = Lang.Get("x{0}", start);
                        countText.color = new Color(0.6f, 1f, 1f);
                    }
                }
                else
                {
                    countText.text = Lang.Get("x{0}", start);
                    countText.color = new Color(0.6f, 1f, 1f);
                }

                // Each visible slot opens the sweep panel for the current sweep mid.
                go.GetComponent<Button>().onClick.SetListener(() =>
                {
                    DialogManager.Show<_D_Top_Rebel>().OnShow(mid);
                });
            }
            else
                go.SetActive(false);
        }
    }
    #endregion
}
