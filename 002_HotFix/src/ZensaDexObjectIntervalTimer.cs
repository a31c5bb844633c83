/*
 * A timer variant that passes Update on to the base callback only once Time.time has moved past a
 * target time. It then sets the next target _interval seconds from that moment. Started at 10.0
 * with interval 0.5, it fires on the first frame after 10.5.
 */
using UnityEngine;

public class ZensaDexObjectIntervalTimer : ZensaDexObjectTimer
{
    internal float _interval; 
    private float _target_time;

    public static ZensaDexObjectIntervalTimer Create(GameObject gameObject)
    {
        return new ZensaDexObjectIntervalTimer {gameObject = gameObject};
    }

    /// <summary>
    /// 构造方法
    /// </summary>
    public ZensaDexObjectIntervalTimer()
    {
        _interval = 0f;
        _target_time =0f;
    }

    public override void Update()
    {
        if (Time.time > _target_time)
        {
            _target_time = Time.time + _interval;
            base.Update();
        }
    }

    public override void Start()
    {
        _target_time = Time.time + _interval;
        base.Start();
    }

    public void Reset(float interval, System.Action callback)
    {
        _interval = interval;
        Callback = callback;
        _target_time = Time.time + _interval;
    }
}
