/*
 * Tracks daily online time when the server enables the prevention flag, and raises a warning
 * dialog at fixed thresholds. After loading finishes, it reads the saved state from PlayerPrefs
 * and hooks the per-second tick. Each tick adds online time or, during a forced rest, removes rest
 * time, and a new day resets both. The state is saved every five ticks, on step changes and on
 * logout. It lives in one P_AntiAddiction, stored as JSON under one key.
 */
using System;
using LitJson;
using UnityEngine;
using UnityEngine.Events;


public class AntiAddiction : Singleton<AntiAddiction>
{
    public const string KeyAntiAddiction = "KEY_ANTI_ADDC";
    private bool enable;
    public P_AntiAddiction info { get; private set; }
    public int curStep { get; private set; }

    /// <summary>
    /// Ticks left until the next periodic save; reset to 5 after each save.
    /// </summary>
    private int writeCD = 5;
    /// <summary>
    /// Skips the first tick handled after creation; it is never set again.
    /// </summary>
    private int delay = 1; 
    public AntiAddiction()
    {
        InitEvent();
    }

    private void InitEvent()
    {
        EventCenter.Instance.LoadingFinish.AddListener(() =>
        {
            var serverInfo = Singleton<ServerInfoOpen>.Instance.Info;
            enable = serverInfo.prevent_addiction == 1;
            if (enable)
            {
                ReadPlayerPrefs();
                // Removing before adding keeps repeated loading events from subscribing the
                // handler twice.
                TimeManager.Instance.TimePassSecond -= OnUpdateSecond;
                TimeManager.Instance.TimePassSecond += OnUpdateSecond;
            }
        });
        EventCenter.Instance.Logout.AddListener(WritePlayerPrefs);
    }

    private void ReadPlayerPrefs()
    {
        string str = PlayerPrefs.GetString(KeyAntiAddiction, "");
        if (string.IsNullOrEmpty(str))
        {
            info = new P_AntiAddiction();
        }
        else
        {
            try
            {
                info = JsonMapper.ToObject<P_AntiAddiction>(str);
            
            }
            catch (Exception)
            {
                 info = new P_AntiAddiction();
            }
        }

        // A new day clears online and rest time. On the same day, rest already served while
        // offline is subtracted: a restTime of 1800 saved 600 seconds ago becomes 1200, and it
        // never goes below 0.
        if (!IsSameDay(info.ts, TimeManager.ServerTimestamp))
        {
            info.olTime = 0;
            info.restTime = 0;
            info.ts = TimeManager.ServerTimestamp;
            curStep = 0;
        }
        else
        {
            curStep = GetStep(info.olTime);
            if (info.restTime > 0)
            {
                info.restTime = info.restTime - (int)(TimeManager.ServerTimestamp - info.ts);
                info.restTime = Math.Max(0, info.restTime);
                info.ts = TimeManager.ServerTimestamp;
            }
        }
    }

    private void WritePlayerPrefs()
    {
        if (enable)
        {
            PlayerPrefs.SetString(KeyAntiAddiction, JsonMapper.ToJson(info));
        }
    }

    private void OnUpdateSecond(long ts)
    {
        if (!enable)
        {
            return;
        }

        if (info == null)
        {
            return;
        }

        if (delay > 0)
        {
            --delay;
            return;
        }

        if (!IsSameDay(ts, info.ts))
        {
            info.ts = ts;
            info.olTime = 0;
            info.restTime = 0;
        }
        else
        {
            info.ts = ts;
            if (info.restTime > 0)
            {
                --info.restTime;
            }
            else
            {
                // Online time only grows while no rest is pending.
                info.olTime++;
            }
        }
        var step = GetStep(info.olTime);
        if (step != curStep)
        {
            curStep = step;
            // Reaching step 6 (an olTime of 43200) starts a rest of 1800.
            if (curStep >= 6)
            {
                info.restTime = 1800; 
            }
            ShowStep(step);
            WritePlayerPrefs();
        }

        // While rest remains, the warning is reopened on every tick if the player has closed it.
        if (info.restTime > 0)
        {
            if (!DialogManager.IsDialogShown("_D_AntiAddiction"))
            {
                ShowStep(curStep);
            }
        }

        writeCD--;
        if (writeCD <= 0)
        {
            writeCD = 5;
            WritePlayerPrefs();
        }
    }

    private bool IsSameDay(long ts1, long ts2)
    {
        // Two stamps a full day or more apart are never the same day. Otherwise the server
        // calendar day decides, so 23:59 and 00:01 on the next day differ.
        if (Math.Abs(ts1 - ts2) >= 24 * 3600)
        {
            return false;
        }

        if (TimeManager.ToServerDateTime(ts1).DayOfYear != TimeManager.ToServerDateTime(ts2).DayOfYear)
        {
            return false;
        }

        return true;
    }

    private int GetStep(long totalTime)
    {
        // Below 28800 the step is 0. From there it is the count of whole 7200 blocks, so 28800
        // gives 4, 36000 gives 5 and 43200 gives 6.
        if (totalTime < 28800)
        {
            return 0;
        }

        return (int)(totalTime/7200); 
    }

    private void ShowStep(int step)
    {
        // Every step above 0 opens the same warning dialog.
        switch (step)
        {
            case 0:
                break;
            case 1:
            case 2:
            case 3:
                DialogManager.Show<_D_AntiAddiction>().ShowWaring();
                break;
            case 4:
                DialogManager.Show<_D_AntiAddiction>().ShowWaring();
                break;
            case 5:
                DialogManager.Show<_D_AntiAddiction>().ShowWaring();
                break;
            case 6:
                DialogManager.Show<_D_AntiAddiction>().ShowWaring();
                break;
            default:
                DialogManager.Show<_D_AntiAddiction>().ShowWaring();
                break;
        }
    }

}

/// <summary>
/// Saved state: ts is the server timestamp of the last update, olTime the online time counted that
/// day, and restTime the rest remaining.
/// </summary>
public class P_AntiAddiction
{
    public long ts;
    public int olTime;
    public int restTime;
}
