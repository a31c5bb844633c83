/*
 * Base class for popup windows. Awake takes the ObjectGroup, runs the subclass's InitRef, then
 * resolves the canvas and buttons by name, falling back to any child Canvas. It wires close,
 * recharge and help clicks, and keeps the gold label in sync through an event. Closing always goes
 * through CloseWithAudio, which checks IsShowing, hides the object, raises EventClose and finally
 * calls OnClose. Every subscription made through the AddEvent family is held by a lazily created
 * JDEventRemover and removed in OnDestroy. The next-frame helpers run a callback only if the
 * dialog is still showing and alive.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public abstract class Dialog : JDBehaviour
{
    /// <summary>
    /// Filled only from the ObjectGroup's "__Canvas" entry; callers use the public Canvas property,
    /// which also covers the fallback.
    /// </summary>
    private Canvas _canvas;
    /// <summary>
    /// 响应close事件的回调
    /// </summary>
    public Action<Dialog, bool> EventClose;

    /// <summary>
    /// 该弹窗展示的内容
    /// </summary>
    protected ObjectGroup cuh;

    /// <summary>
    /// 关闭按钮
    /// </summary>
    public Button BtnClose;

    /// <summary>
    /// 充值按钮
    /// </summary>
    public Button BtnRecharge;

    /// <summary>
    /// 帮助按钮
    /// </summary>
    public Button BtnHelp;

    protected Text textMoney;
    /// <summary>
    /// Subclasses set this; while it stays None, clicking the help button does nothing.
    /// </summary>
    protected HelpType helpType = HelpType.None;
    /// <summary>
    /// 获取dialog上的Canvas组件
    /// </summary>
    public Canvas Canvas { get; private set; }

    /// <summary>
    /// CloseWithAudio and the next-frame callbacks require this to be true; this class only ever
    /// sets it to false, so whoever shows the dialog must set it.
    /// </summary>
    public bool IsShowing { get; set; }

    public string Name { get; set; }

    /// <summary>
    /// Not read within this class; subclasses override the default None.
    /// </summary>
    public virtual DialogDestroyPattern DestroyPattern
    {
        get { return DialogDestroyPattern.None; }
    }

    EventSystem _eventSystem;
    /// <summary>
    /// Cached by CloseInputEvent for the current EventSystem and reused by ResumeInputEvent.
    /// </summary>
    BaseInputModule[] _baseInputModule;

    private JDEventRemover _eventRemover;
    /// <summary>
    /// Created on first use, so a dialog that registers no events never allocates one;
    /// RemoveAllEvents reads the field directly so cleanup never creates it.
    /// </summary>
    public JDEventRemover EventRemover
    {
        get
        {
            if (_eventRemover == null)
            {
                _eventRemover = new JDEventRemover();
            }
            return _eventRemover;
        }
    }

    public override void Awake()
    {
        cuh = GetComponent<ObjectGroup>();
        // InitRef runs after cuh is assigned but before the canvas and button lookups below, so a
        // subclass can use cuh there but will still see those fields unset.
        InitRef();
        if (cuh != null)
        {
            _canvas = cuh.Get<Canvas>("__Canvas");
            BtnClose = cuh.Get<Button>("__BtnClose");
            BtnRecharge = cuh.Get<Button>("__BtnRecharge");
            BtnHelp = cuh.Get<Button>("__BtnHelp");
        }
        if (_canvas != null)
        {
            Canvas = _canvas;
        }
        else
        {
            // Used when there is no ObjectGroup or it has no "__Canvas" entry.
            Canvas = GetComponentInChildren<Canvas>();
        }
        // BtnClose is required; IsNotNull reports it when missing, and only a present one gets the close listener.
        if (IsNotNull(BtnClose, "BtnCLose haven't been assigned"))
        {
            BtnClose.onClick.GetPersistentEventCount();
            BtnClose.onClick.AddListener(Close);
        }
        if (BtnRecharge)
        {
            BtnRecharge.onClick.AddListener(() => { DialogManager.Show<_D_Recharge>().OnShow(); });
            textMoney = BtnRecharge.GetComponentInChildren<Text>();
            if (textMoney)
            {
                // The null-conditional gives the label null text when player info is not loaded
                // yet.
                textMoney.text = Singleton<PlayerInfo>.Instance.Info?.ugold.ToString();
                // Registered through EventRemover so OnDestroy unsubscribes it.
                AddEvent(EventCenter.Instance.UpdateGold, OnGoldUpdated);
            }
        }
        if (BtnHelp)
        {
            BtnHelp.onClick.AddListener(() =>
            {
                if (helpType != HelpType.None)
                {
                    DialogManager.Show<_D_Top_HelpDesc>().OnShow(helpType);
                }
            });
        }
    }

    void OnGoldUpdated()
    {
        if (textMoney)
        {
            textMoney.text = Singleton<PlayerInfo>.Instance.Info.ugold.ToString();
        }
    }

    protected abstract void InitRef();

    public abstract bool IsFullScreen();

    protected abstract void OnCreate();

    public void DoCreate()
    {
        OnCreate();
    }

    /// <summary>
    /// 界面关闭按钮处理
    /// 不要直接调用，除非你很明确会做什么
    /// 如果要关闭当前界面你应该调用DialogManager.Close{Async}
    /// </summary>
    public virtual void Close()
    {
        // Passes byCloseAll as false, so EventClose handlers can tell a normal close from
        // CloseByCloseAll.
        CloseWithAudio(true);
    }

    /// <summary>
    /// 关闭Dialog
    /// </summary>
    public void CloseByCloseAll()
    {
        CloseWithAudio(true, true);
    }

    public void CloseWithAudio(bool audio, bool byCloseAll = false)
    {
        // A second close returns here before the sound, hiding, EventClose and OnClose, so each of
        // those runs once per showing.
        if (!IsShowing)
            return;

        IsShowing = false;

        if (audio && Game.Instance.AudioManager != null)
        {
            Game.Instance.AudioManager.PlaySound(AudioType.SE_OTHER_UI, 63);
        }

        // The dialog is hidden before EventClose fires, so handlers already see IsVisible() as
        // false; OnClose runs last.
        SetVisible(false);

        if (EventClose != null)
        {
            EventClose(this, byCloseAll);
        }

        OnClose();
    }

    /// <summary>
    /// Turns off every input module on the current EventSystem. ResumeInputEvent reuses the module
    /// array cached here, so this must run first.
    /// </summary>
    protected void CloseInputEvent()
    {
        // The cache is refreshed when nothing is cached yet or EventSystem.current is a different
        // instance.
        if (_eventSystem == null || _eventSystem != EventSystem.current)
        {
            _eventSystem = EventSystem.current.transform.GetComponent<EventSystem>();
            _baseInputModule = _eventSystem.gameObject.GetComponents<BaseInputModule>();
        }

        foreach (BaseInputModule base_module in _baseInputModule)
        {
            base_module.enabled = false;
        }
        // Switching the EventSystem off and straight back on runs its disable and enable handling
        // while the input modules stay off.
        _eventSystem.enabled = false;
        _eventSystem.enabled = true;
    }

    protected void ResumeInputEvent()
    {
        foreach (BaseInputModule base_module in _baseInputModule)
        {
            base_module.enabled = true;
        }
    }



    /// <summary>
    /// 在Dialog Close流程快结束时被调用
    /// 重写该方法，完成对Dialog的业务类清理工作
    /// </summary>
    protected virtual void OnClose()
    {

    }

    /// <summary>
    /// __Manager setOrder时， 该接口被调用.
    /// </summary>
    public virtual void OnChangeCanvasSortingOrder(int zorder)
    {
        
    }

    public void SetVisible(bool visible)
    {
        gameObject.SetActive(visible);
    }

    /// <summary>
    /// 当DialogPool中需要重新显示Dialog时会调用该方法
    /// </summary>
    public virtual void Reshow()
    {

    }

    public bool IsVisible()
    {
        return gameObject.activeSelf;
    }

    public virtual bool IsScreenSpaceCameraMode()
    {
        return true;
    }

    /// <summary>
    /// True for full-screen dialogs and, with the default NeedBlurBackground, for every other
    /// dialog too; it is false only when NeedBlurBackground is overridden to return false for a
    /// non-full-screen dialog.
    /// </summary>
    public bool IfHideBelow()
    {
        return IsFullScreen() || NeedBlurBackground();
    }

    public virtual bool ShouldHideScene()
    {
        return true;
    }

    /// <summary>
    /// By default, blur is applied only when the dialog is not full screen.
    /// </summary>
    public virtual bool NeedBlurBackground()
    {
        if (IsFullScreen())
            return false;

        return true;
    }

    public virtual bool SkipWhenCloseAll()
    {
        return false;
    }

    /// <summary>
    /// find ui objects
    /// </summary>
    protected T Find<T>(string path) where T : UnityEngine.Object
    {
        return transform.Find<T>(path);
    }

    protected T Find<T>(Transform root, string path) where T : UnityEngine.Object
    {
        return root.Find<T>(path);
    }

    /// <summary>
    /// find transform
    /// </summary>
    protected UnityEngine.Transform Find(string path)
    {
        return transform.Find(path);
    }

    protected Button FindButton(string path)
    {
        return transform.FindButton(path);
    }

    protected Text FindText(string path)
    {
        return transform.FindText(path);
    }

    public virtual void Update()
    {
    }

    /// <summary>
    /// Drops every listener registered through the AddEvent family, so no event keeps calling into
    /// the destroyed dialog.
    /// </summary>
    public override void OnDestroy()
    {
        RemoveAllEvents();
    }

    public void AddEvent(JDEvent jdevent, Action listener)
    {
        EventRemover.AddEvent(jdevent, listener);
    }

    public void AddEvent<T>(JDEvent<T> jdevent, Action<T> listener)
    {
        EventRemover.AddEvent(jdevent, listener);
    }

    protected void AddEvent<T1, T2>(JDEvent<T1, T2> jdevent, Action<T1, T2> listener)
    {
        EventRemover.AddEvent(jdevent, listener);
    }

    protected void AddEvent<T1, T2, T3>(JDEvent<T1, T2, T3> jdevent, Action<T1, T2, T3> listener)
    {
        EventRemover.AddEvent(jdevent, listener);
    }

    protected void AddEvent<T1, T2, T3, T4>(JDEvent<T1, T2, T3, T4> jdevent, Action<T1, T2, T3, T4> listener)
    {
        EventRemover.AddEvent(jdevent, listener);
    }

    protected void AddBufferedEvent(BufferedEvent bufferedEvent, Action listener)
    {
        EventRemover.AddBufferedEvent(bufferedEvent, listener);
    }

    protected void AddPushEvent(int opCode, Action<int, string> listener)
    {
        EventRemover.AddPushEvent(opCode, listener);
    }

    protected void AddPushEvent(int[] opCodes, Action<int, string> listener)
    {
        EventRemover.AddPushEvent(opCodes, listener);
    }

    protected void AddStatusListener<T>(Status<T> status, Action<T, T> listener)
    {
        EventRemover.AddStatusListener(status, listener);
    }

    protected void AddTimePassEvent(Action<long> listener)
    {
        EventRemover.AddTimePassEvent(listener);
    }

    protected void AddTimePassSecondEvent(Action<long> listener)
    {
        EventRemover.AddTimePassSecondEvent(listener);
    }

    protected void RemoveAllEvents()
    {
        if (_eventRemover != null)
        {
            _eventRemover.RemoveAllEvents();
        }
    }

    /// <summary>
    /// Uses the timer-based variant; the coroutine form NextFrameAliveAndShow is not started here.
    /// </summary>
    public void NextFrameShowBehaviour(Action callback)
    {
        NextFrameAliveAndShowByTimer(callback);
    }

    protected IEnumerator NextFrameAliveAndShow(Action callback)
    {
        yield return null;
        // Checked again after the yield, because the dialog may have been closed or destroyed
        // during the frame.
        if (IsShowing && IsAlive() && callback != null)
        {
            callback();
        }
    }

    protected void NextFrameAliveAndShowByTimer(Action callback)
    {
        gameObject.PerformInNextFrame(() =>
        {
            // The same guard as the coroutine form, applied when the deferred action runs.
            if (IsShowing && IsAlive() && callback != null)
            {
                callback();
            }
        });
    }

    protected bool IsNotNull(UnityEngine.Object target, string format, params object[] args)
    {
        return OutputCallStack.IsNotNull(gameObject, target, format, args);
    }
}
