using System;
using System.Collections.Generic;

/// <summary>
/// 活动管理器，负责管理所有的活动相关数据，以及触发相关的通知等等
/// </summary>
public class ActivityManager : Singleton<ActivityManager>
{
    private EventCenter _eventCenter;

    private UpdateManager _updateMgr;

    private List<ActivityInfo> _activityList = new List<ActivityInfo>();
    private List<ActivityInfo> _futureList = new List<ActivityInfo>();

    private Dictionary<int, int> _actPriorities = new Dictionary<int, int>();

    public Action DoOnLoadingFinish;

    public override void Begin()
    {
        InitRef();
        InitListener();
    }

    private void InitRef()
    {
        _eventCenter = EventCenter.Instance;
        _updateMgr = UpdateManager.Instance;
    }

    public override void OnLoadingFinish()
    {
        if (DoOnLoadingFinish != null)
        {
            DoOnLoadingFinish();
        }
    }

    private void InitListener()
    {
        _eventCenter.AddPushListener(new[] { 2043, 2047 }, (opcode, msg) => {
            int aid = Convert.ToInt32(msg);
            RequestUpdateActivityById(aid);
        });
        
        _eventCenter.AddPushListener(2044, (opcode, msg) => {
            Refresh(null);
        });

        _eventCenter.AddPushListener(2030, (opcode, msg) => {
            for (int i = 0; i < _activityList.Count; i++)
            {
                var info = _activityList[i];
                if (info.IfRefreshOnPush(opcode))
                {
                    ActivityManager.Instance.RequestUpdateActivityById(info._aid);
                }
            }
        });

        _eventCenter.SocketReconnected.AddListener(() => {
            Refresh(null);
        });

        _eventCenter.ServerRefreshHour.AddListener(UpdateAllActAtTheHour);

        _eventCenter.RemindActivity.AddListener((aid, isRed) => 
        {
            if (isRed)
            {
                AddActPriority(aid, true);
            }
            else
            {
                RemoveActPriority(aid, true);
            }
        });
    }

    public bool IsActDuration(Act act)
    {
        return IsActDuration((int)act);
    }

    public bool IsActDuration(int actId)
    {
        ActivityInfo act = GetActivityInfo(actId);
        return act != null && act.IsDuration();
    }

    /// <summary>
    /// 是不是普通活动
    /// </summary>
    /// <returns></returns>
    public bool IsNoticeNormal(int aid)
    {
        return aid != 2068 && aid != 2066 && aid != ActivityID.PlanetContend && aid != 2105;
    }

    public void UpdateAllActAtTheHour(int hour)
    {
        for (int i = 0; i < _activityList.Count; i++)
        {
            var info = _activityList[i];
            if (info.IfUpdateAtHour(hour))
            {
                RequestUpdateActivityById(info._aid);
            }
        }
    }

    public bool IsActivityAvailable(ActivityInfo config)
    {
        return config.IsDuration() && (config.IsAvaliable() || config.DoDailyRemind());
    }

    public bool IsActivityAvailable(int aid)
    {
        ActivityInfo act = GetActivityInfo(aid);
        if (act == null)
        {
            return false;
        }
        return act.IsDuration() && act.IsAvaliable();
    }


    private void Init(ActivitiesData data)
    {
        InitActivityData(data);

        TriggerActivityUpdate();
    }


    private void SetInfo(P_ActivityInfo actInfo, List<ActivityInfo> list)
    {
        for (int i = list.Count - 1; i >= 0; --i)
        {
            if (list[i]._aid == actInfo.aid)
            {
                list[i].InitInfo(actInfo);
            }
        }
    }

    private bool Exist(P_ActivityInfo actInfo, List<ActivityInfo> list)
    {
        for (int i = list.Count - 1; i >= 0; --i)
        {
            if (list[i]._aid == actInfo.aid)
            {
                return true;
            }
        }
        return false;
    }

    private bool Exist2(int aid, List<P_ActivityInfo> in_act)
    {
        for (int i = in_act.Count - 1; i >= 0; --i)
        {
            if (in_act[i].aid == aid)
            {
                return true;
            }
        }
        return false;
    }

    private void Clean(List<P_ActivityInfo> nowInAct, List<ActivityInfo> beforeInAct)
    {
        for (int i =  beforeInAct.Count - 1; i >= 0; --i)
        {
            var beforeInfo = beforeInAct[i];
            if (!Exist2(beforeInfo._aid, nowInAct))
            {
                beforeInAct.RemoveAt(i);
                beforeInfo.OnRemove();
                RemoveActPriority(beforeInfo._aid);
                EventCenter.Instance.ActivityOverdue.Broadcast(beforeInfo._aid);
            }
        }
    }

    private void InitActivityData(ActivitiesData data)
    {
        Clean(data.in_act, _activityList);

        long now = TimeManager.ServerTimestamp;
        OdysseyInfo.ClearActInfo();
        foreach (P_ActivityInfo item in data.in_act)
        {
            try
            {
                if (item.now <= 0)
                {
                    item.now = now;
                }
                if (item.aid == 2065)
                {
                    Singleton<FissionSpaceStationInfo>.Instance.InitActInfo(item);
                }
                else if (item.aid == 2001)
                {
                    OdysseyInfo.InitActInfo(item, null);
                }
                else
                {
                    SetInfo(item, _activityList);
                    if (!Exist(item, _activityList))
                    {
                        ActivityInfo actInfo = CreateActivityInfoIns(item.aid);
                        _activityList.Add(actInfo);
                        actInfo.InitInfo(item);
                        if (actInfo.Inited)
                        {
                            actInfo.RemindMark();
                            AddEventRemind(actInfo);
                        }
                        else
                        {
                            _activityList.Remove(actInfo);
                        }
                        if (actInfo.IsAvaliable() || actInfo.DoDailyRemind())
                        {
                            AddActPriority(item.aid);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                PrintException(e);
                e.ShowAlert(null, true, true);
            }
        }

        _futureList.Clear();
        foreach (P_ActivityInfo item in data.future_act)
        {
            try
            {
                if (item.now <= 0)
                {
                    item.now = now;
                }
                if (item.aid == 2001)
                {
                    OdysseyInfo.InitActInfo(item, null);
                }
                else
                {
                    ActivityInfo actInfo = CreateActivityInfoIns(item.aid);
                    actInfo.InitInfo(item);
                    _futureList.Add(actInfo);
                }
            }
            catch (Exception e)
            {
                PrintException(e);
                e.ShowAlert(null, true, true);
            }
        }
    }


    private void PrintException(Exception e)
    {
#if _Debug_Log
        UnityEngine.Debug.LogException(e);
        UnityEngine.Debug.Log("==============="+e.StackTrace);
#endif
    }

    /// <summary>
    /// 增加一个红点标记的定时事件，在活动开启或者结束的时候通知更新
    /// </summary>
    /// <param name="actInfo"></param>
    private void AddEventRemind(ActivityInfo actInfo)
    {
        if (actInfo._data.startts > TimeManager.ServerTimestamp)
        {
            _updateMgr.AddEvent(actInfo._data.startts, actInfo.RemindMark);
        }

        if (actInfo._no_end != 1)
        {
            _updateMgr.AddEvent(actInfo._data.endts, actInfo.RemindMark);
        }
    }

    /// <summary>
    /// 因为一些不可描述的原因，不得不手动刷新一次界面
    /// </summary>
    private void TriggerActivityUpdate()
    {
        _eventCenter.UpdateAllActivity.Broadcast();
    }

    public List<ActivityInfo> GetActivityList()
    {
        return _activityList;
    }

    public List<ActivityInfo> GetFutureActivityList()
    {
        return _futureList;
    }

    public ActivityInfo GetActivityInfo(int id)
    {
        for (int i = 0; i < _activityList.Count; i++)
        {
            ActivityInfo info = _activityList[i];
            if (info._aid == id)
                return info;
        }
        return null;
    }

    public ActivityInfo GetFutureActivityInfo(int id)
    {
        for (int i = 0; i < _futureList.Count; i++)
        {
            ActivityInfo info = _futureList[i];
            if (info._aid == id)
                return info;
        }
        return null;
    }

    public bool IsActivityEnable(int actId)
    {
        foreach (ActivityInfo item in _activityList)
        {
            if (item._aid == actId)
            {
                return item.IsDuration();
            }
        }
        return false;
    }

    /// <summary>
    /// 根据aid获取对应的活动数据实现类
    /// 方法并不直观
    /// 特例用名字替换aid
    /// </summary>
    public static ActivityInfo CreateActivityInfoIns(int aid)
    {
        Type type;
        string className = GetClassName(aid);
        if (!string.IsNullOrEmpty(className))
        {
            type = Type.GetType("ActInfo_" + className);
            if (type == null)
            {
                throw new Exception("can't find type named ActInfo_" + className);
            }
        }
        else
        {
            type = Type.GetType("ActInfo_" + aid);
            if (type == null)
            {
                throw new Exception("can't find type named ActInfo_" + aid);
            }
        }
        return (ActivityInfo)Activator.CreateInstance(type);
    }

    public static string GetClassName(int aid)
    {
        if ((aid >= 2010 && aid <= 2016) || aid == 2052)
        {
            return "ActivityDouble";
        }
        if (aid == 2049)
        {
            return "ActivityDouble";
        }

        if (aid >= 2020 && aid <= 2029 || aid == 2065)
        {
            return "ActivityRank";
        }

        if (aid == 2050)
        {
            return "ActivityRank2";
        }

        if (aid == 2053)
        {
            return "ActivityStatic";
        }

        if (aid == 0)
        {
            return "CalendarTab";
        }

        return string.Empty;
    }

    public void Refresh(Action callback)
    {
        Rpc.SendWithTouchBlocking<ActivitiesData>("getActList", null, (data) => {
            Init(data);
            if (callback != null)
            {
                callback();
            }
        });
    }

    public void RequestUpdateActivityById(int aid, Action callback = null)
    {
        string jsonStr = Json.ToJsonString(new object[] { aid });

        Rpc.Send<P_ActivityInfo>("getActDetail", jsonStr, (data) => 
        {
            if (data.now <= 0)
            {
                data.now = TimeManager.ServerTimestamp;
            }
            
            if (data.aid == 2065)
            {
                Singleton<FissionSpaceStationInfo>.Instance.InitActInfo(data);
                return;
            }
            
            if (data.aid == 2001)
            {
                OdysseyInfo.InitActInfo(data, callback);
                return;
            }
            
            ActivityInfo actInfo = GetActivityInfo(data.aid);
            if (actInfo != null)
            {
                if (data.IsDuration())
                {
                    actInfo.InitInfo(data);
                    _eventCenter.UpdateActivityUI.Broadcast(aid);
                    _eventCenter.RemindActivity.Broadcast(aid, actInfo.IsAvaliable() || actInfo.DoDailyRemind());
                    if (callback != null)
                    {
                        callback();
                    }
                }
                else
                {
                    if (data.IsNotStart())
                    {
                        return;
                    }
                    if (RemoveActivityInfo(data.aid))
                    {
                        _eventCenter.ActivityOverdue.Broadcast(data.aid);
                        TriggerActivityUpdate();
                    }
                }
            }
            else
            {
                if (data.IsEnd())
                {
                    return;
                }
                actInfo = CreateActivityInfoIns(data.aid);
                actInfo.InitInfo(data);
                if (actInfo.Inited)
                {
                    if (actInfo.IsDuration())
                    {
                        _activityList.Add(actInfo);
                    }
                    else
                    {
                        _futureList.Add(actInfo);
                    }
                    actInfo.RemindMark();
                    AddEventRemind(actInfo);
                }
            }
            

        }, null, true);
    }

    public bool RemoveActivityInfo(int aid)
    {
        for (int i = 0; i < _activityList.Count; i++)
        {
            ActivityInfo info = _activityList[i];
            if (info._aid == aid)
            {
                _activityList.RemoveAt(i);
                info.OnRemove();
                if (_actPriorities.ContainsKey(aid))
                {
                    _actPriorities.Remove(aid);
                }
                return true;
            }
        }
        return false;
    }

    public int GetPriorityRemindActivity()
    {
        int actId = 0;
        int priority = 0;
        foreach (var item in _actPriorities)
        {
            if (actId == 0 || priority < item.Value)
            {
                actId = item.Key;
                priority = item.Value;
            }
        }
        return actId;
    }

    private void AddActPriority(int aid, bool ignoreIfExist = false)
    {
        if (!_actPriorities.ContainsKey(aid))
        {
            _actPriorities.Add(aid, 0);
        }
        else if (ignoreIfExist)
        {
            return;
        }

        _actPriorities[aid] = Cfg.Act.GetData(aid).priority;
        EventCenter.Instance.UpdateActPriority.Broadcast(aid);
    }

    private void RemoveActPriority(int aid, bool ignoreIfExist = false)
    {
        if (_actPriorities.ContainsKey(aid))
        {
            _actPriorities.Remove(aid);
        }
        else if (ignoreIfExist)
        {
            return;
        }
        EventCenter.Instance.UpdateActPriority.Broadcast(aid);
    }

    public void ReduceActPriority(int aid)
    {
        if (_actPriorities.ContainsKey(aid))
        {
            _actPriorities[aid] -= 1000;
        }
        EventCenter.Instance.UpdateActPriority.Broadcast(aid);
    }

    public int GetActPriority(int aid)
    {
        if (_actPriorities.ContainsKey(aid))
        {
            return _actPriorities[aid];
        }
        return 0;
    }

    public BehaviorNode DoLoginFlowChain()
    {
        if (!Cfg.IconOpen.IsUnlock(9))
        {
            return null;
        }

        if (!IsActivityEnable(ActivityID.EveryDaySignIn))
        {
            return null;
        }

        var act = (ActInfo_2058)GetActivityInfo(ActivityID.EveryDaySignIn);
        if (act.HasRemind)
        {
            return null;
        }

        if (act.IsDuration() && act.IsAvaliable())
        {
            return new G_DailySignIn(-1, "");
        }
        return null;
    }

    public class G_DailySignIn : GuideFlow
    {
        public G_DailySignIn(int mid, string str) : base(mid, str) { }

        protected override void Start()
        {
            DialogManager.Show<_D_ActCalendar>().OnShow(ActivityID.EveryDaySignIn);
        }

        public override void Update()
        {
            if (!DialogManager.IsDialogShown<_D_ActCalendar>())
            {
                OnFinish();
            }
        }
    }
}
