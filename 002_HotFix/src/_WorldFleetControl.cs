/*
 * Shows fleet views on the world map for the marches held by WorldFleetInfo, plus star destroyers
 * added locally. Each scene update expires finished marches and reloads the list when
 * WorldFleetInfo's version changes. It then recomputes which entries to show when flagged, and
 * ticks every shown fleet. Shown fleets are keyed by GetIdCode and stamped with the version that
 * last confirmed them, so stale ones can be dropped; views come from a pool of FleetRoot
 * instances. Init must run before Awake, because Awake fills the pool from the prefab that Init
 * loads.
 */
using System.Collections.Generic;
using UnityEngine;

public class _WorldFleetControl : HelperBase
{
    public override bool IsSceneUpdateWork => true;
    public override void SceneUpdate()
    {
        Update();
    }

    /// <summary>
    /// Used both as the highest rangeList value that may be shown and as the shown-fleet count past
    /// which only own or already shown fleets are added.
    /// </summary>
    private const int _MAX_LINE = 25;
    private Transform _poolRoot;
    private int _fleetVer;
    private GameObject _fleetMod;
    private Transform _mainRoot;

    public List<P_FleetAction_common> _myFleetsInfo = new List<P_FleetAction_common>();
    public Dictionary<int, _Fleet> _fleets = new Dictionary<int, _Fleet>();

    private readonly Stack<_Fleet> _fleetPool = new Stack<_Fleet>();

    /// <summary>
    /// Parallel to _myFleetsInfo by index; RefreshStartEndPosList and RemoveMyFleetInfo keep the
    /// three lists aligned.
    /// </summary>
    private readonly List<int> _posList_start = new List<int>();
    private readonly List<int> _posList_end = new List<int>();
    private readonly List<float> rangeList = new List<float>();

    /// <summary>
    /// Collects fleets to remove first, because removing from _fleets while enumerating it would
    /// throw.
    /// </summary>
    private readonly List<_Fleet> _deleteKey = new List<_Fleet>();

    private bool _needUpdate;

    private bool _testActive = false;

    private void CleanAll()
    {
        _myFleetsInfo.Clear();
        _fleets.Clear();
        _fleetPool.Clear();
    }

    private void InitEvent()
    {
        EventCenter.Instance.Logout.AddListener(CleanAll);
        WorldInfo.Inst.StarDestroyersUpdateEvent.AddListener(IntCheckMyStarDestroyer);

        _testActive = false;
        EventCenter.Instance.Test.AddListener((order) =>
        {
            if (order == "Fleet")
            {
                _testActive = !_testActive;
            }
        });
    }

    public void Init(Transform unitAnchor, Transform poolRoot)
    {
        _poolRoot = poolRoot;
        _mainRoot = unitAnchor;
        _fleetMod = JDResources.Load<GameObject>("FleetRoot");
    }

    public void Awake()
    {
        SupplyFleet(10);
        InitEvent();
    }

    public override void Start()
    {
        // Star destroyers are loaded only once the player info and the MoonsInSpace singleton both
        // exist.
        if (Singleton<PlayerInfo>.Instance.Info != null && Singleton<MoonsInSpace>.Instance != null)
        {
            IntCheckMyStarDestroyer();
        }

        RefreshInnerInfo();
    }


    public void IntCheckMyStarDestroyer()
    {
        List<BaseData> myBases = Singleton<MoonsInSpace>.Instance.BaseList;
        int count = myBases.Count;

        for (int i = 0; i < count; i++)
        {
            BaseData pos = myBases[i];
            // Bases with a planet id of 0 or less are skipped.
            if (pos.PlanetId > 0)
            {
                WorldInfo.Inst.LookupStarDestroyers(pos.PlanetId).ForEach(data =>
                {
                    AddStarDestroyer(data.id, data.atk_castle_id, data.def_castle_id);
                });
            }
        }
    }

    private void CheckAddStarDestroyer(P_checkStarDestroyer data)
    {
        if (data.end_ts > 0)
            AddStarDestroyer(data.id, data.atk_castle_id, data.def_castle_id);
    }



    private void RefreshInnerInfo()
    {
        _fleetVer = Singleton<WorldFleetInfo>.Instance.GetFleetUpdVer();
        _myFleetsInfo = Singleton<WorldFleetInfo>.Instance.GetFleetsInfo();
        RefreshStartEndPosList();
        SetUpdate();
    }

    private void AddFleet(P_FleetAction_common p)
    {
        _Fleet fleet = GetFleet();
        
        fleet.transform.SetParent(_mainRoot);
        fleet.SetFleetInfo(p, _fleetVer);
        _fleets.Add(p.GetIdCode(), fleet);
    }

    public void AddStarDestroyer(int id, int startID, int endID)
    {
        P_FleetAction_common p = new P_FleetAction_common();
        p.isStarDestroyer = 1;
        p.ts_start = (int)TimeManager.ServerTimestamp;
        // The synthetic entry lasts 1800 from the current server time.
        p.ts_end = p.ts_start + 1800;
        p.ship_ids = null;
        p.aim_pos = endID;
        p.ori_pos = startID;
        p.b_type = 979;
        p.id = id;
        
        JDDebug.Dump(p, "FleetControl.AddStarDestroyer" + p.GetIdCode());

        ShowFleet(p);
    }

    public void RemoveStarDestroyer(int id, int startID, int endID)
    {
        // Only this entry's id code matters, because HideFleet looks up the shown fleet by it
        // alone.
        P_FleetAction_common p = new P_FleetAction_common();
        p.isStarDestroyer = 1;
        p.ts_start = (int)TimeManager.ServerTimestamp;
        p.ts_end = p.ts_start + 1800;
        p.ship_ids = null;
        p.aim_pos = endID;
        p.ori_pos = startID;
        p.b_type = 979;
        p.id = id;
        
        JDDebug.Dump(p, "FleetControl.RemoveStarDestroyer" + p.GetIdCode());
        HideFleet(p);
    }

    private void DeleteFleet(P_FleetAction_common p)
    {
        int id = p.GetIdCode();
        if (_fleets.TryGetValue(id, out var fleet))
        {
            // The view is removed only when IsSameFleet returns 1; otherwise the shown view is
            // left in place.
            if (WorldFleetInfo.IsSameFleet(p, fleet.GetFleetInfo()) == 1)
            {
                RemoveFleet(fleet);
            }
        }
    }

    public void RemoveFleet(_Fleet fleet)
    {
        _fleets.Remove(fleet.GetFleetInfo().GetIdCode());
        ReduceFleet(fleet);
    }

    private void ShowFleet(P_FleetAction_common p)
    {
        bool isNew = true;
        if (_fleets.TryGetValue(p.GetIdCode(), out var findFleet))
        {
            // A result of 1 means the shown view still matches and is re-stamped with the current
            // version. A result of 0 means it is replaced by a new view, and a missing entry also
            // gets a new one.
            int cmp = WorldFleetInfo.IsSameFleet(p, findFleet.GetFleetInfo());
            if (cmp == 1)
            {
                findFleet.SetVer(_fleetVer);
                isNew = false;
            }
            else if (cmp == 0)
            {
                RemoveFleet(findFleet);
            }
        }

        if (isNew)
        {
            AddFleet(p);
        }
    }

    private void CleanFleetsByVer()
    {
        _deleteKey.Clear();
        foreach (var pair in _fleets)
        {
            // Fleets that were not re-stamped during this pass carry an older version and are
            // removed, except those whose battle type is StarDestroyer.
            if (pair.Value.Ver() < _fleetVer && pair.Value.GetFleetInfo().GetBattleType() != BattleType.StarDestroyer)
            {
                _deleteKey.Add(pair.Value);
            }
        }
        
        for (int i = 0; i < _deleteKey.Count; i++)
        {
            RemoveFleet(_deleteKey[i]);
        }

        _deleteKey.Clear();
    }

    private void HideFleet(P_FleetAction_common p)
    {
        if (_fleets.TryGetValue(p.GetIdCode(), out var fleet))
        {
            RemoveFleet(fleet);
        }
    }

    private bool CheckFleetShow(P_FleetAction_common _fActionInfo)
    {
        // Own fleets always show. Other fleets show while 25 or fewer are shown, and beyond that
        // only if they are already shown.
        if (_fActionInfo.GetUid() == User.Uid) return true;
        if (_fActionInfo.GetTgtUid() == User.Uid && _fleets.Count <= _MAX_LINE) return true;
        if (_fleets.Count <= _MAX_LINE) return true;
        return _fleets.ContainsKey(_fActionInfo.GetIdCode());
    }


    private void RemoveMyFleetInfo(int i)
    {
        _myFleetsInfo.RemoveAt(i);
        _posList_start.RemoveAt(i);
        _posList_end.RemoveAt(i);
    }

    private void RefreshStartEndPosList()
    {
        _posList_start.Clear();
        _posList_end.Clear();
        for (int i = 0; i < _myFleetsInfo.Count; i++)
        {
            _posList_start.Add(_myFleetsInfo[i].GetStartCid());
            _posList_end.Add(_myFleetsInfo[i].GetEndCid());
        }
    }

    private void CheckShowAction()
    {

        // Fills rangeList with one value per _myFleetsInfo index, which is compared against
        // _MAX_LINE below and cleared after the pass.
        WorldPositionCul.CheckPosList_DisPoint2Line_2(_posList_start, _posList_end, WorldPosition.Inst.GetX(), WorldPosition.Inst.GetY(), rangeList);
        
        {
            FleetActionType actionType;
            for (int i = 0; i < _myFleetsInfo.Count; i++)
            {
                P_FleetAction_common fActionInfo = _myFleetsInfo[i];
                actionType = fActionInfo.GetActionType();
                
                // Entries without an origin (ori_pos 0 or less) and resource and defend-friend
                // actions are never shown; garrison or repair is excluded in the test below.
                bool inActionTime = fActionInfo.ori_pos > 0 
                                    && actionType != FleetActionType.Res 
                                    && actionType != FleetActionType.DefenseFriend;

                if (inActionTime && rangeList[i] <= _MAX_LINE && CheckFleetShow(fActionInfo) && actionType!= FleetActionType.GarrisonOrRepair)
                {
                    ShowFleet(fActionInfo);
                }
                else
                {
                    HideFleet(fActionInfo);
                }
            }
        }

        // Runs after every entry has been shown or hidden, so only views missed by this pass still
        // carry an older version.
        CleanFleetsByVer();

        rangeList.Clear();
        _needUpdate = false;
    }
    
    public void SetUpdate()
    {
        _needUpdate = true;
    }

    private void CheckOutTimeFleets()
    {
        if (_myFleetsInfo.Count > 0)
        {
            var time = TimeManager.ServerTimestamp;
            // Walks backwards so that the RemoveAt calls in RemoveMyFleetInfo do not skip the next
            // entry.
            for (int i = _myFleetsInfo.Count - 1; i >= 0; i--)
            {
                P_FleetAction_common fActionInfo = _myFleetsInfo[i];
                if (fActionInfo.GetEndTs() < time)
                {
                    DeleteFleet(fActionInfo);
                    RemoveMyFleetInfo(i);
                }
            }
        }
    }

    public void Update()
    {
        CheckOutTimeFleets();
        
        // A newer version reloads the list and sets the flag, so the visibility pass runs in this
        // same update.
        if (Singleton<WorldFleetInfo>.Instance.CheckNeedUpdate(_fleetVer)) RefreshInnerInfo();
        
        if (_needUpdate)
        {
            CheckShowAction();
        }

        if (_fleets.Count > 0)
        {
            foreach (var fleet in _fleets)
            {
                fleet.Value.Update(Time.time);
            }
        }
    }

    private void ReduceFleet(_Fleet fleet)
    {
        fleet.CleanShip();
        // Reparented into the pool root with worldPositionStays false, then pushed for reuse.
        fleet.transform.SetParent(_poolRoot,false);
        _fleetPool.Push(fleet);
    }

    private _Fleet GetFleet()
    {
        if (_fleetPool.Count == 0)
        {
            // An empty pool is topped up with three new views before popping.
            SupplyFleet(3);
        }

        return _fleetPool.Pop();
    }

    private void SupplyFleet(int count)
    {
        for (int i = 0; i < count; i++)
        {
            // Each new view is parked through ReduceFleet, so new and returned fleets enter the
            // pool in the same state.
            _Fleet fleet = new _Fleet();
            GameObject go = GameObject.Instantiate(_fleetMod);
            fleet.InitObj(go.GetComponent<ObjectGroup>());
            ReduceFleet(fleet);
        }
    }
}
