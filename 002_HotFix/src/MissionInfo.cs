/*
 * Keeps the client copy of the player's mission list and the state derived from it. Three paths
 * feed it: Refresh pulls the full list, GetReward and GetAllRewards claim rewards, and push 2032
 * delivers progress or reward updates. Each path merges missions through UpdateMissionList,
 * records completed ids in finishedMissionSet and sets _isDirty, so the categorized branch and
 * principal lists are rebuilt on the next read; most paths also store the unlocked chapter ids.
 * During battle, OnUpdatedOrFlagChanged fires finish hooks for newly finished missions and may
 * open the accomplished dialog. Lookups such as FindMission assume Refresh has already filled
 * MissionList.
 */
using System.Collections.Generic;

[System.Serializable]
public class MissionInfo : Singleton<MissionInfo>
{
    /// <summary>
    /// Ids treated as finished: claimed or completed missions, plus every prerequisite reached from
    /// them through tid_need and tid_need2. Read by IsMissionFinished.
    /// </summary>
    private readonly HashSet<int> finishedMissionSet = new HashSet<int>();
    public P_MissionList MissionList { get; private set; }
    /// <summary>
    /// Branch mission ids that make a switch into City send switchToCityOrWorld while one of them
    /// is still in the branch list. Filled in the constructor.
    /// </summary>
    private HashSet<int> _backToCityTaskTidSet;
    /// <summary>
    /// Set after every mission change; while it is set, the three list properties below rebuild
    /// their lists on read. It starts false, so before the first Refresh they return the empty
    /// lists made in the constructor.
    /// </summary>
    private bool _isDirty;
    /// <summary>
    /// Unlocked chapter per line, returned by GetUnlockChapterId for type 1 (city) and type 2 (dead
    /// star). A principal mission is listed only when its chapter equals this value.
    /// </summary>
    private int _cityUnlockChapterId;
    private int _deadStarUnlockChapterId;
    private List<P_Mission> _branchMissions;
    private List<P_Mission> _principalCity;
    private List<P_Mission> _principalDeadStar;

    /// <summary>
    /// Reading any of the three properties rebuilds all three lists at once, so the others return
    /// cached lists until the next change.
    /// </summary>
    public List<P_Mission> BranchMissions
    {
        get
        {
            if (_isDirty)
            {
                CategorizeMissions();
                return _branchMissions;
            }

            return _branchMissions;
        }
    }

    public List<P_Mission> PrincipalCity
    {
        get
        {
            if (_isDirty)
            {
                CategorizeMissions();
                return _principalCity;
            }

            return _principalCity;
        }
    }

    public List<P_Mission> PrincipalDeadStar
    {
        get
        {
            if (_isDirty)
            {
                CategorizeMissions();
                return _principalDeadStar;
            }

            return _principalDeadStar;
        }
    }

    /// <summary>
    /// Parses "cityId,deadStarId". With isInit false, a change in either id broadcasts
    /// ChapterFinish with the previous id and may show the chapter-finished dialog. With isInit
    /// true, as Refresh passes, the ids are only stored.
    /// </summary>
    public void RefreshUnlockChapter(string data, bool isInit = false)
    {
        string[] arr = data.Split(',');
        int newCityUnlockChapterId = int.Parse(arr[0]);
        int newDeadStarUnlockChapterId = int.Parse(arr[1]);
        // Example: stored 3 and new 4 broadcasts 3 and shows the dialog for chapter 3. From a
        // stored 0 it shows OnShow(0, 1) instead, and a stored 7 shows no dialog.
        if (newCityUnlockChapterId != _cityUnlockChapterId && !isInit)
        {
            EventCenter.Instance.ChapterFinish.Broadcast(_cityUnlockChapterId);
            if (_cityUnlockChapterId == 0)
            {
                _cityUnlockChapterId = newCityUnlockChapterId;
                DialogManager.Show<_D_ChapterFinished>().OnShow(0, 1);
            }
            else if (_cityUnlockChapterId != 7)
            {
                DialogManager.Show<_D_ChapterFinished>().OnShow(_cityUnlockChapterId);
            }
        }

        // Same rule for the dead star line: from a stored 0 it shows OnShow(0, 2), and a stored 10
        // shows no dialog.
        if (newDeadStarUnlockChapterId != _deadStarUnlockChapterId && !isInit)
        {
            EventCenter.Instance.ChapterFinish.Broadcast(_deadStarUnlockChapterId);
            if (_deadStarUnlockChapterId == 0)
            {
                _deadStarUnlockChapterId = newDeadStarUnlockChapterId;
                DialogManager.Show<_D_ChapterFinished>().OnShow(0, 2);
            }
            else if (_deadStarUnlockChapterId != 10)
            {
                DialogManager.Show<_D_ChapterFinished>().OnShow(_deadStarUnlockChapterId);
            }
        }

        // Both ids are stored here in every case, including on init.
        _cityUnlockChapterId = newCityUnlockChapterId;
        _deadStarUnlockChapterId = newDeadStarUnlockChapterId;
    }

    /// <summary>
    /// Rebuilds the three lists from MissionList. World missions are skipped, every branch mission
    /// is kept, and a principal mission is kept only when its chapter is the one now unlocked on
    /// its line. Requires MissionList to be set.
    /// </summary>
    private void CategorizeMissions()
    {
        _branchMissions.Clear();
        _principalCity.Clear();
        _principalDeadStar.Clear();
        int cityUnlockChapterId = GetUnlockChapterId(1);
        int deadStarUnlockChapterId = GetUnlockChapterId(2);
        var allMissions = MissionList.mission;
        for (int i = 0, size = allMissions.Count; i < size; i++)
        {
            var mission = allMissions[i];
            if (Cfg.Mission.IsWorldMission(mission.tid)) continue;
            if (Cfg.Mission.IsBranchMission(mission.tid))
            {
                _branchMissions.Add(mission);
            }
            else if (Cfg.Mission.IsPrincipalCity(mission.tid) &&
                     Cfg.Mission.GetChapterId(mission.tid) == cityUnlockChapterId)
            {
                _principalCity.Add(mission);
            }
            else if (Cfg.Mission.IsPrincipalDeadStar(mission.tid) &&
                     Cfg.Mission.GetChapterId(mission.tid) == deadStarUnlockChapterId)
            {
                _principalDeadStar.Add(mission);
            }
        }

        _isDirty = false;
    }

    public int GetUnlockChapterId(int type)
    {
        // Any type other than 1 or 2 throws.
        if (type == 1) return _cityUnlockChapterId;
        if (type == 2) return _deadStarUnlockChapterId;
        throw new System.Exception($"error type{type}");
    }

    /// <summary>
    /// A chapter counts as finished when its id is below the unlocked id of its line. Config type 0
    /// or 1 uses the city line; any other type uses the dead star line. Example: a city unlocked id
    /// of 4 makes chapter 3 finished and chapter 4 not.
    /// </summary>
    public bool IsChapterFinish(int chapterId)
    {
        int type = Cfg.Chapter.GetChapterData(chapterId).type;
        if (type == 1 || type == 0)
        {
            return chapterId < _cityUnlockChapterId;
        }

        return chapterId < _deadStarUnlockChapterId;
    }

    /// <summary>
    /// SceneSwitch listener. Only a switch to "City" while a back-to-city branch mission is listed
    /// sends switchToCityOrWorld with argument 2, and the reply is ignored.
    /// </summary>
    private void BackToCity(string from, string to)
    {
        if (CheckHasBackToCityMission() && to == "City")
        {
            Rpc.SendWithTouchBlocking<P_None>(
                "switchToCityOrWorld",
                Json.ToJsonString(2),
                (_) => { });
        }
    }

    private bool CheckHasBackToCityMission()
    {
        // Reading BranchMissions may rebuild the categorized lists first if they are dirty.
        for (int i = 0, maxNum = BranchMissions?.Count ?? 0; i < maxNum; i++)
        {
            if (_backToCityTaskTidSet.Contains(BranchMissions[i].tid))
            {
                return true;
            }
        }

        return false;
    }

    #region Misc

    public override void Begin()
    {
        initEvent();
    }

    /// <summary>
    /// Deferred one frame through the scheduler. The LoadingFinish trigger fires pending finish
    /// hooks and then checks for an auto-open dialog.
    /// </summary>
    public override void OnLoadingFinish()
    {
        _Scheduler.Instance.PerformInNextFrame(() => { OnUpdatedOrFlagChanged(UpdateTrigger.LoadingFinish); });
    }

    private void initEvent()
    {
        EventCenter.Instance.Logout.AddListener(() =>
        {
            // clear all effect
            EffectManager.Clear();
            MissionUtils.Clear();
        });

        EventCenter.Instance.AddPushListener(2032, OnPushMission);
        // When battle entry ends (status turns false), the auto-open check reruns through the
        // EnterBattleStatus trigger.
        EventCenter.Instance.EnteringBattle.AddStatusListener((oldSta, curSta) =>
        {
            if (curSta == false)
            {
                OnUpdatedOrFlagChanged(UpdateTrigger.EnterBattleStatus);
            }
        });
        EventCenter.Instance.SceneSwitch.AddListener(BackToCity);
    }

    /// <summary>
    /// Merges a server list into MissionList by tid. The first call adopts newList itself. Later
    /// calls update matching missions, drop current missions absent from newList and append the
    /// rest. Matched entries are removed from newList, so the caller's list is consumed.
    /// </summary>
    private void UpdateMissionList(List<P_Mission> newList)
    {
        if (MissionList == null)
        {
            MissionList = new P_MissionList {mission = newList};
            return;
        }

        var currList = MissionList.mission;
        var newNetList = newList;
        // Walks backwards so that RemoveAt(i) does not shift entries not yet visited. Example:
        // current [A, B] and new [B', C] update B from B', remove A and append C, giving [B, C].
        for (int i = currList.Count - 1; i >= 0; i--)
        {
            var mission = currList[i];
            bool updated = false;
            for (int j = newNetList.Count - 1; j >= 0; j--)
            {
                var newMission = newNetList[j];
                if (newMission.tid != mission.tid)
                {
                    continue;
                }

                mission.do_number = newMission.do_number;
                mission.get_reward = newMission.get_reward;
                // finished is copied only on the change from unfinished to finished, so a finished
                // mission is never turned back. needCheckState queues one finish hook in
                // CheckMissionState.
                if (!mission.IsFinished() && newMission.IsFinished())
                {
                    mission.finished = newMission.finished;
                    mission.needCheckState = true;
                }

                updated = true;
                newNetList.RemoveAt(j);
                break;
            }

            if (!updated)
            {
                currList.RemoveAt(i);
            }
        }

        if (newNetList.Count > 0)
        {
            for (int i = 0, size = newNetList.Count; i < size; i++)
            {
                var newMission = newNetList[i];
                currList.Add(newMission);
                // Appended missions are always flagged; CheckMissionState fires the hook for them
                // only if they are finished.
                newMission.needCheckState = true;
            }
        }
    }

    /// <summary>
    /// Linear search by tid that returns null when the tid is absent. Needs MissionList to be set
    /// by a prior Refresh.
    /// </summary>
    public P_Mission FindMission(int mid)
    {
        var allMissions = MissionList.mission;
        for (int i = 0; i < allMissions.Count; i++)
        {
            if (allMissions[i].tid == mid)
            {
                return allMissions[i];
            }
        }

        return null;
    }

    /// <summary>
    /// Fills finishedMissionSet by a breadth-first walk over prerequisites. The queue starts with
    /// every current mission and every id in the comma-separated end_point_mission. End-point ids
    /// are marked finished but current missions are not, and each prerequisite reached is marked
    /// and queued once. Example: current mission 30 needing 20, which needs 10, marks 20 and 10.
    /// </summary>
    private void InitFinishedMissionSet(string end_point_mission)
    {
        List<P_Mission> allMissions = MissionList.mission;
        List<int> pendingList = new List<int>();
        for (var i = 0; i < allMissions.Count; i++)
        {
            var tid = allMissions[i].tid;
            pendingList.Add(tid);
        }

        if (!string.IsNullOrEmpty(end_point_mission))
        {
            foreach (var idStr in end_point_mission.Split(','))
            {
                int mid = System.Convert.ToInt32(idStr);
                finishedMissionSet.Add(mid);
                pendingList.Add(mid);
            }
        }

        // The loop ends because an id is queued again only when it is first added to the set, and
        // the set only grows.
        while (pendingList.Count > 0)
        {
            // 广度
            GenerateFinishedMission(pendingList);
        }
    }

    /// <summary>
    /// Takes the head of the queue and queues each positive tid_need or tid_need2 not yet in the
    /// set; zero or a negative value adds nothing.
    /// </summary>
    private void GenerateFinishedMission(List<int> tidList)
    {
        int tid = tidList[0];
        tidList.RemoveAt(0);
        var value = Cfg.Mission.GetData(tid);
        int tidNeed = value.tid_need;
        int tidNeed2 = value.tid_need2;
        if (tidNeed > 0 && !finishedMissionSet.Contains(tidNeed))
        {
            finishedMissionSet.Add(tidNeed);
            tidList.Add(tidNeed);
        }

        if (tidNeed2 > 0 && !finishedMissionSet.Contains(tidNeed2))
        {
            finishedMissionSet.Add(tidNeed2);
            tidList.Add(tidNeed2);
        }
    }

    /// <summary>
    /// Full reload, and the order matters. It merges the list, rebuilds the finished set from it
    /// and stores chapters with isInit true, so no chapter dialogs or broadcasts fire. It then
    /// marks the lists dirty before listeners and the callback read them.
    /// </summary>
    public void Refresh(System.Action callback)
    {
        Rpc.Send<P_MissionList>("getUserMission", null, callback: (data) =>
        {
            UpdateMissionList(data.mission);
            InitFinishedMissionSet(data.end_point_mission);
            RefreshUnlockChapter(data.current_chapter, true);
            _isDirty = true;
            OnUpdatedOrFlagChanged(UpdateTrigger.Init);
            EventCenter.Instance.MissionRefresh.Broadcast(MissionList);
            callback?.Invoke();
        });
    }

    /// <summary>
    /// Claims one mission reward and applies the reply's list and chapters, with chapter dialogs
    /// allowed. The callback runs before the battle checks, the item display and the broadcasts.
    /// Mission 200 also logs the platform event finishGuide.
    /// </summary>
    public void GetReward(int mid, System.Action<P_MissionReward> callback)
    {
        Rpc.SendWithTouchBlocking<P_MissionReward>("getMissionReward", Json.ToJsonString(mid),
            (data) =>
            {
                finishedMissionSet.Add(mid);

                UpdateMissionList(data.mission);
                RefreshUnlockChapter(data.current_chapter);
                _isDirty = true;
                callback?.Invoke(data);
                OnUpdatedOrFlagChanged(UpdateTrigger.Update);
                var itemStr = GlobalUtils.ToItemStr3(data.get_items);
                Uinfo.Instance.AddItemAndShow(itemStr);
                MessageManager.ShowRewards(itemStr);
                EventCenter.Instance.MissionGotReward.Broadcast(mid);
                EventCenter.Instance.MissionRefresh.Broadcast(MissionList);

                if (mid == 200)
                    PlatformSdk.GetInstance().PlatformLogEvent("finishGuide", string.Empty);
            });
    }

    /// <summary>
    /// Claims all side mission rewards in one request. The caller supplies tidList; those ids are
    /// marked finished and broadcast one by one. Chapter ids are not refreshed here.
    /// </summary>
    public void GetAllRewards(List<int> tidList)
    {
        Rpc.SendWithTouchBlocking<P_MissionReward>("getAllSideMissionReward", null, (data) =>
        {
            RefreshFinishedMissionSet(tidList);
            UpdateMissionList(data.mission);
            _isDirty = true;
            OnUpdatedOrFlagChanged(UpdateTrigger.Update);
            Uinfo.Instance.AddItemAndShow(data.get_item);
            DialogManager.Show<_D_GetRewards>().ShowByGetAllMissionRewards(data.get_item);
            for (int i = 0, size = tidList.Count; i < size; i++)
            {
                EventCenter.Instance.MissionGotReward.Broadcast(tidList[i]);
            }

            EventCenter.Instance.MissionRefresh.Broadcast(MissionList);
        });
    }

    private void RefreshFinishedMissionSet(List<int> tidList)
    {
        for (int i = 0, size = tidList.Count; i < size; i++)
        {
            finishedMissionSet.Add(tidList[i]);
        }
    }

    private int _lastAutoOpenMid;

    /// <summary>
    /// Opens the accomplished dialog for at most one finished, unrewarded mission whose config
    /// auto_get is 2. Nothing opens while battle entry is in progress or the dialog is already
    /// shown. _lastAutoOpenMid skips the mission opened last time, so one mission is not opened on
    /// two checks in a row.
    /// </summary>
    private void CheckMissionFinished()
    {
        if (EventCenter.Instance.EnteringBattle.CurStatus) return;
        if (DialogManager.IsDialogShown<_D_MissionAccomplished>()) return;
        for (int i = 0; i < MissionList.mission.Count; i++)
        {
            var mission = MissionList.mission[i];
            if (mission.IsFinished() && !mission.HasGetReward())
            {
                if (Cfg.Mission.GetData(mission.tid).auto_get == 2 &&
                    mission.tid != _lastAutoOpenMid)
                {
                    _lastAutoOpenMid = mission.tid;
                    DialogManager.Show<_D_MissionAccomplished>().OnShow(mission);
                    break;
                }
            }
        }
    }

    /// <summary>
    /// The lists are created here so that CategorizeMissions can clear them before any data
    /// arrives.
    /// </summary>
    public MissionInfo()
    {
        _backToCityTaskTidSet = new HashSet<int>();
        _backToCityTaskTidSet.Add(502);
        _backToCityTaskTidSet.Add(4912);
        _backToCityTaskTidSet.Add(6075);
        _backToCityTaskTidSet.Add(6076);
        _backToCityTaskTidSet.Add(6077);
        _backToCityTaskTidSet.Add(6079);

        _branchMissions = new List<P_Mission>();
        _principalCity = new List<P_Mission>();
        _principalDeadStar = new List<P_Mission>();
    }
    /// <summary>
    /// Handler for push 2032, ignored until the first Refresh sets MissionList. get_reward 1
    /// applies rewards and a list update; any other value updates or adds one mission's progress.
    /// Both paths end by storing chapters with dialogs allowed, marking the lists dirty and running
    /// the Update trigger.
    /// </summary>
    private void OnPushMission(int opcode, string data)
    {
        if (MissionList == null) return;
        var pm = LitJson.JsonMapper.ToObject<P_MissionPush>(data);
        pm.OnToObject();
        if (pm.get_reward == 1)
        {
            // 获取奖励
            Uinfo.Instance.AddItemAndShow(pm.get_items);
            MessageManager.ShowRewards(pm.get_items);
            if (pm.mission == null)
            {
                pm.mission = new List<P_Mission>();
            }

            UpdateMissionList(pm.mission);
            finishedMissionSet.Add(pm.tid);
            // In battle, the finish hook fires here directly for the rewarded tid.
            if (Game.Instance.CurrentGameState == GameState.Battle)
                MissionUtils.OnMissionFinished(pm.tid);
            EventCenter.Instance.MissionGotReward.Broadcast(pm.tid);
        }
        else
        {
            // 获取任务进度
            bool updated = false;
            for (int i = 0; i < MissionList.mission.Count; i++)
            {
                var mission = MissionList.mission[i];
                if (mission.tid == pm.tid)
                {
                    mission.do_number = pm.do_number;
                    mission.get_reward = pm.get_reward;
                    // A progress push counts finished greater than zero as done and adds the tid
                    // to finishedMissionSet at once, which UpdateMissionList does not do.
                    if (!mission.IsFinished() && pm.finished > 0)
                    {
                        mission.finished = pm.finished;
                        mission.needCheckState = true;
                        finishedMissionSet.Add(pm.tid);
                    }

                    updated = true;
                    break;
                }
            }

            // A tid not yet in the list is appended as a new mission flagged for the state check.
            if (!updated)
            {
                MissionList.mission.Add(new P_Mission
                {
                    tid = pm.tid,
                    do_number = pm.do_number,
                    finished = pm.finished,
                    get_reward = pm.get_reward,
                    needCheckState = true
                });
            }
        }

        RefreshUnlockChapter(pm.current_chapter);
        _isDirty = true;
        EventCenter.Instance.MissionRefresh.Broadcast(MissionList);
        OnUpdatedOrFlagChanged(UpdateTrigger.Update);
    }

    /// <summary>
    /// Fires MissionUtils.OnMissionFinished once for each finished mission whose flag is set,
    /// clearing the flag first.
    /// </summary>
    private void CheckMissionState()
    {
        var missions = MissionList.mission;
        for (int i = 0; i < missions.Count; i++)
        {
            var m = missions[i];
            if (m.needCheckState && m.IsFinished())
            {
                m.needCheckState = false;
                MissionUtils.OnMissionFinished(m.tid);
            }
        }
    }

    /// <summary>
    /// Runs only in the Battle game state. LoadingFinish and Update also fire pending finish hooks,
    /// and every trigger checks for an auto-open dialog.
    /// </summary>
    private void OnUpdatedOrFlagChanged(UpdateTrigger trigger)
    {
        if (Game.Instance.CurrentGameState != GameState.Battle) return;
        if (trigger == UpdateTrigger.LoadingFinish || trigger == UpdateTrigger.Update)
        {
            CheckMissionState();
        }

        CheckMissionFinished();
    }

    private enum UpdateTrigger
    {
        LoadingFinish,
        EnterBattleStatus,
        Update,
        Init,
    }

    public bool IsMissionFinished(int mid)
    {
        return finishedMissionSet.Contains(mid);
    }

    public bool ContainsMission(int mid)
    {
        var allMissions = MissionList.mission;
        for (int i = 0; i < allMissions.Count; i++)
        {
            if (allMissions[i].tid == mid)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Considers only world missions 20120 and 20220 that are not both finished and rewarded. When
    /// both qualify, the later one in list order is returned; when neither does, the result is
    /// null.
    /// </summary>
    public P_Mission FindFirstWorldBoss()
    {
        P_Mission mission = null;
        var allMissions = MissionList.mission;
        for (int i = 0, size = allMissions.Count; i < size; i++)
        {
            var m = allMissions[i];
            if (!Cfg.Mission.IsWorldMission(m.tid)) continue;
            if (!m.IsFinished() || !m.HasGetReward())
            {
                if (m.tid == 20120 || m.tid == 20220)
                {
                    if (!m.IsFinished() || !m.HasGetReward())
                    {
                        mission = m;
                    }
                }
            }
        }

        return mission;
    }

    /// <summary>
    /// Returns the world mission, other than 20120 and 20220, that is not both finished and
    /// rewarded and has the lowest show sequence. On an equal sequence the earlier one stays; null
    /// if there is none.
    /// </summary>
    public P_Mission FindFirstWorldMission()
    {
        P_Mission mission = null;
        var allMissions = MissionList.mission;
        for (int i = 0, size = allMissions.Count; i < size; i++)
        {
            var m = allMissions[i];
            if (!Cfg.Mission.IsWorldMission(m.tid)) continue;
            if (!m.IsFinished() || !m.HasGetReward())
            {
                if (mission == null || MissionShowSortFunc(mission, m) > 0)
                {
                    if (m.tid != 20120 && m.tid != 20220)
                    {
                        mission = m;
                    }
                }
            }
        }

        return mission;
    }


    /// <summary>
    /// Negative when a shows before b.
    /// </summary>
    private static int MissionShowSortFunc(P_Mission a, P_Mission b)
    {
        return Cfg.Mission.GetMissionShowSeq(a.tid) - Cfg.Mission.GetMissionShowSeq(b.tid);
    }

    /// <summary>
    /// Sort comparer: higher finished value first, then higher if_main_mission, then lower
    /// show_seq. Example: a.finished 0 and b.finished 1 return 1, which places b first.
    /// </summary>
    public static int ComparePriority(P_Mission a, P_Mission b)
    {
        if (a.finished != b.finished)
        {
            return a.finished <= b.finished ? 1 : -1;
        }

        var va = Cfg.Mission.GetData(a.tid);
        var vb = Cfg.Mission.GetData(b.tid);
        if (va.if_main_mission != vb.if_main_mission)
        {
            return va.if_main_mission <= vb.if_main_mission ? 1 : -1;
        }

        if (va.show_seq != vb.show_seq)
        {
            return va.show_seq > vb.show_seq ? 1 : -1;
        }

        return 0;
    }

    #endregion
}
