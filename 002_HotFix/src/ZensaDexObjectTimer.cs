/*
 * A callback timer tied to a GameObject's life. Start subscribes to the object's
 * JDEnableDisableBridge events, and while the object is active the timer is registered with
 * ZensaDexObjectTimerManager, which calls Update. Disabling removes it unless AutoStop is false,
 * destruction always removes it, and Stop both unregisters and unsubscribes. Count limits how many
 * runs happen before the timer stops itself.
 */
using System;
using UnityEngine;

public class ZensaDexObjectTimer
{
    public const int StopCount = -1;
    public const float FrameTime = 1.0f / 30;

    public bool AutoStop { get; set; }

    public static ZensaDexObjectTimer StartNew(GameObject gameObject, float interval, Action callback)
    {
        ZensaDexObjectTimer timer = Create(gameObject, interval);
        timer.Callback += callback;
        timer.Start();
        return timer;
    }

    public static ZensaDexObjectTimer Create(GameObject gameObject, float interval)
    {
        // An interval of exactly FrameTime still gets the plain timer, which runs on every manager
        // update.
        if (interval <= FrameTime)
        {
            return GetTimer(gameObject);
        }
        return GetIntervalTimer(gameObject, interval);
    }

    public static ZensaDexObjectTimer GetTimer(GameObject gameObject)
    {
        //基础计时器只考虑上一帧逻辑慢导致的较短间隔会拖慢下一帧的情况，所以只考虑小于一帧的情形
        //一帧以上考虑帧率抖动的总帧数递增导致的整体延时，所以应该由间隔计时器管理
        return ZensaDexObjectTimerManager.Instance.GetTimer(gameObject, 0);
    }

    public static ZensaDexObjectIntervalTimer GetIntervalTimer(GameObject gameObject, float interval)
    {
        // The manager's kind 1 timer is cast to the interval type. Only _interval is set here; the
        // target time is set when Start runs.
        var timer = ZensaDexObjectTimerManager.Instance.GetTimer(gameObject, 1) as ZensaDexObjectIntervalTimer;
        timer._interval = interval;

        return timer;
    }

    public static ZensaDexObjectStepTimer GetStepTimer(GameObject gameObject)
    {
        return ZensaDexObjectStepTimer.Create(gameObject);
    }

    public static void PerformInNextFrame(GameObject gameObject, Action callback)
    {
        Delay(gameObject, FrameTime, callback);
    }

    public static void Delay(GameObject gameObject, float delay, Action callback)
    {
        // Sets up a one-shot timer: Count 1 stops it after its first call, and AutoStop false
        // keeps it registered while the object is disabled. PerformInNextFrame calls this with
        // FrameTime, so it waits 1/30 s on an interval timer.
        var timer = ZensaDexObjectTimer.GetIntervalTimer(gameObject, delay);
        timer.Callback += callback;
        timer.Count = 1;
        timer.IsRecycle = true;
        timer.AutoStop = false;
        timer.Start();
    }

    #region viewer

    /// <summary>
    /// 要执行的内容
    /// </summary>
    public Action Callback;

    /// <summary>
    /// count is the configured number of runs and _count is the runs left; the Count setter resets
    /// both.
    /// </summary>
    private int count = StopCount;

    /// <summary>
    /// 定时器执行次数，Count为负数时永久执行，为正整数时执行指定次数
    /// </summary>
    public int Count
    {
        get { return count; }
        set
        {
            _count = value;
            count = value;
        }
    }

    /// <summary>
    /// 是否正在执行
    /// </summary>
    public bool IsUpdating
    {
        get;
        private set;
    }

    /// <summary>
    /// 是否回收掉
    /// </summary>
    public bool IsRecycle { get; set; }

    #endregion

    public GameObject gameObject
    {
        get;
        set;
    }

    protected int _count = StopCount;
    private JDEnableDisableBridge _bridge;

    /// <summary>
    /// 构造方法
    /// </summary>
    public ZensaDexObjectTimer()
    {
        AutoStop = true;
    }


    #region 激活绑定

    private void Init()
    {
        // Throws if gameObject was never set. If the object is already active, the timer starts
        // updating at once instead of waiting for an enable event.
        if (gameObject == null)
        {
            throw new ArgumentNullException("GameObject", "GameObject不能为空");
        }

        _bridge = JDEnableDisableBridge.TryGetBridge(gameObject);
        _bridge.EnableEvent += OnEnable;
        _bridge.DisableEvent += OnDisable;
        _bridge.DestroyEvent += OnDestroy;

        if (gameObject.activeInHierarchy)
        {
            OnEnable();
        }
    }

    private void Clear()
    {
        if (_bridge != null)
        {
            _bridge.EnableEvent-=OnEnable;
            _bridge.DisableEvent-=OnDisable;
            _bridge.DestroyEvent-=OnDestroy;
            _bridge = null;
        }
    }

    private void OnEnable()
    {
        StartUpdate();
    }

    private void OnDisable()
    {
        if (AutoStop)
        {
            StopUpdate();
        }
    }

    private void OnDestroy()
    {
        StopUpdate();
    }

    #endregion

    #region timer总控

    /// <summary>
    /// 开始计时器
    /// </summary>
    private void StartUpdate()
    {
        // IsUpdating guards the manager, so repeated enable events or Start calls add the timer
        // only once.
        if (!IsUpdating)
        {
            IsUpdating = true;
            ZensaDexObjectTimerManager.Instance.Add(this);
        }
    }

    /// <summary>
    /// 停止计时器
    /// </summary>
    private void StopUpdate()
    {
        if (IsUpdating)
        {
            IsUpdating = false;
            ZensaDexObjectTimerManager.Instance.Remove(this);
        }
    }

    #endregion

    #region public method

    /// <summary>
    /// Update回调方法，可被重写修改定时器回调内容
    /// </summary>
    public virtual void Update()
    {
        if (Callback != null)
        {
            Callback();
        }

        // Only a positive Count is counted down, so -1 and also 0 keep the timer running until it
        // is stopped. With Count 3, the third Update brings _count to 0 and calls Stop.
        if (count > 0)
        {
            UpdateCount();
        }
    }

    /// <summary>
    /// 启动计时器
    /// </summary>
    public virtual void Start()
    {
        // Clear first removes any earlier subscriptions, so a second Start does not double the
        // event handlers.
        Clear();
        Init();
    }

    /// <summary>
    /// 重新开始计时
    /// </summary>
    public void Restart()
    {
        // Reset restores the remaining runs from Count before Start subscribes again; calling
        // Start alone keeps the current remainder.
        Reset();
        Start();
    }

    /// <summary>
    /// 重置计时器
    /// </summary>
    public virtual void Reset()
    {
        _count = Count;
    }

    /// <summary>
    /// 停止计时器
    /// </summary>
    public void Stop()
    {
        // Unlike a disable event, Stop also unsubscribes, so re-enabling the object does not
        // restart the timer; only Start does.
        StopUpdate();
        Clear();
    }

    //更新执行次数
    protected void UpdateCount()
    {
        if (_count > 0)
        {
            _count--;
            if (_count <= 0)
            {
                Stop();
            }
        }
    }

    #endregion

}
