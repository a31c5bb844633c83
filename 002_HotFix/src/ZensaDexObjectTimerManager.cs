/*
 * Runs per-frame updates for a list of ZensaDexObjectTimer objects through a lazily created
 * singleton, and keeps one pool for each kind of timer. Callers take a timer from GetTimer with a
 * pool index, register it with Add, and drive everything by calling Update each frame. Removal is
 * deferred: Remove only raises a flag. The next Update then sweeps out every timer that is no
 * longer updating, returns to its pool only those marked IsRecycle, and updates the rest.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 定时器
/// </summary>
public class ZensaDexObjectTimerManager
{
    public static ZensaDexObjectTimerManager Instance
    {
        get
        {
            if (_inst == null)
            {
                _inst = new ZensaDexObjectTimerManager();
            }
            return _inst;
        }
    }

    /// <summary>
    /// After Destroy, the next Instance access builds a new manager with new pools and an empty
    /// list.
    /// </summary>
    public static void Destroy()
    {
        if (_inst != null)
        {
            _inst.Clear();
            _inst = null;
        }
    }

    private static ZensaDexObjectTimerManager _inst;
    private readonly List<ZensaDexObjectTimer> _timer_list = new List<ZensaDexObjectTimer>();
    private bool shouldCheckRemove;
    private readonly ObjectPool<ZensaDexObjectTimer>[] timerPools;
    
    private ZensaDexObjectTimerManager()
    {
        // Two pools, indexed by the constants below: one for plain timers and one for interval
        // timers.
        timerPools = new ObjectPool<ZensaDexObjectTimer>[2];
        timerPools[ZensaDexObjectTimerIndex] =
            new ObjectPool<ZensaDexObjectTimer>(CreateZensaDexObjectTimer, null, OnRecycleTimer);
        timerPools[ZensaDexObjectIntervalTimerIndex] = new ObjectPool<ZensaDexObjectTimer>(CreateZensaDexObjectIntervalTimer, null,
            OnRecycleTimer);
    }

    private ZensaDexObjectIntervalTimer CreateZensaDexObjectIntervalTimer()
    {
        return new ZensaDexObjectIntervalTimer();
    }

    private ZensaDexObjectTimer CreateZensaDexObjectTimer()
    {
        return new ZensaDexObjectTimer();
    }

    /// <summary>
    /// Restores the defaults on a timer being recycled: no object or callback, Count -1, IsRecycle
    /// false and AutoStop true.
    /// </summary>
    private void OnRecycleTimer(ZensaDexObjectTimer timer)
    {
        timer.gameObject = null;
        timer.Callback = null;
        timer.Count = -1;
        timer.IsRecycle = false;
        timer.AutoStop = true;
    }

    /// <summary>
    /// index must be ZensaDexObjectTimerIndex or ZensaDexObjectIntervalTimerIndex; any other value
    /// is outside the array.
    /// </summary>
    public ZensaDexObjectTimer GetTimer(GameObject gameObject, int index)
    {
        ZensaDexObjectTimer timer = timerPools[index].Get();
        timer.gameObject = gameObject;
        return timer;
    }
    
    private void RecycleTimer(ZensaDexObjectTimer timer) 
    {
        int index = ZensaDexObjectTimerIndex;
        // The pool is chosen by runtime type, so an interval timer returns to the interval pool
        // whichever index it was taken with.
        if (timer is ZensaDexObjectIntervalTimer)
        {
            index = ZensaDexObjectIntervalTimerIndex;
        }
        timerPools[index].Push(timer);
    }

    public const int ZensaDexObjectTimerIndex = 0;
    public const int ZensaDexObjectIntervalTimerIndex = 1;
    
    public void Update()
    {
        if (shouldCheckRemove)
        {
            // The sweep runs before the updates, so timers flagged earlier are dropped first.
            _timer_list.RemoveAll(ShouldRemoveTimer);
            shouldCheckRemove = false;
        }

        // size is read once, so timers added during this loop are not updated until the next call.
        for (int i = 0, size = _timer_list.Count; i < size; i++)
        {
            _timer_list[i].Update();
        }
    }

    private bool ShouldRemoveTimer(ZensaDexObjectTimer timer)
    {
        // A timer that has stopped but is not marked IsRecycle still leaves the list, without
        // going back to a pool.
        if (!timer.IsUpdating)
        {
            if (timer.IsRecycle)
            {
                RecycleTimer(timer);
            }

            return true;
        }

        return false;
    }

    public void Add(ZensaDexObjectTimer timer)
    {
        // A timer stopped and started again before the next sweep still stands in the list.
        if (!_timer_list.Contains(timer))
        {
            _timer_list.Add(timer);
        }
    }

    public void Remove(ZensaDexObjectTimer timer)
    {
        // The argument is not used; the next sweep drops every timer whose IsUpdating is false.
        shouldCheckRemove = true;
    }

    private void Clear()
    {
        _timer_list.Clear();
    }
}
