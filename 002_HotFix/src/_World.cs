/*
 * Keeps the world map's visible planets in step with the current map position. RefreshWorld works
 * out which planet ids are in view, marks them in _containPosSet and asks WorldNetwork only for
 * the new ones. ShowMapInfo turns each reply into a _WorldUnit kept in planetMap; CheckUnitPos and
 * RemovePlanetId drop ids that leave the view. Taps and focus go through ClickArea and FocusArea,
 * and server pushes and EventCenter events lead to single-planet or full refreshes. CreateHelpers
 * must run before InitObjectGourp and Awake, which use the helper fields, and Awake must run
 * before Start, whose JumpTo needs the view ranges that Awake computes.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using System;

public class _World
{   
    /// <summary>
    /// Parent transform that every loaded unit, the selection marker, the fleet control and each
    /// star-destroyer bullet is attached to.
    /// </summary>
    public Transform UnitAnchor { get; set; }
    public Transform DgRoot{ get; set; }
    public Transform GridRoot { get; set; }
    public GameObject gameObject { get; private set; }
    /// <summary>
    /// Named-child lookups: InitObjectGourp reads most scene transforms from this group and the
    /// camera ones from CameraRoot.
    /// </summary>
    private ObjectGroup WorldWithoutCamera;
    private ObjectGroup CameraRoot;
    private Transform CameraAnchor;

    private Transform _WorldController;
    private Transform ObjPool;
    private Transform ObjPool_active;
    

    private WorldHelpersManager _helpersManager;

    private WorldObjPool _objPool;
    private WorldEffectManager _effectMgr;
    private _WorldMidBuilding _worldBuilding;
    private WorldMove _myWorldMove;
    private WorldGroundMove _groundMove;
    private WorldTouchHandler _myTouchHandle;
    private _WorldFleetControl _fleetControl;
    private WorldTransitionsController _worldTransition;
    private _WorldMainMenu _myMainMenu;
    private WorldTrigger _trigger;
    private WorldSelectEffect _selecter;
    private _SpaceScroll _mySceneBG;
    private _AreaBoard _areaBoard;
    private P_WorldUnitInfo _emptyInfo;
    /// <summary>
    /// MoveWorld refreshes only when x or y has moved at least this far since the last refresh.
    /// From (10,10), a move to (10.3,10.4) does not refresh, but a move to (10.6,10) does.
    /// </summary>
    private static readonly float step = 0.5f;          // 移动地图多少格,单位格子
    /// <summary>
    /// Keyed by planet_id. Key 0 holds the placeholder unit from InitEptUnit. Entries are added
    /// with Dictionary.Add, so an id must be removed before it is added again, as ShowMapInfo does.
    /// </summary>
    public Dictionary<int, _WorldUnit> planetMap = new Dictionary<int, _WorldUnit>();
    private static readonly float LongRange = 8.0f;     // 网络数据请求范围, 单位格子
    private static readonly float ShortRange = 3.0f;    // 网络数据请求范围, 单位格子 
    private static readonly float RangeEdge = 0.707f;   // 矩形转换为圆形时候需要乘上的系数
    
    /// <summary>
    /// Set in Awake as the grid range times RangeEdge: 8 × 0.707 = 5.656 and 3 × 0.707 = 2.121.
    /// These values are used both for picking visible ids and for dropping out-of-range ones.
    /// </summary>
    private float _longRange;
    private float _shortRange;

    /// <summary>
    /// Old and new base positions from the last DoMovePlanet, or -1 after ResetBasePos.
    /// OnUpdatePosPush ignores pushes for either id, and RefreshWorld leaves the new one out of its
    /// batch request.
    /// </summary>
    public int _laseBasePos;
    public int _newBasePos;
    /// <summary>
    /// Id of the tapped grid cell, not necessarily the key of the unit covering it. A value of 0
    /// means nothing is selected, which CheckInClick relies on.
    /// </summary>
    private int _focusCid;

    /// <summary>
    /// Filled from outside through AddToUpdate and RemoveFromUpdate. Update ticks these units, and
    /// the type searches and star-destroyer checks scan this list rather than planetMap.
    /// </summary>
    private List<_WorldUnit> _unit_update_list = new List<_WorldUnit>();
    /// <summary>
    /// Source planets of star-destroyer shots still in flight. OnUpdatePosPush skips refreshing
    /// them until the bullet's OnDone removes the id.
    /// </summary>
    public List<int> _lockPlanetIDs = new List<int>();
    private List<WorldBullet> _bulletList = new List<WorldBullet>();
    /// <summary>
    /// Marker pools reused by index. RefreshWorld deactivates every entry, then repositions and
    /// reactivates the first n it needs.
    /// </summary>
    private List<_ContendGrid> _planetContendGrid = new List<_ContendGrid>();
    private List<_ContendForge> _planetContendForge = new List<_ContendForge>();
    private _WorldUnit _eptUnit;
    private Transform _contendGridRoot;
    private EffectHexGridEdge _contendBoundary;
    private Transform _worldForgeRoot;

    private readonly List<int> _updateList = new List<int>();                               // 本次需要更新的point
    /// <summary>
    /// Ids already requested or loaded for the current view. An id in this set is not requested
    /// again, and RemovePlanetId only acts on ids found here.
    /// </summary>
    private readonly HashSetList<int> _containPosSet = new HashSetList<int>();              //用来记录当前正在显示的城堡
    /// <summary>
    /// Scratch list that WorldGetVisibleArea refills on each RefreshWorld.
    /// </summary>
    private readonly List<int> _preUpdateList = new List<int>();
    /// <summary>
    /// Each entry is used once by AddWorldUnit. Listed planet types get a warp-entry effect instead
    /// of a plain ShowAll.
    /// </summary>
    private readonly List<int> _flashPos = new List<int>();          // 自动闪烁移动的位置

    /// <summary>
    /// Resolves the named scene children and hands the main camera to WorldConfig. It then calls
    /// InitHelpers, so the helper fields must already exist from CreateHelpers.
    /// </summary>
    public void InitObjectGourp(Transform worldController, ObjectGroup worldWithoutCamera, ObjectGroup cameraRoot, Transform objPool, Transform objPoolActive)
    {
        _WorldController = worldController;
        this.gameObject = worldController.gameObject;
        WorldWithoutCamera = worldWithoutCamera;
        CameraRoot = cameraRoot;

        ObjPool = objPool;
        ObjPool_active = objPoolActive;

        _areaBoard = WorldWithoutCamera.Get<ObjectGroup>("pfb_WorldMainMenu").Get<_AreaBoard>("AreaboardTag");

        CameraAnchor = CameraRoot.Get<Transform>("CameraAnchor");
        DgRoot = WorldWithoutCamera.Get<Transform>("_dgRoot");
        GridRoot = WorldWithoutCamera.Get<Transform>("_gridRoot");
        _mySceneBG = CameraRoot.Get<_SpaceScroll>("Scene");
        UnitAnchor = WorldWithoutCamera.Get<Transform>("UnitAnchor");
        WorldConfig.SetWorldItemConfig(CameraRoot.Get<Camera>("Camera_main"));
        _contendGridRoot = WorldWithoutCamera.Get<Transform>("_contendGridRoot");
        _worldForgeRoot = WorldWithoutCamera.Get<Transform>("_forgeRoot");
        InitHelpers();
    }

    /// <summary>
    /// Clears the focus flag on the unit keyed by _focusCid, if one is loaded, and then resets the
    /// selection id.
    /// </summary>
    public void RemoveFocus ()
    {
        _WorldUnit nowFocus;
        if (planetMap.TryGetValue(_focusCid, out nowFocus))
        {
            nowFocus.SetFocus(false);
        }
        _focusCid = 0;
    }

    /// <summary>
    /// Hides the selection marker and forgets the tapped cell, but leaves any unit's focus flag as
    /// it is, unlike RemoveFocus.
    /// </summary>
    public void RemoveClickArea()
    {
        _selecter.Hide();
        _focusCid = 0;
    }

    public bool CheckInClick()
    {
        return _focusCid != 0;
    }

    /// <summary>
    /// Lazily builds one shared info object with land type and level -1, so every caller gets the
    /// same instance.
    /// </summary>
    private P_WorldUnitInfo GetEmptyUnitInfo()
    {
        if (_emptyInfo == null)
        {
            _emptyInfo = new P_WorldUnitInfo
            {
                land_type = -1,
                land_lv = -1,
            };
        }
        return _emptyInfo;
    }

    /// <summary>
    /// Linear scan of planetMap. CheckInPosition lets a unit that covers several cells match any of
    /// them, and the first match in dictionary order is returned.
    /// </summary>
    public bool FindPlanetByPosition(int planetId, out _WorldUnit planet)
    {
        foreach (KeyValuePair<int, _WorldUnit> pair in planetMap)
        {
            if (pair.Value.GetPlanetInfo().CheckInPosition(planetId))
            {
                planet = pair.Value;
                return true;
            }
        }
        planet = null;
        return false;
    }

    /// <summary>
    /// Same scan, but only units with land_type above 100 count. ClickArea uses this, so a cell
    /// covered only by a unit with a lower type, such as the -1 placeholder, is treated as empty.
    /// </summary>
    public bool FindPlanetByPositionAnd_land_type_Greater100(int planetId, out _WorldUnit planet)
    {
        foreach (KeyValuePair<int, _WorldUnit> pair in planetMap)
        {
            _WorldUnit unit = pair.Value;
            if (unit.GetPlanetInfo().CheckInPosition(planetId) && unit.GetPlanetInfo().land_type > 100)
            {
                planet = unit;
                return true;
            }
        }
        planet = null;
        return false;
    }

    /// <summary>
    /// Searches only the units in _unit_update_list and uses a square range on world grid
    /// coordinates. For example, with A at (10,10), B at (12,9) and range 2, dx is 2 and dy is 1,
    /// so B matches.
    /// </summary>
    public bool FindLandTypeInRange(int planetId, PlanetType landType, int range, out _WorldUnit planet)
    {
        int size = _unit_update_list.Count;
        for (int i = 0; i < size; i++)
        {
            _WorldUnit unit = _unit_update_list[i];
            P_WorldUnitInfo info = unit.GetPlanetInfo();
            if (info.GetPlanetType() == landType && IsInRange(planetId, info.planet_id, range))
            {
                planet = unit;
                return true;
            }
        }

        planet = null;
        return false;
    }

    /// <summary>
    /// Rounds half up to a grid cell: 3.5 becomes 4, 3.49 becomes 3 and -0.5 becomes 0. If a unit
    /// covers the cell, the marker goes to that unit's world position and uses its large flag.
    /// </summary>
    public void FocusArea(Vector2 pos)
    {
        pos.x = Mathf.Floor(pos.x + 0.5f);
        pos.y = Mathf.Floor(pos.y + 0.5f);
        int srtPlanetOid = pos.ToPlanetID();
        _WorldUnit selectTarget = null;
        bool isLarge = false;
        Vector2 selectPos = pos;
        if (FindPlanetByPosition(srtPlanetOid, out selectTarget))
        {
            isLarge = selectTarget.IsLargeUnit();
            selectPos = selectTarget.GetWorldPos();
        }
        _selecter.ShowAtPosition(isLarge, selectPos);
    }

    private bool IsInRange(int planetIdA, int planetIdB, int range)
    {
        var posA = WorldPositionCul.PlanetId_to_WorldPosV2(planetIdA);
        var posB = WorldPositionCul.PlanetId_to_WorldPosV2(planetIdB);
        return Mathf.Abs(posA.x - posB.x) <= range && Mathf.Abs(posA.y - posB.y) <= range;
    }

    /// <summary>
    /// Ignored while a scene animation runs. The previous selection is always cleared before the
    /// range check, so a tap outside the map leaves nothing selected.
    /// </summary>
    public void ClickArea(Vector2 pos)
    {
        if (WorldTrigger.Inst.CheckSceneInAnimation())
        {
            return;
        }
        _myWorldMove.Freeze();
        RemoveClickArea();

        pos.x = Mathf.Floor(pos.x + 0.5f);
        pos.y = Mathf.Floor(pos.y + 0.5f);
        
        if (WorldPosition.CheckPositionOutRange(pos))
        {
            return;
        }

        int srtPlanetOid = pos.ToPlanetID();
        // Stores the tapped cell id before the lookup, so AddWorldUnit can re-run this click when
        // that cell's unit arrives later.
        _focusCid = srtPlanetOid;
        _WorldUnit unit;
        if (FindPlanetByPositionAnd_land_type_Greater100(srtPlanetOid, out unit))
        {
            P_WorldUnitInfo info = unit.GetPlanetInfo();
            PlanetType ptp = info.GetPlanetType();
            if (ptp == PlanetType.StellarPoint || ptp == PlanetType.FocusPlanet)
            {
                _selecter.ShowClickStellar(info);
            }
            else if (ptp == PlanetType.CircularRuins)
            {
                _selecter.ShowCircleRuins(info);
            }
            else
            {
                unit.ShowDialog();
                // Other unit types open their own dialog, and the focus marker is moved to the
                // unit's own position instead of the tapped cell.
                pos = unit.GetWorldPos();
            }
        }
        else
        {
            _selecter.ShowClickEmpty(srtPlanetOid);
        }

        FocusArea (pos);
    }

    /// <summary>
    /// Copies the positive ids to a pooled list before removing them, because RemovePlanetId
    /// changes _containPosSet and removing during ForEach would disturb it. The 0 key is never
    /// collected.
    /// </summary>
    private void CleanAll()
    {
        ListPool<int>.Using(keylist =>
        {
            _containPosSet.ForEach(delegate (int key)
            {
                if (key > 0)
                {
                    keylist.Add(key);
                }
            });
            keylist.ForEach(RemovePlanetId);
            ResetMapPosOld();
        });
    }

    /// <summary>
    /// Position of the last refresh. ResetMapPosOld sets it to (-100,-100), so from a position such
    /// as (20,30) both differences exceed step and the next MoveWorld refreshes.
    /// </summary>
    private Vector2 map_pos_old;

    private void ResetMapPosOld()
    {
        map_pos_old = new Vector2(-100.0f, -100.0f);
    }

    public bool HasPlanetId(int planet_id) 
    {
        return planetMap.ContainsKey(planet_id);
    }

    /// <summary>
    /// Returns null when the id is not loaded.
    /// </summary>
    public _WorldUnit GetWorldUnit(int planet_id)
    {
        _WorldUnit unit;
        planetMap.TryGetValue(planet_id, out unit);
        return unit;
    }

    /// <summary>
    /// Removing the id from _containPosSet lets a later RefreshWorld request it again. _focusCid is
    /// left unchanged, so a unit re-added for that cell re-runs the click.
    /// </summary>
    public void RemovePlanetId(int planet_id)
    {
        if (_containPosSet.Contains(planet_id))
        {
            _containPosSet.Remove(planet_id);
            if (_focusCid == planet_id)
            {
                _selecter.Hide();
            }
            _WorldUnit unit;
            if (planetMap.TryGetValue(planet_id, out unit))
            {
                unit.RemoveFromAnchor();
                planetMap.Remove(planet_id);
            }
        }
    }

	/// <summary>
	/// MoveWorld runs first and may trigger a full refresh. The id is then dropped, so the reply
	/// re-adds it through ShowMapInfo. If the reply is empty, the id stays out of the set and the
	/// next RefreshWorld asks for it again.
	/// </summary>
	public void RefreshOnePlanet(int planet_id)
	{
        MoveWorld();
        RemovePlanetId(planet_id);
        WorldNetwork.Inst.getLocalMapByPos(planet_id, true, (List<P_WorldUnitInfo> data) => //request
        {
            OnOnePlanetInfoChange(planet_id, data);
        });
    }

    /// <summary>
    /// Listeners get only the first returned info, or null for an empty reply. The whole list is
    /// still shown.
    /// </summary>
    private void OnOnePlanetInfoChange(int planet_id, List<P_WorldUnitInfo> infos)
    {
        if (infos.Count == 0)
        {
            EventCenter.Instance.WorldUnitInfoChange.Broadcast(planet_id, null);
        }
        else
        {
            EventCenter.Instance.WorldUnitInfoChange.Broadcast(planet_id, infos[0]);
        }
        ShowMapInfo(infos);
    }

    public void RefreshWorld()
    {
        RefreshWorld(null);
    }

    /// <summary>
    /// CleanAll empties the set and resets map_pos_old before RefreshWorld, so every visible id is
    /// requested again and an area-change event can fire.
    /// </summary>
    public void UpdateWorldWithClean()
    {
        MoveWorld();
        RemoveClickArea();
        CleanAll();
        RefreshWorld();
    }

    // f_callback: 3D资源刷新到指定planetTID对应的位置后的回调
    public void RefreshWorld(Action f_callback)
    {
        // All markers are switched off first, so only those for cells visible in this pass end up
        // active.
        for (int i = 0; i < _planetContendGrid.Count; i++)
        {
            _planetContendGrid[i].SetActivie(false);
        }
        for (int i = 0; i < _planetContendForge.Count; i++)
        {
            _planetContendForge[i].SetActivie(false);
        }
        // Collects the ids that became visible in this pass. Only these are requested, since ids
        // already in the set are loaded or pending.
        var delList = ListPool<int>.Get();
        Vector2 nowPos = WorldPosition.Inst.PositionV2();
        int oldAreaIndex = WorldPosition.Inst.GetNowAreaIndex();
        WorldPositionCul.WorldGetVisibleArea(nowPos.x, nowPos.y, _longRange, _shortRange, WorldConfig.SEE_RADIUS, _preUpdateList);
        List<Vector2> contendVisible = null;
        List<Vector2> activity2108Visible = null;
        bool isPlanetContendActive = Singleton<PlanetContendBattle>.Instance.IsPlanetContendActive();
        bool existAcitvity2108 = ActInfo_2108.Instance != null;
        for (int i = 0; i < _preUpdateList.Count; i++)
        {
            int id = _preUpdateList[i];
            if (!_containPosSet.Contains(id))
            {
                _containPosSet.Add(id);
                // The new base position is marked but left out of the batch, because DoMovePlanet
                // loads it separately through RefreshOnePlanet.
                if (id != _newBasePos)
                {
                    delList.Add(id);
                }
            }

            // Contend-grid cells are collected only while the planet contend battle is active, and
            // the list is created on first use.
            if (isPlanetContendActive)
            {
                if (contendVisible == null)
                {
                    contendVisible = new List<Vector2>();
                }
                var worldPos = WorldPosition.PlanetId_to_WorldPos_V2(id);
                if (Singleton<PlanetContendBattle>.Instance.IsInContendStarArea(worldPos))
                {
                    contendVisible.Add(worldPos);
                }
            }
            
            // Forge markers apply only when the activity instance exists and the area at the start
            // of this refresh equals the configured activity area.
            if (existAcitvity2108 && oldAreaIndex == Cfg.Activity2108.WorldPos)
            {
                if (activity2108Visible == null)
                {
                    activity2108Visible = new List<Vector2>();
                }
                var worldPos = WorldPosition.PlanetId_to_WorldPos_V2(id);
                // Only cells inside the debuff area get a forge marker.
                if (ActInfo_2108.Instance.IsInDebuffArea(worldPos))
                {
                    activity2108Visible.Add(worldPos);
                }
            }
        }

        // The pool grows on demand. With 5 visible cells and 3 pooled markers, two new ones are
        // created, and extra pooled markers stay inactive.
        if (contendVisible != null)
        {
            for (int i = 0; i < contendVisible.Count; i++)
            {
                var worldPos = contendVisible[i];
                if (_planetContendGrid.Count <= i)
                {
                    _planetContendGrid.Add(new _ContendGrid(_contendGridRoot));
                }
                _planetContendGrid[i].SetPos(worldPos);
                _planetContendGrid[i].SetActivie(true);
            }
        }
        
        if (activity2108Visible != null)
        {
            for (int i = 0; i < activity2108Visible.Count; i++)
            {
                var worldPos = activity2108Visible[i];
                if (_planetContendForge.Count <= i)
                {
                    _planetContendForge.Add(new _ContendForge(_worldForgeRoot));
                }
                _planetContendForge[i].SetPos(worldPos);
                _planetContendForge[i].SetActivie(true);
            }
        }

        // The boundary effect is created once and then only toggled. Its origin is placed 15 cells
        // left of and below the focus planet's world position.
        if (Singleton<PlanetContendBattle>.Instance.IsPlanetContendActive())
        {
            if (_contendBoundary == null)
            {
                var go = GameObject.Instantiate(JDResources.Load<GameObject>("EffectHexGridEdge"), _contendGridRoot);
                go.transform.eulerAngles = Vector3.zero;
                _contendBoundary = go.GetComponent<EffectHexGridEdge>();
                _contendBoundary.Init();
                _contendBoundary.transform.localScale = new Vector3(21.94f, 21.94f, 21.94f);
                _contendBoundary.DrawEdges(30, 30);
                var focusId = Singleton<PlanetContendBattle>.Instance.GetFocusPlanetId();
                var worldPos = WorldPosition.PlanetId_to_WorldPos_V2(focusId);
                _contendBoundary.transform.localPosition = WorldPosition.WorldPosToScenePos(new Vector2(worldPos.x - 15, worldPos.y - 15));
            }
            _contendBoundary.gameObject.SetActive(true);
        }
        else if (_contendBoundary != null)
        {
            _contendBoundary.gameObject.SetActive(false);
        }

        int nowAreaIndex = WorldPosition.Inst.GetNowAreaIndex();
        // Compares the current area with the area of the last refreshed position. After
        // ResetMapPosOld, the sentinel position is what is compared.
        if (WorldPosition.Inst.GetNowAreaIndex() != WorldPositionCul.GetAreaIndex(map_pos_old[0], map_pos_old[1]))   //星区改变时
        {
            EventCenter.Instance.EntryGalaxyArea.Broadcast(nowAreaIndex);
        }
        // The position is stored before the request, so MoveWorld calls made before the reply do
        // not refresh again for the same spot.
        map_pos_old[0] = nowPos.x;
        map_pos_old[1] = nowPos.y;            
        _mySceneBG.SetBG(WorldPositionCul.GetAreaIndex(nowPos.x, nowPos.y) == WorldConfig.CENTER_AREA_INDEX);
        // Out-of-range ids are dropped before the request goes out.
        CheckUnitPos();
        // f_callback runs only after the replied units are built. The pirate UI check is put off
        // to the next frame and skipped if WorldTrigger is gone.
        WorldNetwork.Inst.getLocalMapByPos(delList, true, (List<P_WorldUnitInfo> units, Action fall_callback) =>       //request
        {
            ShowMapInfo(units, f_callback);
            if (SingletonMark<M_AtkPirate>.Exist())
            {
                _Scheduler.Instance.PerformInNextFrame(() =>
                {
                    if (WorldTrigger.Inst != null)
                        WorldTrigger.Inst.SetCheckExUI();
                });
            }
        });
        ListPool<int>.Release(delList);
    }

    /// <summary>
    /// keylist is filled with the ids in _containPosSet that lie outside the ranges around the
    /// current position. The loop walks the pooled copy because RemovePlanetId changes the set. Key
    /// 0 is never removed.
    /// </summary>
    private void CheckUnitPos()
    {
        ListPool<int>.Using(keylist =>
        {
            WorldPositionCul.CheckListPosInRange(_containPosSet.List,
                WorldPosition.Inst.GetX(),
                WorldPosition.Inst.GetY(), 2,
                _longRange,
                _shortRange,
                keylist);
            for (int i = 0; i < keylist.Count; i++)
            {
                int key = keylist[i];
                if (planetMap.ContainsKey(key) && key == _focusCid)
                {
                    RemoveClickArea();
                }
                if (key > 0)
                {
                    RemovePlanetId(key);
                    _effectMgr.Remove2111PointEffect(key);
                }
            }
        });
    }

    /// <summary>
    /// Called often. The ground, the menu anchor, the camera and the fleets are updated every time,
    /// but a full refresh happens only after moving at least step since the last one.
    /// </summary>
    public void MoveWorld()
    {
        _groundMove.MoveGround();

        Vector2 nowPos = WorldPosition.Inst.PositionV2();
        _myMainMenu.SetDefaulPos(nowPos.x, nowPos.y);
        if (Mathf.Abs(map_pos_old.x - nowPos.x) >= step || Mathf.Abs(map_pos_old.y - nowPos.y) >= step)
        {
            RefreshWorld();
        }
        MoveCamera();
        _fleetControl.SetUpdate();
    }

    public void MoveCamera()
    {
        CameraAnchor.localPosition = WorldPosition.WorldPosToScenePos(WorldPosition.Inst.PositionV2());
    }

    private void ShowMapInfo(List<P_WorldUnitInfo> data)
    {
        ShowMapInfo(data, null);
    }

    /// <summary>
    /// Each id is removed before it is added, so a repeated id replaces its unit instead of making
    /// Dictionary.Add throw. The star-destroyer and contend passes then run over all tracked units,
    /// and the callback runs last.
    /// </summary>
    private void ShowMapInfo(List<P_WorldUnitInfo> data, Action f_callback)
    {
        for (int i = 0; i < data.Count; i++)
        {
            P_WorldUnitInfo unitInfo = data[i];
            RemovePlanetId(unitInfo.planet_id);
            AddWorldUnit(unitInfo);
            Update2111PointEffect(unitInfo);
        }
        CheckStarDestroyerShow();
        RecordContendPlants();

        _updateList.Clear();
        if (f_callback != null)
        {
            f_callback();
        }
    }

    /// <summary>
    /// Only focus planets and stellar points are recorded, and only while the contend battle is
    /// active.
    /// </summary>
    private void RecordContendPlants()
    {
        if (Singleton<PlanetContendBattle>.Instance.IsPlanetContendActive())
        {
            int count = _unit_update_list.Count;
            for (int i = 0; i < count; i++)
            {
                _WorldUnit unit = _unit_update_list[i];
                P_WorldUnitInfo info = unit.GetPlanetInfo();
                PlanetType type = info.GetPlanetType();
                if (type == PlanetType.FocusPlanet || type == PlanetType.StellarPoint)
                {
                    Singleton<PlanetContendBattle>.Instance.RecordStellarInfo(info.planet_id, info);
                }
            }
        }
    }

    /// <summary>
    /// Only dead stars are checked. A shot shows while end_ts is later than server time: with
    /// end_ts 1000 and now 999 it shows, but not when they are equal.
    /// </summary>
    private void CheckStarDestroyerShow()
    {
        int count = _unit_update_list.Count;
        long now = TimeManager.ServerTimestamp;
        for (int i = 0; i < count; i++)
        {
            _WorldUnit unit = _unit_update_list[i];
            P_WorldUnitInfo info = unit.GetPlanetInfo();
            if (info.GetPlanetType() != PlanetType.DeadStar)
            {
                continue;
            }
            P_checkStarDestroyer jfz = WorldInfo.Inst.LookupStarDestroyerByAttacker(info.planet_id);
            if (jfz != null && jfz.end_ts > now)
            {
                unit.SetStarDestroyer(jfz.atk_castle_id, jfz.def_castle_id);
            }
        }
    }

    #region FramPosition

    private void AddFarmReses()
    {
        Vector2 playerPos = WorldPosition.GetPlayerCastlePosition();
        if (WorldPosition.Inst.IsPositionInRange(playerPos, 10.0f))
        {
            _updateList.ForEach(TryAddFarmRes);
        }
    }

	private void FreeAllFramResPosition(List<int> poslist)
    {
        for (int i = 0; i < poslist.Count; i++)
        {
        }
    }

    private void UpdateFramResPosition(P_WorldUnitInfo info)
    {
        if (info.GetPositionCount() != 1)   // Fram res only occupy one position
        {
            List<int> poslist = info.GetPositions();
            for (int i = 0; i < poslist.Count; i++)
            {
            }
        }
    }

    #endregion FramPosition

    /// <summary>
    /// The id is marked in the set even when _WorldUnit.Get returns null, so it is not requested
    /// again while it stays in view.
    /// </summary>
    private void AddWorldUnit(P_WorldUnitInfo unitInfo)
    {
        _WorldUnit unit = _WorldUnit.Get(unitInfo);
        if (!_containPosSet.Contains(unitInfo.planet_id))
        {
            _containPosSet.Add(unitInfo.planet_id);
        }

        if (unit != null)
        {
            unit.SetObjAnchor(UnitAnchor);
            planetMap.Add(unitInfo.planet_id, unit);
            unit.SetInfo(unitInfo);
            // If the new unit covers the tapped cell, the click is replayed so the dialog and
            // marker follow the fresh data.
            if (unitInfo.CheckInPosition(_focusCid))
            {
                RemoveClickArea();
                ClickArea(unitInfo.GetPosV2());
            }

            if (_flashPos.Contains(unitInfo.planet_id))
            {
                _flashPos.Remove(unitInfo.planet_id);

                PlanetType pt = unitInfo.GetPlanetType();
                if (pt == PlanetType.Player || pt == PlanetType.RemainC || 
                    pt == PlanetType.RemainB || pt == PlanetType.RemainA 
                    || pt == PlanetType.Act2108CopyBase)
                {
                    _effectMgr.SetPlanetWarpEntry(unitInfo.planet_id, unitInfo.GetPlanetType());
                }
            }
            else
            {
                unit.ShowAll();
            }
        }
    }

    private void TryAddFarmRes(int planet_id)
    {
    }

    /// <summary>
    /// Both base ids are recorded before the state check, so even a state 0 move changes which
    /// pushes OnUpdatePosPush ignores.
    /// </summary>
    private void DoMovePlanet(int oid, P_MovePlanet data)
    {
        _laseBasePos = oid;
        _newBasePos = data.planet_id;

        if (data.state == 0)
        {
            return;
        }
        
        RemoveClickArea();
        _myWorldMove.Freeze();
        _flashPos.Add(_newBasePos);
        WorldPosition.Inst.SetPosition(_newBasePos);
        WorldTrigger.Inst.SetSceneInAnimation(true);
        // When the old base is loaded, its leave effect plays first. The tween's OnComplete then
        // waits 2 seconds before loading the new base and ending the animation. Otherwise the new
        // base loads at once.
        if (planetMap.ContainsKey(_laseBasePos))
        {
            // Hide Old
            _effectMgr.SetPlanetWarpLeave(_laseBasePos, PlanetType.Player);
            DgRoot.DOScaleZ(1, 2.0f).OnComplete(delegate
            {
                // Show New
                RefreshOnePlanet(_newBasePos);
                WorldTrigger.Inst.SetSceneInAnimation(false);
                TO_Report.Inst.PlaySound(10006);
            });
        }
        else
        {
            // Show New
            RefreshOnePlanet(_newBasePos);
            WorldTrigger.Inst.SetSceneInAnimation(false);
            DgRoot.DOScaleZ(1, 2.5f).OnComplete(delegate
            {
                TO_Report.Inst.PlaySound(10006);
            });
        }
    }

    /// <summary>
    /// Does nothing unless the activity is running. Id 0 rebuilds every link effect; any other id
    /// refreshes that gate's links, using an empty list when it has none.
    /// </summary>
    private void UpdateStarGateLink(int starGateId)
    {
        if (ActInfo_2108.Instance != null && ActInfo_2108.Instance.IsDuration())
        {
            if (starGateId == 0)
            {
                _effectMgr.ClearAllStarGateLinkEffect();
                for (int i = 0; i < ActInfo_2108.Instance.StarGateLink.Count; i++)
                {
                    var information = ActInfo_2108.Instance.StarGateLink[i];
                    _effectMgr.CreateStarGateLinkEffect(information.castle_id, information.user_castle_id);
                }
            }
            else
            {
                var dic = ActInfo_2108.Instance.DicStarGateLink;
                var allLinkdPos = dic.ContainsKey(starGateId) ? dic[starGateId] : new List<int>();
                _effectMgr.RefreshStarGateLinkEffects(starGateId, allLinkdPos);
            }
        }
    }

    /// <summary>
    /// Clears all base-link effects and recreates one for each remain link.
    /// </summary>
    private void UpdateRemainLinks()
    {
        var list = Singleton<RemainsInfo>.Instance.AllRemainLink;
        _effectMgr.ClearAllBaseLinkEffect();
        for (int i = 0; i < list.Count; i++)
        {
            P_RemainLinkInfo linkInf = list[i];
            _effectMgr.CreateBaseLinkEffect(linkInf.castle_id1, linkInf.castle_id2);
        }
    }

    /// <summary>
    /// Skipped while BattleLeftTime is above 0. Otherwise an effect is created when a battle
    /// entry's castle_id equals this planet, and an existing effect is removed when no entry does.
    /// </summary>
    private void Update2111PointEffect(P_WorldUnitInfo planetInfo)
    {
        if (ActInfo_2111.Instance == null)
        {
            return;
        }
        if (ActInfo_2111.Instance.BattleLeftTime > 0)
        {
            return;
        }
        int planetPos = planetInfo.planet_id;
        List<P_2111BattleInfo> battleInfo = ActInfo_2111.Instance.BattleInfoList;
        if (!_effectMgr.IsExist2111Point(planetPos))
        {
            for (int i = 0; i < battleInfo.Count; i++)
            {
                P_2111BattleInfo battle = battleInfo[i];
                if (battle.castle_id == planetPos)
                {
                    _effectMgr.Create2111PointEffect(planetPos, planetInfo.state);
                    break;
                }
            }
        }
        else
        {
            bool has = false;
            for (int i = 0; i < battleInfo.Count; i++)
            {
                P_2111BattleInfo battle = battleInfo[i];
                if (battle.castle_id == planetPos)
                {
                    has = true;
                    break;
                }
            }
            if (!has)
            {
                _effectMgr.Remove2111PointEffect(planetPos);
            }
        }
    }

    /// <summary>
    /// Single ids get RefreshOnePlanet, and 0 or non-positive values get a full
    /// UpdateWorldWithClean.
    /// </summary>
    private void InitEvent()
    {
        EventCenter.Instance.EntryGalaxyArea.AddListener((index) =>
        {
            _areaBoard.ShowArea(Cfg.CastleName.GetAreaName(index));
        });
        EventCenter.Instance.MovePlanet.AddListener(DoMovePlanet);
        EventCenter.Instance.AddPushListener(OpcodePush.BEAT_WILD_PRIATES, OnBeatWildPiratePush);
        EventCenter.Instance.AddPushListener(OpcodePush.BASE_WARP_LEAVE, OnBaseWarpLeavePush);
        EventCenter.Instance.AddPushListener(OpcodePush.UPDATE_POS, OnUpdatePosPush);
        
        WorldInfo.Inst.StarDestroyerStatusEvent.AddListener(StarDestroyerPush);
        EventCenter.Instance.GetWildDropInfoFailire.AddListener((pid) =>
        {
            if (pid == 0)
            {
                this.UpdateWorldWithClean();
            }
            else
            {
                this.RefreshOnePlanet(pid);
            }
        });
        EventCenter.Instance.WorldUpdatePosition.AddListener((pos) =>
        {
            if (pos > 0)
            {
                this.RefreshOnePlanet(pos);
            }
            else
            {
                this.UpdateWorldWithClean();
            }
        });
        EventCenter.Instance.LeagueChange.AddListener(this.UpdateWorldWithClean);
        EventCenter.Instance.BHBattleOnPushState.AddListener(this.OnPushBHState);
        WorldInfo.Inst.PirateWinLvUpdatedEvent.AddListener(this.OnWorldPirateAttackLevelTrigger);

        EventCenter.Instance.Update2108StarGateLink.AddListener(this.UpdateStarGateLink);
        EventCenter.Instance.UpdateRemainLinks.AddListener(this.UpdateRemainLinks);
    }

    /// <summary>
    /// Refreshes this fixed planet only if it is currently loaded.
    /// </summary>
    private void OnPushBHState()
    {
        if (GetWorldUnit(1250250) != null)
        {
            RefreshOnePlanet(1250250);
        }
    }

    /// <summary> 刷新被打野的api </summary>
    private void OnBeatWildPiratePush(int code, string data2)
    {
        int WildPiratePlanetId = int.Parse (data2.Split(',')[0]);
        _effectMgr.SetGridEffect(GRID_EFFECT.VICTORY, WildPiratePlanetId);
    }

    // 城堡离开
    private void OnBaseWarpLeavePush(int code, string data2)
    {
        int planet_id = int.Parse(data2);
        if (planet_id != _laseBasePos && !Singleton<MoonsInSpace>.Instance.IsMyPlanet(planet_id))
        {
            _effectMgr.SetPlanetWarpLeave(planet_id, PlanetType.Undefined);
        }
    }
    
    /// <summary>
    /// Status 1 fires the shot, and shipyard data is refreshed when the defender is the player's
    /// castle or matches a MoonList value. Status 2 removes the fleet and closes the unit's
    /// display. Status 0 adds it and reloads both ends. Any other status is ignored.
    /// </summary>
    public void StarDestroyerPush(P_StarDestroyerStatus paramData)
    {
        JDDebug.Dump(paramData, "----P_StarDestroyerStatus----");
        switch (paramData.status)
        {
            case 1:
                SetStarDestroyer(paramData.id, paramData.atk_castle_id, paramData.def_castle_id);
                if (paramData.def_castle_id == Singleton<PlayerInfo>.Instance.Info.castle_id)
                {
                    Singleton<ShipYardInfo>.Instance.Refresh(delegate
                    {
                    });
                    Singleton<ShipYardShieldInfo>.Instance.RefreshYardShield(null);
                }
                else
                {
                    foreach (var item in Singleton<MoonsInSpace>.Instance.MoonList)
                    {
                        if (item.Value == paramData.def_castle_id)
                        {
                            Singleton<ShipYardInfo>.Instance.Refresh(delegate
                            {
                            });
                            Singleton<ShipYardShieldInfo>.Instance.RefreshYardShield(null);
                            break;
                        }
                    }
                }
                break;
            case 2:
                {
	                _fleetControl.RemoveStarDestroyer(paramData.id, paramData.atk_castle_id, paramData.def_castle_id);
                    _WorldUnit worldUnit = GetWorldUnit(paramData.atk_castle_id);
                    if (worldUnit != null)
                    {
                        worldUnit.CloseStarDestroyer();
                    }
                    break;
                }
            case 0:
                {
                    _fleetControl.AddStarDestroyer(paramData.id, paramData.atk_castle_id, paramData.def_castle_id);
                    RefreshOnePlanet(paramData.atk_castle_id);
                    RefreshOnePlanet(paramData.def_castle_id);
                    break;
                }
        }
    }

    /// <summary>
    /// 0 means a full clean refresh. The player's own move ids and planets with a shot in flight
    /// are skipped. An id not yet loaded is added to _flashPos so it appears with a warp effect.
    /// </summary>
    private void OnUpdatePosPush(int code, string data2)
    {
        int planet_id = int.Parse(data2);
        if (planet_id == 0)
        {
            UpdateWorldWithClean();
            return;
        }
        if(planet_id != _newBasePos && planet_id != _laseBasePos)
        {
            if (!_lockPlanetIDs.Contains(planet_id))
            {
                if (!planetMap.ContainsKey(planet_id))
                {
                    _flashPos.Add(planet_id);
                }
                RefreshOnePlanet(planet_id);
            }
        }
    }

    public void JumpToBase()
    {
        JumpTo(WorldPosition.PlanetId_to_WorldPos_V2(Uinfo.Instance.Player.Info.castle_id));
    }

    public void JumpTo(int PID, Action ac = null)
    {
        JumpTo(WorldPosition.PlanetId_to_WorldPos_V2(PID), ac);
    }

    /// <summary>
    /// Below map step 50, jumping to an area other than the player's shows an alert and returns, so
    /// ac never runs. MoveWorld, FocusArea and ac run only after the refreshed units are shown.
    /// </summary>
    public void JumpTo(Vector2 jumpTgtPos, Action ac = null)
    {
        if (WorldUtils.Inst.GetMapStep() < 50 && WorldPositionCul.GetAreaIndex(jumpTgtPos.x, jumpTgtPos.y) != WorldPosition.GetPlayerAreaIndex())
        {
            Alert.Ok(Lang.Get("现阶段无法观察到其他星区"));
            return;
        }
        WorldPosition.Inst.SetPosition(jumpTgtPos);
        RemoveClickArea();
        _myWorldMove.Freeze();
        RefreshWorld(()=>{
            MoveWorld ();
            FocusArea(jumpTgtPos);
            if (ac != null)
            {
                ac();
            }
        });
    }

    /// <summary>
    /// Builds a unit from the shared empty info and stores it under key 0. It is not added to
    /// _containPosSet, so CleanAll and CheckUnitPos never drop it.
    /// </summary>
    private void InitEptUnit()
    {
        P_WorldUnitInfo empty = GetEmptyUnitInfo();
        _WorldUnit unit = _WorldUnit.Get(empty);
        if (unit != null)
        {
            Transform unitAnchor = UnitAnchor;
            unit.SetObjAnchor(unitAnchor);
            planetMap.Add(0, unit);
            unit.SetInfo(empty);
            _eptUnit = unit;
        }
    }

    #region World unity function

    /// <summary>
    /// ResetMapPosOld is overwritten by the current position at the end, so the first MoveWorld
    /// refreshes only after a real move. Start triggers the first load through JumpTo.
    /// </summary>
    public void Awake()
    {
        _longRange = LongRange * RangeEdge;
        _shortRange = ShortRange * RangeEdge;
        ResetMapPosOld();
        ResetBasePos();

        _myMainMenu.Awake();
        _fleetControl.Awake();

        map_pos_old = WorldPosition.Inst.PositionV2();
        InitEvent();
        InitEptUnit();
        RegisterTriggerEventHandlers();
    }

    public void ResetBasePos()
    {
        _laseBasePos = -1;
        _newBasePos = -1;
    }

    /// <summary>
    /// JumpTo on the player's castle does the first world load. The animation flag is cleared
    /// afterwards.
    /// </summary>
    public void Start()
    {
        _helpersManager.Start();
        InitWorldBattleInfo();
        JumpTo(Uinfo.Instance.Player.Info.castle_id);
        _trigger.SetSceneInAnimation(false);
    }

    public void InitWorldBattleInfo()
    {
        if (GameSceneWorld.ENABLE_BLACKHOLE)
        {
            _BHB_STATUS.Inst.Ready();
        }
        WorldHomePlanet.Inst.Init();
    }

    /// <summary>
    /// Must mirror UnregisterTriggerEventHandlers exactly, or a handler would stay attached.
    /// </summary>
    private void RegisterTriggerEventHandlers()
    {
        _trigger.QuitClickTriggerEventHandler += RemoveClickArea;
        _trigger.NextTargetPosTriggerEventHandler += OnNextTargetPosTigger;
        _trigger.WorldUpdateTriggerEventHandler += UpdateWorldWithClean;
        _trigger.NextFocusTriggerEventHandler += OnNextFocusTrigger;
        _trigger.CheckExUITriggerEventHandler += OnCheckExUITrigger;
        _trigger.PirateAttackLevelTriggerEventHandler += OnWorldPirateAttackLevelTrigger;
    }

    private void UnregisterTriggerEventHandlers()
    {
        _trigger.QuitClickTriggerEventHandler -= RemoveClickArea;
        _trigger.NextTargetPosTriggerEventHandler -= OnNextTargetPosTigger;
        _trigger.WorldUpdateTriggerEventHandler -= UpdateWorldWithClean;
        _trigger.NextFocusTriggerEventHandler -= OnNextFocusTrigger;
        _trigger.CheckExUITriggerEventHandler -= OnCheckExUITrigger;
        _trigger.PirateAttackLevelTriggerEventHandler -= OnWorldPirateAttackLevelTrigger;
    }

    private void OnCheckExUITrigger()
    {
        _unit_update_list.ForEach((_WorldUnit unit) => unit.CheckExUI());
    }

    private void OnWorldPirateAttackLevelTrigger()
    {
        _unit_update_list.ForEach((_WorldUnit unit) => unit.OnWorldPirateAttackLevelTrigger());
    }

    /// <summary>
    /// The target area is requested first. The post-jump action is read from the trigger only when
    /// the reply arrives.
    /// </summary>
    private void OnNextTargetPosTigger(int pos)
    {
        WorldNetwork.Inst.getLocalMapByPos(pos, false, (List<P_WorldUnitInfo> info, Action callback) =>
        {
            Action acAfterJump = _trigger.CheckAcAfterJump();
            JumpTo(pos, acAfterJump);
        });
    }

    /// <summary>
    /// Set by the trigger and consumed by Update.
    /// </summary>
    private int _nextFocusCid;
    private void OnNextFocusTrigger(int nextFocusId)
    {
        _nextFocusCid = nextFocusId;
    }

    public void Update()
    {
        // Touch is turned off while the world root is inactive.
        if (!WorldWithoutCamera.gameObject.activeSelf)
        {
            _myTouchHandle.SetTouchDisable();
        }
        _helpersManager.SceneUpdate();
        // The count is read before the loop, so units added during it wait until the next frame.
        int UpdateCount = _unit_update_list.Count;
        for (int i = 0; i < UpdateCount; i++)
        {
            _unit_update_list[i].Update();
        }

        // _nextFocusCid is cleared once handled, so the focus or tap is applied a single time,
        // once the target is loaded, or right away in the centre area.
        if (_nextFocusCid > 0)
        {
            if (WorldPosition.Inst.GetNowAreaIndex() == WorldConfig.CENTER_AREA_INDEX || planetMap.ContainsKey(_nextFocusCid))
            {
                if (_trigger.CheckFocusClick())
                {
                    ClickArea(WorldPosition.PlanetId_to_WorldPos_V2(_nextFocusCid));
                }
                else
                {
                    FocusArea(WorldPosition.PlanetId_to_WorldPos_V2(_nextFocusCid));
                }
                _nextFocusCid = 0;
            }
        }

        if (_bulletList.Count > 0)
        {
            // Iterating backwards keeps RemoveAt from skipping the next bullet. A finished bullet
            // is removed on the frame after it reports Done.
            for (int i = _bulletList.Count - 1; i >= 0; i--)
            {
                if (_bulletList[i].Done)
                {
                    _bulletList.RemoveAt(i);
                }
                else
                {
                    _bulletList[i].Update();
                }
            }
        }
    }

    public void AddToUpdate(_WorldUnit unit)
    {
        _unit_update_list.Add(unit);
    }

    public void RemoveFromUpdate(_WorldUnit unit)
    {
        _unit_update_list.Remove(unit);
    }
    #endregion

    #region World HomePlanet

    /// <summary>
    /// Must run before InitObjectGourp and Awake, which use these fields. The trigger and the
    /// object pool reuse their Inst instances instead of new objects.
    /// </summary>
    public void CreateHelpers()
    {
        _helpersManager = new WorldHelpersManager();

        _trigger = this.AddHelper(WorldTrigger.Inst);
        _worldTransition = this.AddHelper<WorldTransitionsController>(new WorldTransitionsController());
        _myWorldMove = this.AddHelper<WorldMove>(new WorldMove());
        _groundMove = this.AddHelper<WorldGroundMove>(new WorldGroundMove());
        _myTouchHandle = this.AddHelper<WorldTouchHandler>(new WorldTouchHandler());
        _myMainMenu = this.AddHelper<_WorldMainMenu>(new _WorldMainMenu());
        _worldBuilding = this.AddHelper<_WorldMidBuilding>(new _WorldMidBuilding());
        _effectMgr = this.AddHelper<WorldEffectManager>(new WorldEffectManager());
        _objPool = this.AddHelper(WorldObjPool.Inst);
        _fleetControl = this.AddHelper<_WorldFleetControl>(new _WorldFleetControl());
        _selecter = this.AddHelper<WorldSelectEffect>(new WorldSelectEffect());
    }

	/// <summary>
	/// Wires each helper to its scene objects. The object pool and fleet control are set up first,
	/// and the helper manager last.
	/// </summary>
	public void InitHelpers()
	{
		_objPool.Init(ObjPool, ObjPool_active, this);
		_fleetControl.Init(UnitAnchor, ObjPool);
		_trigger.Init(this.gameObject);
		_worldTransition.Init(CameraRoot.Get<Transform>("_worldTransition").gameObject);
		_groundMove.Init(WorldWithoutCamera);
		_effectMgr.Init(this);
		WorldUtils.Inst.Init();
		_myMainMenu.Init(WorldWithoutCamera.Get<ObjectGroup>("pfb_WorldMainMenu"), CameraRoot, this);
		_myWorldMove.Init(this);
		_myTouchHandle.Init(this, _myWorldMove, WorldWithoutCamera.Get<_WorldTouchPanel>("_TouchPanel"), _groundMove.GridTsm);
		WorldUtils.Inst.SetDG(DgRoot);
		_worldBuilding.Init(WorldWithoutCamera.Get<Transform>("UnitAnchor_low"));
		_selecter.Init(UnitAnchor);
		_helpersManager.Init(this.gameObject);
	}

    public T AddHelper<T>(T helper) where T : HelperBase
    {
        _helpersManager.AddHelper(helper);
        return helper;
    }

    /// <summary>
    /// With a positive id, the optional removal forces a fresh request, and the callback gets the
    /// unit or null after the jump. If JumpTo is blocked by the area check, neither the callback
    /// nor UpdateRemainLinks runs. The scene switch happens only when not already in World.
    /// </summary>
    public void EnterWorld(bool skipEnterEffect = false, int jumpToPlanetID = 0, Action<_WorldUnit> callbackAction = null, bool needCleanTargetPos = false)
    {
        DialogManager.CloseAllDialog();
        if (jumpToPlanetID > 0)
        {
            if (needCleanTargetPos)
            {
                RemovePlanetId(jumpToPlanetID);
            }
            JumpTo(jumpToPlanetID, () =>
            {
                _WorldUnit unit = GetWorldUnit(jumpToPlanetID);
                if (callbackAction != null)
                {
                    callbackAction(unit);
                }
                UpdateRemainLinks();
            });
        }
        else
        {
            if (callbackAction != null)
            {
                callbackAction(null);
            }
            UpdateRemainLinks();
        }

        if (_GameSceneManager.Instance.CurrentScene.Name != "World")
        {
            if (skipEnterEffect)
            {
                WorldTrigger.Inst.SkipWorldEnter();
            }
            _GameSceneManager.Instance.SwitchScene("World");
        }
    }

    /// <summary>
    /// Enters without the entry effect and highlights the 5x5 grid only if the unit loaded.
    /// </summary>
    public void JumpToPos_ShowGridHighLight_5x5(int planetID)
    {
        EnterWorld(true, planetID, (data) =>
        {
            if (planetID > 0)
            {
                _WorldUnit unit = GetWorldUnit(planetID);
                if (unit != null)
                {
                    unit.AddGridHighLight_5x5();
                }
            }
        });
    }

    public void AddGridHighLight_11x11(int planetID)
    {
        _effectMgr.AddGridHighLight_11x11(planetID);
    }

    /// <summary>
    /// A bullet with the same id is never added twice. The source planet stays locked against
    /// position pushes until OnDone clears its star-destroyer state and unlocks it.
    /// </summary>
    public void SetStarDestroyer(int id, int startPos, int endPos)
    {
        if (_bulletList.Exists((WorldBullet bullet) => bullet.BulletId == id))
        {
            return;
        }

        _WorldUnit srcUnit;
        if (planetMap.TryGetValue(startPos, out srcUnit))
        {
            srcUnit.FireStarDestroyer();
        }

        _lockPlanetIDs.Add(startPos);
        WorldBullet bullet = new WorldBullet(this.UnitAnchor)
        {
            BulletId = id,
            FlyEffectName = "PFB_World_Jianxingpao_fly",
            HitEffectName = "PFB_World_Jianxingpao_hit",
            OnDone = (int sPos, int ePos) =>
            {
                _WorldUnit srcUnit1;
                if (planetMap.TryGetValue(sPos, out srcUnit1))
                {
                    srcUnit1.RemoveStarDestroyer();
                    srcUnit1.RefreshUI();
                }
                _lockPlanetIDs.Remove(sPos);
            }
        };
        bullet.SetStartAndEnd(startPos, endPos);
        _bulletList.Add(bullet);
    }
    #endregion HomePlanet
    #region UGUI

    public void OnHide()
    {
        _selecter.Hide();
    }

    /// <summary>
    /// Loads the new planet at once with a flash entry. The animation flag is set and cleared
    /// around RefreshOnePlanet, and the tween only delays the second sound by 2.5 seconds.
    /// </summary>
    public void DoCreateWormHole(int pid)
    {
        DialogManager.CloseAllDialog();
        if (_GameSceneManager.Instance.CurrentScene.Name != "World")
        {
            WorldTrigger.Inst.SkipWorldEnter();
            _GameSceneManager.Instance.SwitchScene("World");
        }

        RemoveClickArea();
        _myWorldMove.Freeze();
        _flashPos.Add(pid);
        WorldPosition.Inst.SetPosition(pid);
        WorldTrigger.Inst.SetSceneInAnimation(true);
        // Show New
        RefreshOnePlanet(pid);
        WorldTrigger.Inst.SetSceneInAnimation(false);
        TO_Report.Inst.PlaySound(10005);
        DgRoot.DOScaleZ(1, 2.5f).OnComplete(delegate
        {
            TO_Report.Inst.PlaySound(10006);
        });
    }
    #endregion UGUI
}
