/*
 * Base class for per-activity objects. It holds the server record for one activity and looks up
 * title, description, priority, icon and no-end flag from config by the record's aid on every
 * access. InitInfo stores the record and retries the OnInited hook until it returns true. It then
 * runs InitUnique only when an avalue dictionary exists or is supplied. RemindMark combines the
 * time window with the overridable availability and daily-remind checks and broadcasts the result.
 * The nested reward type pushes non-empty ships, equipment and radars into the player's temporary
 * data.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 活动数据基类，用来扩展具体活动，实现特点的方法
/// </summary>
public class ActivityInfo
{
    public P_ActivityInfo _data;

    public int _aid
    {
        get { return _data.aid; }
    }

    public int _no_end
    {
        get { return Cfg.Act.GetData(_aid).no_end; }
    }

    public string _name
    {
        get { return Cfg.Act.GetData(_aid).act_title; }
    }

    public string _desc
    {
        get { return Cfg.Act.GetData(_aid).act_desc; }
    }

    public int _priority
    {
        get { return Cfg.Act.GetData(_aid).priority; }
    }

    public Sprite _icon
    {
        get { return JDResources.Load<Sprite>("Activity/" + Cfg.Act.GetData(_aid).icon); }
    }

    /// <summary>
    /// 活动剩余时间
    /// </summary>
    public long LeftTime
    {
        // Goes negative once server time passes endts. It is not clamped and not adjusted for
        // no-end activities.
        get { return _data.endts - TimeManager.ServerTimestamp; }
    }

    /// <summary>
    /// 需要展示在日历上的奖励道具
    /// </summary>
    public List<P_Item> ShowRewards { get { return Cfg.Act.GetShowRewards(_aid); }  }

    public bool Inited { get; protected set; }

    /// <summary>
    /// Used both for new instances and for updates to existing ones. The record is replaced each
    /// time, but OnInited is called again only while Inited is still false.
    /// </summary>
    public void InitInfo(P_ActivityInfo data)
    {
        _data = data;

        if (!Inited)
        {
            Inited = OnInited();
        }

        if (data.avalue == null)
        {
            if (data.IsDuration())   // 当活动没有avalue，但是经判断在显示时间范围内时， 补齐avalue
            {
                data.avalue = new Dictionary<string, object>();
            }
            else
            {
                // Without avalue and outside the window, InitUnique is skipped, so it is not
                // reached from here with a null avalue.
                return;
            }
        }

        InitUnique();
    }

    public virtual bool OnInited()
    {
        return true;
    }

    public virtual void OnRemove()
    {

    }

    public virtual void InitUnique()
    {

    }

    public virtual bool IfRefreshOnPush(int opcode)
    {
        return false;
    }

    /// <summary>
    /// 活动是否开启 后端以startts(开始时间)和endts(结束时间)两个时间戳来控制活动的显示
    /// </summary>
    /// <returns></returns>
    public bool IsDuration()
    {
        // When no_end is 1 only the start counts: startts=100, endts=200, now=300 still gives
        // true. Otherwise both bounds are inclusive: now=200 is true, 201 is false.
        if (_no_end == 1)
        {
            return TimeManager.ServerTimestamp >= _data.startts;
        }
        return TimeManager.ServerTimestamp >= _data.startts && TimeManager.ServerTimestamp <= _data.endts;
    }

    /// <summary>
    /// 引导-检查活动任务达成情况
    /// </summary>
    /// <returns></returns>
    public virtual bool IsAvaliable()
    {
        return false;
    }

    /// <summary>
    /// 是否需要每小时拉取一次活动数据
    /// </summary>
    /// <param name="hour"></param>
    public virtual bool IfUpdateAtHour(int hour)
    {
        return false;
    }

    public void RemindMark()
    {
        // The flag is true only inside the time window and when the activity is either completable
        // or owes a daily reminder. ActivityManager's listener uses it to add or drop the
        // activity's priority entry.
        EventCenter.Instance.RemindActivity.Broadcast(_data.aid, IsDuration() && (IsAvaliable() || DoDailyRemind()));
    }

    public bool DoDailyRemind() { return NeedDailyRemind() && IsDailyRemind; }
    public virtual bool NeedDailyRemind() { return false; }
    /// <summary>
    /// Maps onto enter_act, where 0 means the daily reminder is still pending. Setting false writes
    /// 1.
    /// </summary>
    public bool IsDailyRemind
    {
        get { return _data.enter_act == 0; }
        set
        {
            _data.enter_act = value ? 0 : 1;
        }
    }

    public virtual bool ShowInCalendar()
    {
        return true;
    }

    /// <summary>
    /// 奖励数据类型
    /// </summary>
    public class P_ActCommonReward : IProtocolPostprocess
    {
        public List<P_Item3> get_items;
        public P_ShipInfo[] get_ships;
        public P_ShipEquip[] get_equips;
        public P_RadarInfo[] get_radars;

        /// <summary>
        /// Each list is skipped when null or when no Uinfo instance exists, and empty entries are
        /// filtered one by one.
        /// </summary>
        public void OnToObject()
        {
            if (get_ships != null && Uinfo.Instance != null)
            {
                for (int i = 0; i < get_ships.Length; i++)
                {
                    var item = get_ships[i];
                    if (!item.IsEmpty())
                    {
                        Uinfo.Instance.Temp.PushShipInfo(item);
                    }
                }
            }
            if (get_equips != null && Uinfo.Instance != null)
            {
                for (int i = 0; i < get_equips.Length; i++)
                {
                    var item = get_equips[i];
                    if (!item.IsEmpty())
                    {
                        Uinfo.Instance.Temp.PushEquipInfo(item);
                    }
                }
            }
            if (get_radars != null && Uinfo.Instance != null)
            {
                for (int i = 0; i < get_radars.Length; i++)
                {
                    var item = get_radars[i];
                    if (!item.IsEmpty())
                    {
                        Uinfo.Instance.Temp.PushRadarInfo(item);
                    }
                }
            }
        }
    }
}
