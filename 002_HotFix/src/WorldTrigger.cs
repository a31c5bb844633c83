/*
 * Keeps scene-level flags and pending values for a level scene (quit click, UI check, next focus,
 * next planet target, scroll, world update, transition, action after a jump) in TriggerItem
 * fields. Other code calls the Set methods, and each AlwaysUpdate runs Update. Update passes
 * several of these items, together with their matching public handler delegates, to CheckTrigger.
 * Skip-enter, the after-jump action, the scroll target and the focus click are not polled by
 * Update; callers read them with Trigger. The pirate attack level is compared with WorldUtils on
 * every update. Init must be called on the lazily created instance to bind its GameObject and
 * register the logout reset.
 */
using System;
using UnityEngine;

// 关卡场景触发器
public class WorldTrigger : HelperBase {
    /// <summary>
    /// The instance is created without calling Init, so gameObject stays null and no logout
    /// listener is registered until Init runs.
    /// </summary>
    public static WorldTrigger Inst {
        get {
            if (_inst == null) {
                _inst = new WorldTrigger();
            }
            return _inst;
        }
    }
    
    public WorldTrigger Init(GameObject target) {
        gameObject = target;
        
        // On logout the static reference is cleared, so the next Inst access builds a new instance
        // with fresh field values; every Init call adds one more listener.
        EventCenter.Instance.Logout.AddListener(() => { _inst = null; });
        
        return this;
    }
    
    private static WorldTrigger _inst;
    
    /// <summary>
    /// A plain flag, not a TriggerItem, so it keeps its value until SetSceneInAnimation changes it.
    /// </summary>
    private bool _inAnimation;

    public bool CheckSceneInAnimation() {
        return _inAnimation;
    }
    
    public void SetSceneInAnimation(bool x) {
        _inAnimation = x;
    }
    #region 退出关卡
    
    private readonly TriggerItem<bool> _quitWorldClick = new TriggerItem<bool>(false);
    public Action QuitClickTriggerEventHandler;
    
    public void SetQuitClick() {
        _quitWorldClick.Set(true);
    }
    
    public bool CheckQuitClick() {
        return _quitWorldClick.CheckTrigger(QuitClickTriggerEventHandler);
    }
    #endregion
    #region 检查UI
    
    private readonly TriggerItem<bool> _checkExUI = new TriggerItem<bool>(false);
    public Action CheckExUITriggerEventHandler;
    
    public bool CheckExUI() {
        return _checkExUI.CheckTrigger(CheckExUITriggerEventHandler);
    }
    
    public void SetCheckExUI() {
        _checkExUI.Set(true);
    }
    #endregion
    #region 下一个焦点
    
    private readonly TriggerItem<int> _nextFocus = new TriggerItem<int>(0);
    public Action<int> NextFocusTriggerEventHandler;
    
    /// <summary>
    /// The focus target and the click flag are always written together. Because click defaults to
    /// false, a call without it overwrites any click value that was stored before.
    /// </summary>
    public void SetNextFocus(int pid, bool click = false) {
        _nextFocus.Set(pid);
        _click.Set(click);
    }
    private readonly TriggerItem<bool> _click = new TriggerItem<bool>(false);
    
    /// <summary>
    /// Update does not read this item, so the focus click is only consumed when a caller invokes
    /// this method.
    /// </summary>
    public bool CheckFocusClick() {
        return _click.Trigger();
    }
    
    public int CheckNextFocus() {
        return _nextFocus.CheckTrigger(NextFocusTriggerEventHandler);
    }
    #endregion
    #region 跳过销毁关卡界面的过程
    
    private readonly TriggerItem<bool> _skipWorldEnter = new TriggerItem<bool>(false);
    
    public void SkipWorldEnter() {
        _skipWorldEnter.Set(true);
    }
    
    public bool CheckSkipWorldEnter() {
        return _skipWorldEnter.Trigger();
    }
    
    // 跳到planet后自动执行的操作
    
    private readonly TriggerItem<Action> _acAfterJump = new TriggerItem<Action>(null);
    
    /// <summary>
    /// Returns the stored action, which starts as null. Update does not call this, so the caller
    /// must read it and invoke it.
    /// </summary>
    public Action CheckAcAfterJump() {
        return _acAfterJump.Trigger();
    }
    
    public void SetAcAfterJump(Action ac) {
        _acAfterJump.Set(ac);
    }
    #endregion
    #region 下一个位置 （相当于活动地块的变换）
    
    private readonly TriggerItem<int> _nextPlanetId_scroll = new TriggerItem<int>(0);
    private readonly TriggerItem<int> _nextPlanetId = new TriggerItem<int>(0);
    
    /// <summary>
    /// Starts at 1 second until a scroll request stores its own time; the single-argument overload
    /// stores 0.5.
    /// </summary>
    private float _scrollTime = 1f;
    
    public Action<int> NextTargetPosTriggerEventHandler;
    
    public int CheckNextTargetPos() {
        return _nextPlanetId.CheckTrigger(NextTargetPosTriggerEventHandler);
    }
    
    public int GetNextTargetPos_scroll() {
        return _nextPlanetId_scroll.Trigger();
    }
    
    public void SetNextTargetPos(int pid) {
        _nextPlanetId.Set(pid);
    }
    
    public void SetNextTargetPos_scroll(int pid) {
        // Also queues the same pid as the next focus, which Update then passes with
        // NextFocusTriggerEventHandler.
        SetNextTargetPos_scroll(pid, .5f);
        SetNextFocus(pid);
    }
    
    public void SetNextTargetPos_scroll(int pid, float time) {
        _nextPlanetId_scroll.Set(pid);
        _scrollTime = time;
        // Overwrites the plain target with 0, its initial value, whenever a scroll target is set.
        _nextPlanetId.Set(0);
    }
    
    public bool HasNextTargetPos_scroll() {
        return _nextPlanetId_scroll.CanTrigger();
    }
    
    public float GetScrollTime() {
        return _scrollTime;
    }
    #endregion
    #region 世界更新
    
    private readonly TriggerItem<bool> _worldUpdate = new TriggerItem<bool>(false);
    public Action WorldUpdateTriggerEventHandler;
    
    public void SetWorldUpdate(bool value) {
        _worldUpdate.Set(value);
    }
    
    public bool CheckWorldUpdate() {
        return _worldUpdate.CheckTrigger(WorldUpdateTriggerEventHandler);
    }
    #endregion
    #region 场景变换
    
    private readonly TriggerItem<bool> _worldTransition = new TriggerItem<bool>(false);
    public Action WorldTrasitionTriggerEventHandler;

    public void SetWorldTransition() {
        _worldTransition.Set(true);
    }
    
    /// <summary>
    /// Unlike the parameterless overload, this one can also store false.
    /// </summary>
    public void SetWorldTransition(bool x) {
        _worldTransition.Set(x);
    }

    public bool CheckWorldTransition() {
        return _worldTransition.CheckTrigger(WorldTrasitionTriggerEventHandler);
    }
    #endregion

    #region 海盗对向
    private int _pirateAtkLv = 0;
    public Action PirateAttackLevelTriggerEventHandler;

    private bool CheckPirateAttackLevel() {
        // Example: with a stored level of 0 and a new value of 2, anyChange is true, the level
        // becomes 2, the handler runs once and the method returns true; on the next frame with 2
        // it returns false.
        var anyChange = _pirateAtkLv != WorldUtils.Inst.GetEnableAttackPritateLv();
        if (anyChange) {
            _pirateAtkLv = WorldUtils.Inst.GetEnableAttackPritateLv();
            PirateAttackLevelTriggerEventHandler?.Invoke();
        }
        return anyChange;
    }
    #endregion
    
    public void Update() {
        // The checks run in this fixed order each frame, so handlers fire in this order within a
        // frame. Their return values are discarded.
        CheckQuitClick();
        CheckExUI();
        CheckNextTargetPos();
        CheckWorldUpdate();
        CheckWorldTransition();
        CheckNextFocus();
        CheckPirateAttackLevel();
    }

    public GameObject gameObject { get; private set; }
    
    public override bool IsAlwaysUpdateWork => true;

    /// <summary>
    /// AlwaysUpdate only forwards to Update.
    /// </summary>
    public override void AlwaysUpdate() {
        Update();
    }
}
