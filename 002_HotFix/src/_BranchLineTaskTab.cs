/*
 * Shows the branch missions as a list grouped into five sections by each mission's GetIndex value.
 * Each non-empty section gets a MissionTitleItem header followed by one ItemMission per mission.
 * Refresh runs from OnShow and from the MissionRefresh event. It reads BranchMissions from
 * MissionInfo, sorts them into _missionsBySubIndex, orders each section by priority and rebuilds
 * the list. With no branch missions it hides the scroll view and shows the empty placeholder
 * instead.
 */
using System.Collections.Generic;
using UnityEngine;

public class _BranchLineTaskTab : TabViewBase
{
    /// <summary>
    /// One list per section index 0 to 4. A slot stays null until a mission with that index
    /// appears, and after that its list is emptied and reused rather than reallocated.
    /// </summary>
    private readonly List<P_Mission>[] _missionsBySubIndex = new List<P_Mission>[5];
    private ListView _listView;
    private List<P_Mission> _missions;
    private string _curtScene;
    /// <summary>
    /// Set in OnShow and cleared in OnClose. Refresh returns at once while it is false, so
    /// MissionRefresh events that arrive while the tab is closed don't rebuild the list.
    /// </summary>
    private bool _isShowing;
    private GameObject _missionEmpty;

    private Transform _root;

    public override void Awake()
    {
        _root = transform.Find("ScrollView_Main");
        _listView = ListView.Create<MissionTitleItem>(_root);
        var model = _root.Find("Viewport/Content/ListItemModel").gameObject;
        _listView.AddItemModel<ItemMission>(model);

        _missionEmpty = transform.Find("MissionEmpty").gameObject;
    }

    public override void OnCreate()
    {
        InitEvent();
    }

    private void InitEvent()
    {
        EventCenter.Instance.MissionRefresh.AddListener(Refresh);
    }

    private void OnMissionGottenReward(int tid)
    {
        Refresh(null);
    }

    public override void OnShow()
    {
        _isShowing = true;
        Refresh(null);
    }

    private void Refresh(P_MissionList list)
    {
        if (!_isShowing)
            return;
        _missions = Singleton<MissionInfo>.Instance.BranchMissions;
        if (_missions.Count == 0)
        {
            _missionEmpty.SetActive(true);
            _root.gameObject.SetActive(false);
            return;
        }

        _missionEmpty.SetActive(false);
        _root.gameObject.SetActive(true);

        InitSubIndexMissions(_missions);
        ShowMissions();
    }

    public void FilterMissionByScene(List<P_Mission> showMissions)
    {
        for (var i = 0; i < _missions.Count; i++)
        {
            var item = _missions[i];

            if (Cfg.Mission.IsWorldMission(item.tid))
                continue;
            showMissions.Add(item);
        }
    }

    private void ShowMissions()
    {
        _listView.Clear();
        for (var j = 0; j < 5; j++)
        {
            var missions = _missionsBySubIndex[j];
            if (missions == null)
                continue;
            var c = missions.Count;
            if (c == 0)
                continue;
            // Only the header of section 0 receives the ids of its missions; every other header
            // gets null.
            List<int> ids = null;
            if (j == 0)
            {
                ids = new List<int>();
                for (int i = 0; i < c; i++)
                {
                    ids.Add(missions[i].tid);
                }
            }

            _listView.AddItem<MissionTitleItem>().Refresh(j, ids);
            for (var i = 0; i < c; i++)
            {
                _listView.AddItem<ItemMission>().Refresh(missions[i]);
            }
        }
    }

    private void InitSubIndexMissions(List<P_Mission> showMissions)
    {
        // Empties the reused lists first, so missions from the previous refresh don't pile up.
        ClearOldData();
        var count = showMissions.Count;
        for (var i = 0; i < count; i++)
        {
            var mission = showMissions[i];
            var subIndex = mission.GetIndex();
            // A mission whose index is -1 belongs to no section and is never shown.
            if (subIndex == -1)
                continue;
            if (_missionsBySubIndex[subIndex] == null)
                _missionsBySubIndex[subIndex] = new List<P_Mission>();
            _missionsBySubIndex[subIndex].Add(mission);
        }

        for (var j = 0; j < 5; j++)
        {
            // Null slots are skipped; each filled section is ordered with
            // MissionInfo.ComparePriority.
            _missionsBySubIndex[j]?.Sort(MissionInfo.ComparePriority);
        }
    }

    private void ClearOldData()
    {
        for (var j = 0; j < 5; j++)
        {
            _missionsBySubIndex[j]?.Clear();
        }
    }

    public override void OnClose()
    {
        _isShowing = false;
    }
}
