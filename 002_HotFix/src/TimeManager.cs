using System;
using UnityEngine;

/// <summary>
/// 服务器时间。Server time is the local clock plus the offset taken from the server's reply;
/// timestamps are seconds since 1970 (UTC), shown in the server's time zone.
/// </summary>
public class TimeManager : MonoBehaviour
{
    private static TimeManager _instance;

    /// <summary>
    /// Server time minus local time, in seconds; 0 until the first Refresh.
    /// </summary>
    private static long _offset;

    /// <summary>
    /// The server's time zone, in hours east of UTC.
    /// </summary>
    public static int svcTimeZone;

    /// <summary>
    /// Fired every frame with the server timestamp.
    /// </summary>
    public Action<long> TimePass;

    /// <summary>
    /// Fired once for each new server second with the server timestamp.
    /// </summary>
    public Action<long> TimePassSecond;

    private long _lastSecond;

    /// <summary>
    /// Creates a persistent manager on first access, again after Destroy.
    /// </summary>
    public static TimeManager Instance
    {
        get
        {
            if (_instance == null)
            {
                GameObject go = new GameObject("TimeManager");
                _instance = go.AddComponent<TimeManager>();
                DontDestroyOnLoad(go);
            }
            return _instance;
        }
    }

    public static long ServerTimestamp
    {
        get { return DateTimeOffset.UtcNow.ToUnixTimeSeconds() + _offset; }
    }

    public static DateTime ServerDateTime
    {
        get { return ToServerDateTime(ServerTimestamp); }
    }

    /// <summary>
    /// The wall-clock time of a server timestamp in the server's zone, e.g. 0 with zone 8 gives
    /// 1970-01-01 08:00.
    /// </summary>
    public static DateTime ToServerDateTime(long ts)
    {
        return DateTime.UnixEpoch.AddSeconds(ts + 3600L * svcTimeZone);
    }

    /// <summary>
    /// Asks the server for its time and zone and keeps the difference to the local clock.
    /// </summary>
    public void Refresh(Action onFinish = null)
    {
        Rpc.Send<P_ServerTime>("getServerTime", Json.ToJsonString(), data =>
        {
            SetServerTime(data.ts, data.time_zone);
            onFinish?.Invoke();
        });
    }

    public static void SetServerTime(long ts, int timeZone)
    {
        _offset = ts - DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        svcTimeZone = timeZone;
    }

    void Update()
    {
        long ts = ServerTimestamp;
        TimePass?.Invoke(ts);
        if (ts != _lastSecond)
        {
            _lastSecond = ts;
            TimePassSecond?.Invoke(ts);
        }
    }

    /// <summary>
    /// On logout: drops every listener and the manager itself.
    /// </summary>
    public void Destroy()
    {
        TimePass = null;
        TimePassSecond = null;
        _instance = null;
        Destroy(gameObject);
    }
}

public static class TimeManagerExtension
{
    public static DateTime ToServerDateTime(this long ts)
    {
        return TimeManager.ToServerDateTime(ts);
    }
}

public class P_ServerTime
{
    public long ts;
    public int time_zone;
}
