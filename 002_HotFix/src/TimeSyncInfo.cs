/*
 * Checks the client's server clock against the server once per server hour. Refresh sets the last
 * checked timestamp. After loading, UpdateSecond runs on each TimeManager tick; it skips while a
 * request is pending or a backoff is counting down, and sends a check once the hour has changed
 * since the last check.
 */
using System;

/// <summary>
/// 定期校准服务器时间
/// </summary>
public class TimeSyncInfo : Singleton<TimeSyncInfo>
{
    private long _lastCheckTs;
    private bool _syncLock;
    private int _delay;
    /// <summary>
    /// Multiplier for the backoff after res 2: waits grow as 4, 8, 12 ticks and reset to 1 on any
    /// other result.
    /// </summary>
    private int _delayCount = 1;

    public void Refresh(Action onFinish)
    {
        _syncLock = true;
        Rpc.Send<P_TimeCheckInfo>("getLastCorrectTs", null, delegate(P_TimeCheckInfo data)
        {
            _syncLock = false;
            _lastCheckTs = data.ts;
            onFinish?.Invoke();
        });
    }

    public override void OnLoadingFinish()
    {
        TimeManager.Instance.TimePassSecond += UpdateSecond;
    }

    private void UpdateSecond(long svcTs)
    {
        if (_syncLock)
        {
            return;
        }

        if (_delay > 0)
        {
            _delay--;
            return;
        }
        long curSvcTs = svcTs;
        if (!NeedCheck(_lastCheckTs, curSvcTs))
        {
            return;
        }

        _syncLock = true;
        // _syncLock stays set until the reply arrives, so ticks in between send nothing. On the
        // reply, res 1 accepts the time and broadcasts the new hour, and res 2 backs off. Anything
        // else re-syncs TimeManager and unlocks only when that finishes.
        Rpc.Send<P_TimeCheckInfo>("checkServerTime", Json.ToJsonString(curSvcTs), delegate(P_TimeCheckInfo data)
        {
            if (data.res == 1)
            {
                _syncLock = false;
                _lastCheckTs = data.ts;
                var now = TimeManager.ToServerDateTime(data.ts);
                EventCenter.Instance.ServerRefreshHour.Broadcast(now.Hour);
                _delayCount = 1;
            }
            else if(data.res == 2)
            {
                _syncLock = false;
                _delay = 4 * _delayCount;
                _delayCount++;
            }
            else
            {
                TimeManager.Instance.Refresh(() =>
                {
                    _syncLock = false;
                });
                _delayCount = 1;
            }
        });
    }

    /// <summary>
    /// Equal timestamps never trigger a check. Otherwise a check is due when the two fall in
    /// different server hours, as with 10:59 and 11:00.
    /// </summary>
    private bool NeedCheck(long lastTs, long curTs)
    {
        if (curTs == lastTs)
        {
            return false;
        }
        var d1 = TimeManager.ToServerDateTime(lastTs);
        var d2 = TimeManager.ToServerDateTime(curTs);
        return d1.Hour != d2.Hour;
    }
}

public class P_TimeCheckInfo
{
    public int res;
    public long ts;
}
