/*
 * Tracks which function icons are unlocked, based on the icon-open table, the player level,
 * finished missions and the current map step. InitAllOnLoadingFinish fills UnLockList for the
 * current state without broadcasting, then subscribes to level-up and mission-reward events. Those
 * handlers add newly met icons and broadcast OnIconUnlock once per new id. An icon is considered
 * only once the map step reaches its open_step.
 */
using System.Collections.Generic;

/// <summary>
/// 图标开放表
/// </summary>
public class DataIconOpen
{
    public Dictionary<int, cfg_icon_open> Data { get; private set; }

    public cfg_icon_open GetData(int mtype)
    {
        cfg_icon_open tmpData;
        Data.TryGetValue(mtype, out tmpData);
        if (tmpData == null)
        {
            throw new KeyNotFoundException("Can't find the icon_open data, type = " + mtype);
        }
        return tmpData;
    }

    public void Init(Dictionary<int, cfg_icon_open> data)
    {
        Data = data;
    }
    
    /// <summary>
    /// 解锁功能图标后显示NEW标签
    /// </summary>
    public readonly HashSet<int> UnLockList = new HashSet<int>();
    public void InitAllOnLoadingFinish()
    {
        // Rebuilds the set from scratch; icons unlocked here are not broadcast, so only later
        // unlocks raise OnIconUnlock.
        UnLockList.Clear();

        CheckAllUnlockIcons();

        //注册事件，当玩家等级改变时
        EventCenter.Instance.PlayerLvUp.AddListener(() =>
        {
            // The handlers act on the instance held by Cfg.IconOpen, not on this one, and each
            // call of this method adds one more listener to each event.
            Cfg.IconOpen.CheckUnlockIconByLv(Singleton<PlayerInfo>.Instance.Info.ulevel);
        }); 
        EventCenter.Instance.MissionGotReward.AddListener((int mid) =>
        {
            Cfg.IconOpen.CheckUnlockIconByMid(mid);
        });
    }

    private void CheckUnlockIconByLv(int curLv)
    {
        var unlockList = ListPool<int>.Get();
        var curStep = WorldInfo.Inst.GetMapStepAfterSeason();
        foreach (var item in Data.Values)
        {
            if (item.open_step > curStep) continue;

            // Any required level at or below the current one unlocks, as in CheckAllUnlockIcons,
            // so a jump of several levels at once also covers the levels in between.
            if (curLv >= item.user_lv)
            {
                if (!UnLockList.Contains(item.id))
                {
                    UnLockList.Add(item.id);
                    unlockList.Add(item.id);
                }
            }
        }
        // Broadcasts only after the scan, so listeners see UnLockList already holding every icon
        // unlocked by this level.
        for (int i = 0; i < unlockList.Count; i++)
        {
            var id = unlockList[i];
            EventCenter.Instance.OnIconUnlock.Broadcast(id);
        }
        ListPool<int>.Release(unlockList);
    }

    private void CheckUnlockIconByMid(int curMid)
    {
        var unlockList = ListPool<int>.Get();
        var curStep = WorldInfo.Inst.GetMapStepAfterSeason();
        foreach (var item in Data.Values)
        {
            if (item.open_step > curStep) continue;

            // Only the exact mission just rewarded unlocks icons here; icons whose level
            // requirement is met are left to the level handler.
            if (curMid == item.mission_id)
            {
                if (!UnLockList.Contains(item.id))
                {
                    UnLockList.Add(item.id);
                    unlockList.Add(item.id);
                }

            }
        }
        for (int i = 0; i < unlockList.Count; i++)
        {
            var id = unlockList[i];
            EventCenter.Instance.OnIconUnlock.Broadcast(id);
        }
        ListPool<int>.Release(unlockList);
    }

    private void CheckAllUnlockIcons()
    {
        int curLv = Singleton<PlayerInfo>.Instance.Info.ulevel;
        MissionInfo missionInfo = Singleton<MissionInfo>.Instance;
        var curStep = WorldInfo.Inst.GetMapStepAfterSeason();
        foreach (var item in Data.Values)
        {
            if (item.open_step > curStep)
                continue;
            // Either condition is enough: a finished mission or a reached level; HashSet.Add
            // ignores ids already present.
            if (missionInfo.IsMissionFinished(item.mission_id) || curLv >= item.user_lv)
            {
                UnLockList.Add(item.id);
            }
        }
    }



    /// <summary>
    /// Whether it is unlocked
    /// </summary>
    public bool IsUnlock(int btnId)
    {
        return UnLockList.Contains(btnId);
    }

    public bool IsGildingMapStepEnough()
    {
        // Throws KeyNotFoundException if the table has no entry 49.
        return WorldInfo.Inst.GetMapStepAfterSeason() >= Data[49].open_step;
    }
}
