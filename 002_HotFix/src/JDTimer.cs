using UnityEngine;

/// <summary>
/// Measures time for code that runs every frame: PerSecond is true once a whole second has
/// passed, AnyTime once a given delay has passed since the last true. Time type 0 is real time,
/// 1 is game time, which follows Time.timeScale (battles).
/// </summary>
public class JDTimer
{
    private readonly int _timeType;
    private float _last;

    /// <summary>
    /// Whole seconds counted by the last true PerSecond; the fraction is kept for the next one.
    /// </summary>
    public int DeltaTime { get; private set; }

    public JDTimer(int timeType = 0)
    {
        _timeType = timeType;
        Clear();
    }

    private float Now
    {
        get { return _timeType == 1 ? Time.time : Time.unscaledTime; }
    }

    public void Clear()
    {
        _last = Now;
        DeltaTime = 0;
    }

    public bool PerSecond()
    {
        var passed = Now - _last;
        if (passed < 1)
        {
            return false;
        }
        DeltaTime = (int)passed;
        _last += DeltaTime;
        return true;
    }

    public bool AnyTime(float seconds)
    {
        if (Now - _last < seconds)
        {
            return false;
        }
        _last = Now;
        return true;
    }
}
