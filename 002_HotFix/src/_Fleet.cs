/*
 * Shows one fleet march on the world map: a root placed at the start planet, a march line to the
 * target, an optional target arrow and ship models moved along the path. InitObj binds the child
 * nodes first. SetFleetInfo then stores the march data and calls SetActionInfo, which reads its
 * timestamps, so _fleetInfo must be set before SetActionInfo runs. Update expects a time on the
 * Time.time scale, since all stored times are converted to it, and it slides the ship toward the
 * target until the end time passes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class _Fleet
{
    private int _fleetVer = 0;// 行军阶段的版本，这个版本不是自动增长。也不是服务器返回自动增长，用来校验非连续领信息的版本信息，无表现上意义

    //组件
    private FleetMode _fleetMode;
    private int _bid;
    public GameObject gameObject { get; private set; }
    public Transform transform { get; private set; }
    public string name { get => gameObject.name; }
    private Transform _ship;  // 飞船节点
    private Transform _effect; // 特效节点

    private _mapFleetLine _mapLine; // 行军线节点
    private _mapFleetLine _mapLine2; // 行军线
    P_FleetAction_common _fleetInfo;

    // 运动过程数据
    Vector3 pstart;
    Vector3 pend;
    // 启程时间、到达时间，结束时间
    float _startTs, _reachTs, _endTs, _reachDs;
    WorldEffect _arrow; // 箭头特效

    ObjectGroup Obj;

    public void InitObj(ObjectGroup obj) {
        Obj = obj;
        gameObject = Obj.gameObject;
        transform = Obj.transform;
        _ship = obj.Get<Transform>("ShipRoot");
        _effect = obj.Get<Transform>("EffectRoot");
        _mapLine = new _mapFleetLine();
        _mapLine.Init(obj.Get<Transform>("PlaneFleetLine").gameObject);
        _mapLine2 = new _mapFleetLine();
        _mapLine2.Init(obj.Get<Transform>("PlaneFleetLine02").gameObject);
    }

    public int Ver() {
        return _fleetVer;
    }

    public void SetVer(int ver) {
        _fleetVer = ver;
    }

    /// <summary>
    /// 设置位置数据
    /// </summary>
    /// <param name="tgt_cid">目标城市id</param>
    /// <param name="src_cid">源目标id</param>
    /// <param name="bid">战斗ID</param>
    public void  SetActionInfo(int tgt_cid, int src_cid, int bid, int battletype, int state, int uid, FleetMode fleetMode) {
        var tgt_p = WorldPosition.PlanetId_to_WorldPos_V2(tgt_cid);
        var src_p = WorldPosition.PlanetId_to_WorldPos_V2(src_cid);
        _bid = bid;
        _fleetMode = fleetMode;
        pstart = WorldPosition.WorldPosToScenePos(src_p);
        pend = WorldPosition.WorldPosToScenePos(tgt_p);

        transform.localPosition = pstart;


        
        var nowTs = TimeManager.ServerTimestamp;
        // Server timestamps are shifted onto the Time.time clock: end 1000, server now 990 and
        // Time.time 50 give _endTs 60.
        _endTs = _fleetInfo.GetEndTs() - nowTs + Time.time;// 结束的时间
        _startTs = _fleetInfo.GetStartTs()  - nowTs + Time.time;  // 开始的时间
        // Reach time keeps its server offset from the start, so a 30 s travel gives _reachTs =
        // _startTs + 30.
        _reachTs = _fleetInfo.GetReachTs() - _fleetInfo.GetStartTs()  + _startTs ;
        // _reachDs is the fraction of the path left uncovered, capped at 0.6; for battle types
        // 91–99 the gap is 15.2 units, otherwise 3.42. A usual 34.2-unit march stops at 90 %,
        // while a zero distance divides to infinity and falls back to 0.6.
        if(battletype > 90 && battletype <100)
        {
            _reachDs = Mathf.Min(15.2f / Vector3.Distance(pend, pstart), 0.6f);
        }
        else
        {
            _reachDs = Mathf.Min(3.42f / Vector3.Distance(pend, pstart), 0.6f);
        }

        if (_endTs > Time.time)
        {
            _ship.gameObject.SetActive(true);
        }
        else
        {
            _ship.gameObject.SetActive(false);
        }

        FleetLineType type;
        // Own marches use the friend style, marches whose state equals the player's league id use
        // the group style, and all others are hostile.
        if (uid == User.Uid)
        {
            type = FleetLineType.Friend;
        }
        else if (state == Uinfo.Instance.Player.Info.league_id)
        {
            type = FleetLineType.Group;
        }
        else
        {
            type = FleetLineType.Hostile;
        }

        // The root already sits at pstart, so the lines run from the local origin along the flat
        // start-to-end offset.
        var deltaPos = new Vector3(pend.x - pstart.x, 0, pend.z - pstart.z);
        Vector3 pos = Vector3.zero;

        // A star destroyer is always drawn hostile and on the second line object; both lines still
        // get the same path, the second with 0.5 as last argument.
        if(_fleetMode == FleetMode.StarDestroyer)
        {
            type = FleetLineType.Hostile;
            _mapLine.gameObject.SetActive(false);
            _mapLine2.gameObject.SetActive(true);
        }
        else
        {
            _mapLine.gameObject.SetActive(true);
            _mapLine2.gameObject.SetActive(false);
        }
        _mapLine.SetLine(pos, deltaPos, type, 1.0f);
        _mapLine2.SetLine(pos, deltaPos, type, 0.5f);

        // The arrow shows only for marches leaving the player's castle; an existing arrow is
        // reused, and otherwise any arrow goes back to the pool.
        if (src_cid == Uinfo.Instance.Player.Info.castle_id)
        {
            if (_arrow == null)
            {
                _arrow = WorldEffect.Get("Pfb_target_point");
            }
            _arrow.transform.SetParent(_effect);
            _arrow.transform.localPosition = pend - pstart;
        }
        else if (_arrow != null)
        {
            _arrow.StoreToPool();
            _arrow = null;
        }
    }

    public void SetFleetInfo(P_FleetAction_common p, int ver)  //ver为版本号
    {
        _fleetVer = ver;
        _fleetInfo = p;
        if (_fleetInfo.GetBattleType() == (int)BattleType.protectObj)
        {
            DeleteShip();
        }
        else
        {
            _ship.gameObject.SetActive(true);
        }

        if (p.isStarDestroyer == 0)
        {
            SetActionInfo(_fleetInfo.GetEndCid(), _fleetInfo.GetStartCid(), _fleetInfo.GetId(), _fleetInfo.GetBattleType(),_fleetInfo.GetState(), _fleetInfo.uid_atk,FleetMode.Ship);
        }
        else
        {
            SetActionInfo(_fleetInfo.GetEndCid(), _fleetInfo.GetStartCid(), _fleetInfo.GetId(), _fleetInfo.GetBattleType(), _fleetInfo.GetState(), _fleetInfo.uid_atk, FleetMode.StarDestroyer);
        }
        
        //飞船id为空的是巡航或处决队
        if (string.IsNullOrEmpty(p.ship_ids) == false)
        {
            if (p.uid_atk == User.Uid)
            {
                //我的行军表现“真实”的部队
                SetShipPfb_team(p.ship_ids, _fleetInfo.parallel_universe > 0);
            }
            else
            {
                SetShipPfb_single(p.ship_ids);
            }
            
        }

    }

    /// <summary>
    /// Destroys every ship model added by AddShip and empties the list.
    /// </summary>
    public void CleanShip()
    {
        for(int i = 0;i < _shipPfbs.Count; i++)
        {
            GameObject.Destroy(_shipPfbs[i]);
        }
        _shipPfbs.Clear();
    }

    private readonly List<GameObject> _shipPfbs = new List<GameObject>();


    private void SetShipPfb_single(string ship_ids) {
        SetShipPfb_team(ship_ids, false);
    }

    private readonly Dictionary<int, int> teamShipId = new Dictionary<int, int>();
    /// <summary>
    /// 设置行军信息的显示
    /// </summary>
    /// <param name="ship_ids"> 飞船id列表, ","隔开 </param>
    private void SetShipPfb_team(string ship_ids, bool isTeam = true) {

        // The list is parsed with int.Parse, so an empty or non-numeric item throws. With isTeam
        // each ship goes under its shipyard team, otherwise all share team 1. Per team the highest
        // GetShipType wins, the first on ties, and 0 marks an empty team: ids 5,7 with types 2,3
        // keep 7.
        teamShipId.Clear();
        string[] list = ship_ids.Split(',');
        int shipId, type, teamId;
       
        for (int i = 0; i < list.Length; i++)
        {
            shipId = int.Parse(list[i]);
            
            teamId = isTeam ? Uinfo.Instance.ShipYard.GetShipTeamId(shipId) : 1; //是否是按队伍取舰船，如果是则多队伍， 否则选最大吨位的那个

            type = Cfg.Ship.GetShipType(shipId);
            if (! teamShipId.ContainsKey(teamId)) {
                teamShipId.Add(teamId, 0);
            }
            if( teamShipId[teamId] == 0) {
                teamShipId[teamId] = shipId;
            }
            else {            //拿最大吨位舰船做模型
                if (type > Cfg.Ship.GetShipType(teamShipId[teamId])) {
                    teamShipId[teamId] = shipId;
                }
            }
        }
        AddShips(teamShipId);
    }

    /// <summary>
    /// Places one model per team in dictionary enumeration order; the running index picks its slot
    /// in SetShipPositon.
    /// </summary>
    private void AddShips(Dictionary<int, int> teamShips) {
        int teamCount = 0;
        foreach(var item in teamShips) {
            if(item.Value != 0) {
                int shipId = item.Value;
                AddShip(shipId, teamCount);
                teamCount++;
            }
        }
    }

    private void AddShip(int shipId, int countIndex) { 
        GameObject go = Cfg.Ship.GetShipObject4Show(shipId);
        go.transform.SetParent(_ship, false);
        go.transform.localScale = Vector3.one;
        SetShipPositon(go.transform, countIndex);
        _shipPfbs.Add(go);
    }

    /// <summary>
    /// Slot 0 sits at the node centre, slot 1 at (3,0,-3) and every later slot at (-3,0,-3), so a
    /// fourth team shares the third spot.
    /// </summary>
    private void SetShipPositon(Transform shipTransform, int countIndex) {
        if (countIndex == 0) {
            shipTransform.localPosition = Vector3.zero;
        }
        else if (countIndex == 1) {
            shipTransform.localPosition = new Vector3(3, 0, -3);
        }
        else {
            shipTransform.localPosition = new Vector3(-3, 0, -3);
        }
    }

    public P_FleetAction_common GetFleetInfo()
    {
        return _fleetInfo;
    }

    public int GetBid()
    {
        return _bid;
    }

    public void DeleteShip() 
    {
        _ship.gameObject.SetActive(false);
    }

    /// <summary>
    /// Past _endTs the ship is hidden and nothing moves; otherwise the ship turns to face the
    /// target point.
    /// </summary>
    public void Update(float time) {
        if (time > _endTs) {
            DeleteShip();
            return ;
        }
        if (_ship.gameObject.activeSelf)
        {
            _ship.LookAt(transform.position + pend - pstart);
            // Equal start and reach times would divide by zero, so the ship is put straight at the
            // end point.
            if (_reachTs == _startTs) {
                _ship.localPosition = pend - pstart;
            }
            else {
                // Progress is elapsed over travel time, clamped to 0..1-_reachDs: start 0, reach
                // 10 and time 5 give 0.5, and with _reachDs 0.1 the ship stops at 0.9 of the path.
                _ship.localPosition = (pend - pstart) * Mathf.Max(0, Mathf.Min( 1-_reachDs, (time - _startTs) / (_reachTs - _startTs)));
            }
        }
    }
}
