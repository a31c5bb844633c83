/*
 * Keeps a client-side cache of the player's shipyard: the last server snapshot lives in _info, and
 * lookup indexes are derived from it (ships by id, by base position and by team, plus team records
 * by id). RPC callbacks either replace or patch _info.all_ships and then call RebuildCacheShips,
 * or, for team names, RebuildCacheTeamInfo, so the indexes match the list again. Attribute updates
 * instead copy server fields onto the cached ship objects through ModifyShipAttri. Listeners
 * registered in Begin and AddListenAfterRefresh trigger refreshes, wipe the per-ship red-point
 * memo and batch tech-clone tips, and a per-second tick announces finished ship reforms.
 * Tech-clone state is derived per clone id from each ship's comma-and-pipe tech_clone string.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine;

public class ShipYardInfo : Singleton<ShipYardInfo>
{
    /// <summary>
    /// Ships keyed by ship_id, refilled from _info.all_ships by RebuildCacheShips. Dictionary.Add
    /// throws on a repeated key, so the snapshot list must hold each ship id at most once.
    /// </summary>
    private readonly Dictionary<int, P_ShipInfo> _allShipsDict = new Dictionary<int, P_ShipInfo>();
    /// <summary>
    /// Per-base-position buckets, created on first use and never removed. Rebuilds call Clear or
    /// ClearTeamInfo on existing buckets instead of replacing them, so a position seen once keeps a
    /// bucket even when it becomes empty.
    /// </summary>
    private readonly Dictionary<int, BaseShipsInfo> _shipsByPos = new Dictionary<int, BaseShipsInfo>();
    /// <summary>
    /// Ships grouped by team_id. Rebuilds clear the lists in place, so a list handed out by
    /// GetShipsByTeam stays the same object and shows the contents of later rebuilds; adding to it
    /// changes the cache itself.
    /// </summary>
    private readonly Dictionary<int, List<P_ShipInfo>> _shipsByTeamId = new Dictionary<int, List<P_ShipInfo>>();

    /// <summary>
    /// Team records keyed by team_id, filled only by RebuildCacheTeamInfo from _info.team_names; a
    /// repeated team_id in that list makes Add throw.
    /// </summary>
    private readonly Dictionary<int, P_ShipTeamInfo> _shipTeamsDict = new Dictionary<int, P_ShipTeamInfo>();

    // 远航计划
    private List<int> _availableUniqueShipIds = new List<int>();

    /// <summary>
    /// Null until the first Refresh callback stores the server data; AllShips, MaxShipSlots,
    /// GetAllTeamInfos and the list-patching RPC callbacks all dereference it.
    /// </summary>
    private P_ShipYardInfo _info;
    public List<P_ShipInfo> AllShips { get { return _info.all_ships; } }

    /// <summary>
    /// Clone ids waiting for the next tech-clone tip. The TechCloneDetect listener adds at most
    /// three distinct ids; the list is emptied when the delayed tip is shown or when
    /// OpenTechCloneTip runs.
    /// </summary>
    private List<string> _listNeedShowTechCloneTips = new List<string>();
    private float _defaultCheckTechCloneDelayTime = 0.01f;
    /// <summary>
    /// Delay for the next scheduled tip; every time the scheduled callback fires it resets this to
    /// _defaultCheckTechCloneDelayTime.
    /// </summary>
    private float _customCheckTechCloneDelayTime = 0.01f;
    /// <summary>
    /// True from the moment a tip callback is scheduled until it runs, so detections in between
    /// only add to the queue.
    /// </summary>
    private bool _isTechCloneTipsDirty = false;
    /// <summary>
    /// While false, detections still queue ids but nothing is scheduled, so no tip appears.
    /// </summary>
    private bool _showTechClone = true;

    /// <summary>
    /// Raised by ModifyShipAttri or ShowModifyShipAttri when a ship's hp_max differs. Each Check*
    /// wrapper resets it before its batch and broadcasts SoldierChange once afterwards, so a whole
    /// batch yields one broadcast.
    /// </summary>
    private bool _soldierNeedRefresh;

    /// <summary>
    /// Memo for NeedShowRedPoint per ship id; ClearRedPointCache wipes the whole dictionary, not
    /// one ship.
    /// </summary>
    private readonly Dictionary<int, bool> _redPointDicts = new Dictionary<int, bool>();

    /// <summary>
    /// Applies a batch of server ship records onto the cached ships. Only the record whose ship_id
    /// equals needShowId shows the attribute-change popup, so the default 0 shows none unless a
    /// ship has id 0.
    /// </summary>
    public void CheckShipAttrChange(List<P_ShipInfo> infos, int needShowId = 0)
    {
        _soldierNeedRefresh = false;
        ModifyShipAttri(infos, needShowId);
        if (_soldierNeedRefresh)
        {
            EventCenter.Instance.SoldierChange.Broadcast();
            _soldierNeedRefresh = false;
        }
    }

    /// <summary>
    /// Applies one record; needShowChange defaults to true, so callers pass false to update without
    /// a popup.
    /// </summary>
    public void CheckSingleShipAttrChange(P_ShipInfo info, bool needShowChange = true)
    {
        _soldierNeedRefresh = false;
        ModifyShipAttri(info, needShowChange);
        if (_soldierNeedRefresh)
        {
            EventCenter.Instance.SoldierChange.Broadcast();
            _soldierNeedRefresh = false;
        }
    }

    /// <summary>
    /// Shows the attribute difference between the cached ship and info (cached minus given) without
    /// copying any field, then broadcasts SoldierChange if hp_max differs.
    /// </summary>
    private void CheckShipReformAttrChange(P_ShipInfo info)
    {
        _soldierNeedRefresh = false;
        ShowModifyShipAttri(info);
        if (_soldierNeedRefresh)
        {
            EventCenter.Instance.SoldierChange.Broadcast();
            _soldierNeedRefresh = false;
        }
    }

    public static readonly int[] BasePosOrder = new int[] { 100, 3000, 2000, 1000 };

    #region ShipTeamInfo / ShipsByPos

    /// <summary>
    /// Get-or-create: asking about a position with no bucket stores a new empty BaseShipsInfo, so
    /// the read-only position queries below can grow _shipsByPos.
    /// </summary>
    private BaseShipsInfo FindBaseShipsInfo(int pos)
    {
        if (!_shipsByPos.ContainsKey(pos))
        {
            _shipsByPos.Add(pos, new BaseShipsInfo(pos));
        }
        return _shipsByPos[pos];
    }

    /// <summary>
    /// 所有舰船编队
    /// </summary>
    public List<P_ShipInfo> GetShipsByTeam(int teamId)
    {
        // An unknown team id gets an empty list stored and returned, so this method never returns
        // null and the caller may mutate the cached list.
        if (!_shipsByTeamId.ContainsKey(teamId))
        {
            _shipsByTeamId.Add(teamId, new List<P_ShipInfo>());
        }
        return _shipsByTeamId[teamId];
    }

    /// <summary>
    /// Chooses the team's top ship: higher quality wins, ties go to the higher type, then to the
    /// higher ship_id. The candidate's quality comes from Cfg.Ship.GetShipQua while the current
    /// best is compared by its runtime qua. With isInCircleRuins the list comes from ActInfo_2108
    /// instead of this cache. Example with matching config and runtime quality: A (qua 3, type 1,
    /// id 10) then B (qua 3, type 2, id 5) gives B, because qualities tie and type 2 beats 1. An
    /// empty team returns null only when canBeNull is true; otherwise it throws.
    /// </summary>
    public P_ShipInfo GetBestShipByTeamId(int teamId, bool canBeNull = false, bool isInCircleRuins = false)
    {
        int bestShipQua = 0;
        P_ShipInfo bestShip = null;
        List<P_ShipInfo> shipsByTeam;
        if (isInCircleRuins)
        {
            shipsByTeam = ActInfo_2108.Instance.GetTeamShipsByTeamId(teamId);
        }
        else
        {
            shipsByTeam = this.GetShipsByTeam(teamId);
        }
        if (shipsByTeam.Count > 0)
        {
            // Seeding with element 0 means the loop first compares that ship against itself; on
            // full ties the earlier ship is kept.
            bestShip = shipsByTeam[0];

            for (int i = 0; i < shipsByTeam.Count; i++)
            {
                bestShipQua = Cfg.Ship.GetShipQua(shipsByTeam[i].ship_id);
                if (bestShipQua > bestShip.qua)
                {
                    bestShip = shipsByTeam[i];
                }
                else if (bestShipQua == bestShip.qua)
                {
                    if (shipsByTeam[i].type > bestShip.type)
                    {
                        bestShip = shipsByTeam[i];
                    }
                    else if (shipsByTeam[i].type == bestShip.type)
                    {
                        if (shipsByTeam[i].ship_id > bestShip.ship_id)
                        {
                            bestShip = shipsByTeam[i];
                        }
                    }
                }
            }
        }

        if (!canBeNull && bestShip == null)
        {
            throw new Exception("find no ship in teamId=" + teamId);
        }
        return bestShip;
    }

    /// <summary>
    /// Joins the team's ship ids with commas in list order, e.g. ids 12, 7, 30 give "12,7,30"; an
    /// empty or unknown team gives an empty string and, like GetShipsByTeam, stores an empty list
    /// for that id.
    /// </summary>
    public string GetShipIdsByTeam(int teamId)
    {
        if (!_shipsByTeamId.ContainsKey(teamId))
        {
            _shipsByTeamId.Add(teamId, new List<P_ShipInfo>());
        }
        List<P_ShipInfo> shipInfos = _shipsByTeamId[teamId];
        StringBuilder builder = new StringBuilder();
        for (int i = 0; i < shipInfos.Count; i++)
        {
            builder.Append(shipInfos[i].ship_id);
            if (i < shipInfos.Count - 1)
            {
                builder.Append(",");
            }
        }
        return builder.ToString();
    }

    /// <summary>
    /// Sums current hp into a long; an empty or unknown team gives 0 and creates the empty team
    /// entry through GetShipsByTeam.
    /// </summary>
    public long GetFleetCurrentHp(int teamId)
    {
        List<P_ShipInfo> shipsByTeam = GetShipsByTeam(teamId);
        long result = 0;
        for (int i = 0; i < shipsByTeam.Count; i++)
        {
            result += shipsByTeam[i].hp;
        }
        return result;
    }

    /// <summary>
    /// Same walk over hp_max, so pairing it with GetFleetCurrentHp compares two totals over the
    /// same team list.
    /// </summary>
    public long GetFleetMaxHp(int teamId)
    {
        List<P_ShipInfo> shipsByTeam = GetShipsByTeam(teamId);
        long result = 0;
        for (int i = 0; i < shipsByTeam.Count; i++)
        {
            result += shipsByTeam[i].hp_max;
        }
        return result;
    }

    /// <summary>
    /// Appends to the caller's list without clearing it and returns that same list; a null filter
    /// accepts every ship.
    /// </summary>
    public List<P_ShipInfo> FillShipsFromTeam(int teamId, List<P_ShipInfo> fillList, Func<P_ShipInfo, bool> filter = null)
    {
        List<P_ShipInfo> infos = GetShipsByTeam(teamId);
        for (int i = 0, iCount = infos.Count; i < iCount; i++)
        {
            P_ShipInfo ship = infos[i];
            if (filter == null)
            {
                fillList.Add(ship);
            }
            else
            {
                if (filter(ship))
                {
                    fillList.Add(ship);
                }
            }
        }
        return fillList;
    }
    /// <summary>
    /// 返回基地的所有战列舰
    /// </summary>
    public List<P_ShipInfo> GetShipsByPos(int pos)
    {
        // Like every position query here, an unknown position creates an empty bucket through
        // FindBaseShipsInfo.
        return FindBaseShipsInfo(pos).GetAllShips();
    }

    public List<P_ShipInfo> FillShipsFromPos(int fleetPos, List<P_ShipInfo> fillList, Func<P_ShipInfo, bool> filter = null)
    {
        return FindBaseShipsInfo(fleetPos).FillShipsFromAll(fillList, filter);
    }

    /// <summary>
    /// 返回基地的主力战列舰
    /// </summary>
    public List<P_ShipInfo> GetMainForceShipsByPos(int fleetPos)
    {
        return FindBaseShipsInfo(fleetPos).GetMainForceShips();
    }

    /// <summary>
    /// Only main-force ships of the position count; a ship of that position outside the main force
    /// returns false.
    /// </summary>
    public bool CheckShipIsInFleet(int shipId, int fleetPos)
    {
        List<P_ShipInfo> ships = FindBaseShipsInfo(fleetPos).GetMainForceShips();
        foreach (var ship in ships)
        {
            if (ship.ship_id == shipId)
                return true;
        }
        return false;
    }

    public List<P_ShipInfo> FillMainForceShipsFromPos(int fleetPos, List<P_ShipInfo> fillList, Func<P_ShipInfo, bool> filter = null)
    {
        return FindBaseShipsInfo(fleetPos).FillShipsFromMainForce(fillList, filter);
    }

    /// <summary>
    /// 返回基地的待机中的战列舰
    /// </summary>
    public List<P_ShipInfo> GetIdleShipsByPos(int fleetPos)
    {
        return FindBaseShipsInfo(fleetPos).GetIdleShips();
    }

    public List<P_ShipInfo> FillIdleShipsFromPos(int fleetPos, List<P_ShipInfo> fillList, Func<P_ShipInfo, bool> filter = null)
    {
        return FindBaseShipsInfo(fleetPos).FillShipsFromIdle(fillList, filter);
    }

    /// <summary>
    /// Walks GameRules.AllFleetPos in its order, so idle ships are appended grouped by position;
    /// fillList is not cleared first.
    /// </summary>
    public List<P_ShipInfo> FillIdleShipsFromAllBase(List<P_ShipInfo> fillList, Func<P_ShipInfo, bool> filter = null)
    {
        foreach (int fleetPos in GameRules.AllFleetPos)
        {
            FindBaseShipsInfo(fleetPos).FillShipsFromIdle(fillList, filter);
        }
        return fillList;
    }

    public List<P_ShipInfo> FillAllShipsFromAllBase(List<P_ShipInfo> fillList, Func<P_ShipInfo, bool> filter = null)
    {
        foreach (int fleetPos in GameRules.AllFleetPos)
        {
            FindBaseShipsInfo(fleetPos).FillShipsFromAll(fillList, filter);
        }
        return fillList;
    }

    public List<P_ShipInfo> GetMineOrShieldShipsByPos(int fleetPos)
    {
        return FindBaseShipsInfo(fleetPos).GetMineOrShieldShips();
    }

    public List<P_ShipInfo> FillMineOrShieldShipsFromPos(int fleetPos, List<P_ShipInfo> fillList, Func<P_ShipInfo, bool> filter = null)
    {
        return FindBaseShipsInfo(fleetPos).FillShipsFromMineOrShield(fillList, filter);
    }

    /// <summary>
    /// A null team_names is replaced with an empty list stored on _info, so later callers share it;
    /// this does not touch _shipTeamsDict.
    /// </summary>
    public List<P_ShipTeamInfo> GetAllTeamInfos()
    {
        if (_info.team_names == null)
        {
            _info.team_names = new List<P_ShipTeamInfo>();
        }

        return _info.team_names;
    }

    public List<P_ShipTeamInfo> GetTeamInfosByPos(int pos)
    {
        return FindBaseShipsInfo(pos).GetAllTeamInfos();
    }

    /// <summary>
    /// Unlike GetShipsByTeam, an unknown id returns null and stores nothing.
    /// </summary>
    public P_ShipTeamInfo GetTeamInfoByTeamId(int teamId)
    {
        if (_shipTeamsDict.ContainsKey(teamId))
        {
            return _shipTeamsDict[teamId];
        }
        return null;
    }

    /// <summary>
    /// Counts ships whose runtime qua is exactly 4; a higher qua is not counted.
    /// </summary>
    public int AllGoldenShipCount()
    {
        int count = 0;
        List<P_ShipInfo> allShips = _info.all_ships;
        for (int i = 0, iCount = allShips.Count; i < iCount; i++)
        {
            if (allShips[i].qua == 4)
            {
                ++count;
            }
        }
        return count;
    }

    /// <summary>
    /// 获取舰队上限数
    /// </summary>
    public int GetBaseMaxFleetCount(BaseType baseType)
    {
        // Undefined is treated as the main base and a copy base is fixed at 3. For other bases a
        // positive value of that base's fleet-unlock tech wins. Without it, the enum value 0 still
        // gets one fleet, and another base gets one only when MoonsInSpace reports its moon, else
        // 0.
        if (baseType == BaseType.Undefined)
        {
            baseType = BaseType.MainBase;
        }

        if (baseType == BaseType.CopyBase)
        {
            return 3;
        }

        int techType = GameRules.FleetUnlockTechType[baseType];
        int techFleetCount = Singleton<TechInfo>.Instance.GetCurrentTechValue(techType);

        if (techFleetCount > 0)
        {
            return techFleetCount;
        }
        else
        {
            if (baseType == 0)
            {
                return 1;
            }
            if (!Singleton<MoonsInSpace>.Instance.CheckMoonExists(baseType))
            {
                return 0;
            }
            return 1;
        }
    }

    /// <summary>
    /// Sums the fight values of the team's ships as an int; an unknown team gives 0 because
    /// GetShipsByTeam returns an empty list.
    /// </summary>
    public int GetTeamTotalPower(int teamId)
    {
        List<P_ShipInfo> shipsByTeam = GetShipsByTeam(teamId);
        if (shipsByTeam == null)
        {
            return 0;
        }

        int fightCount = 0;
        for (int i = 0; i < shipsByTeam.Count; i++)
        {
            fightCount += shipsByTeam[i].fight;
        }

        return fightCount;
    }

    public int MaxShipSlots { get { return _info.team_ship; } }

    /// <summary>
    /// With no team record the result is defaultName, or an empty string when that is null too.
    /// </summary>
    public string GetTeamCustomName(int teamId, string defaultName = null)
    {
        P_ShipTeamInfo fleetTeamInfo = GetTeamInfoByTeamId(teamId);
        if (fleetTeamInfo != null)
        {
            return fleetTeamInfo.GetCustomName();
        }
        return defaultName ?? "";
    }

    /// <summary>
    /// 整合服务器数据到当前类用于方便使用
    /// 注意：写服务器数据需要按照着服务器发送的数据在重新整理一遍
    /// </summary>
    public void RebuildCacheShips()
    {
        // The three ship indexes are emptied in place (bucket and team-list objects survive) and
        // refilled from _info.all_ships in list order, so team lists keep the server's order. Null
        // entries and ships reporting IsEmpty appear in no index. Team records are left alone;
        // RebuildCacheTeamInfo fills the same buckets separately.
        _allShipsDict.Clear();
        foreach (BaseShipsInfo baseInfo in _shipsByPos.Values)
        {
            baseInfo.Clear();
        }

        foreach (List<P_ShipInfo> shipList in _shipsByTeamId.Values)
        {
            shipList.Clear();
        }

        List<P_ShipInfo> shipInfos = _info.all_ships;
        for (int i = 0, iCount = shipInfos.Count; i < iCount; i++)
        {
            P_ShipInfo shipInfo = shipInfos[i];

            if (shipInfo == null || shipInfo.IsEmpty())
            {
                continue;
            }

            int pos = shipInfo.pos;
            if (!_shipsByPos.ContainsKey(pos))
            {
                _shipsByPos.Add(pos, new BaseShipsInfo(pos));
            }
            _shipsByPos[pos].Add(shipInfo);
            // A repeated ship_id throws here, leaving the indexes only partly refilled.
            _allShipsDict.Add(shipInfo.ship_id, shipInfo);
            if (!_shipsByTeamId.ContainsKey(shipInfo.team_id))
            {
                _shipsByTeamId.Add(shipInfo.team_id, new List<P_ShipInfo>());
            }
            _shipsByTeamId[shipInfo.team_id].Add(shipInfo);
        }

    }

    /// <summary>
    /// Only team data is cleared in each bucket, so ship contents survive. A null team_names is
    /// read as empty without being stored, and positions that have teams but no ships still get a
    /// bucket.
    /// </summary>
    private void RebuildCacheTeamInfo()
    {
        _shipTeamsDict.Clear();

        foreach (BaseShipsInfo baseInfo in _shipsByPos.Values)
        {
            baseInfo.ClearTeamInfo();
        }

        List<P_ShipTeamInfo> teamInfos = _info.team_names ?? new List<P_ShipTeamInfo>();

        for (int i = 0, iCount = teamInfos.Count; i < iCount; i++)
        {
            P_ShipTeamInfo teamInfo = teamInfos[i];

            int pos = teamInfo.pos;
            if (!_shipsByPos.ContainsKey(pos))
            {
                _shipsByPos.Add(pos, new BaseShipsInfo(pos));
            }
            _shipsByPos[pos].AddTeamInfo(teamInfo);
            _shipTeamsDict.Add(teamInfo.team_id, teamInfo);
        }
    }

    /// <summary>
    /// Checked in order: the planet-contend flag asks PlanetContendBattle, the is2108 flag returns
    /// a fixed 4, otherwise the team record's pos is mapped through GameRules.BasePosToBaseType. An
    /// unknown team gives -1.
    /// </summary>
    public int FindCurrentBaseTypeByTeamId(int teamId, bool isForPlanetContend = false, bool is2108 = false)
    {
        if (isForPlanetContend)
        {
            return Singleton<PlanetContendBattle>.Instance.GetBaseIdByTeamId(teamId);
        }
        if (is2108)
        {
            return 4;
        }

        P_ShipTeamInfo curTeamInfo = GetTeamInfoByTeamId(teamId);
        if (curTeamInfo != null)
        {
            return (int)GameRules.BasePosToBaseType(curTeamInfo.pos);
        }
        else
        {
            return -1;
        }
    }

    /// <summary>
    /// True if any ship's qua is at least qua, e.g. HasShipQua(0) is true whenever one ship exists;
    /// an empty shipyard gives false.
    /// </summary>
    public bool HasShipQua(int qua)
    {
        List<P_ShipInfo> shipInfos = AllShips;
        for (int i = 0, iCount = shipInfos.Count; i < iCount; ++i)
        {
            if (shipInfos[i].qua >= qua)
            {
                return true;
            }
        }
        return false;
    }
    #endregion

    #region Rpc

    /// <summary>
    /// Fetches the whole shipyard. Order in the callback matters: _info is swapped first,
    /// CheckShipsReform reads the new list, and the ship and team indexes are rebuilt before the
    /// old snapshot is compared. The level check then looks up each old main-force ship in the
    /// rebuilt index and broadcasts ShipLvChanged once. Team-name and shipyard events follow, then
    /// the callback.
    /// </summary>
    public void Refresh(Action callback = null)
    {
        Rpc.Send<P_ShipYardInfo>("getShipYardInfo", null, data =>
        {
            JDDebug.Dump(data.all_ships, "getShipYardInfo.all_ships");
            P_ShipYardInfo oldInfo = _info;
            _info = data;

            CheckShipsReform();
            RebuildCacheShips();
            RebuildCacheTeamInfo();

            if (oldInfo != null)
            {
                for (int i = 0; i < oldInfo.all_ships.Count; i++)
                {
                    P_ShipInfo one = oldInfo.all_ships[i];
                    if (!one.IsMainForce)
                    {
                        continue;
                    }
                    // The break stops after the first differing level, since one ShipLvChanged
                    // covers all ships.
                    if (FindShip(one.ship_id).ship_lv != one.ship_lv)
                    {
                        EventCenter.Instance.ShipLvChanged.Broadcast();
                        break;
                    }
                }
            }
            EventCenter.Instance.ShipTeamNameChange.Broadcast();
            EventCenter.Instance.ShipYardRefresh.Broadcast();

            if (callback != null)
            {
                callback();
            }
        });
    }

    /// <summary>
    /// Rebuilds the set of ships under reform from scratch from the new snapshot;
    /// StartShipReformCountDown polls this set every second.
    /// </summary>
    private void CheckShipsReform()
    {
        var allShips = AllShips;
        var shipsCount = allShips.Count;
        _duringReformShips.Clear();

        for (int i = 0; i < shipsCount; i++)
        {
            P_ShipInfo info = allShips[i];
            if (info.IsDuringReform())
            {
                _duringReformShips.Add(info.ship_id);
            }
        }
    }

    /// <summary>
    /// Registers a second group of listeners apart from InitEvent: the REMAIN_ATTR_SHIP_CHANGE push
    /// refreshes, push 2036 refreshes and then broadcasts ShipTeamPowerChange, and harvesting a
    /// tech whose type is 21000 refreshes.
    /// </summary>
    public void AddListenAfterRefresh()
    {
        EventCenter.Instance.AddPushListener(OpcodePush.REMAIN_ATTR_SHIP_CHANGE, (opcode, data) => Refresh(null));

        EventCenter.Instance.AddPushListener(2036, (opCode, data) =>
        {
            Refresh(() =>
            {
                EventCenter.Instance.ShipTeamPowerChange.Broadcast();
            });
        });


        EventCenter.Instance.Harvest.AddListener((type, data) =>
        {
            if (type != ProduceType.Tech)
            {
                return;
            }
            if (Cfg.Tech.GetTechType(data.pid) == 21000)
            {
                Refresh(null);
            }
        });
    }

    /// <summary>
    /// Replaces only team_names and rebuilds the team index; ship indexes and ship objects stay as
    /// they are.
    /// </summary>
    public void RefreshTeamNameInfo(Action callback)
    {
        Rpc.Send<List<P_ShipTeamInfo>>("getAllTeamName", null, data =>
        {
            _info.team_names = data;
            RebuildCacheTeamInfo();

            EventCenter.Instance.ShipTeamNameChange.Broadcast();

            if (callback != null)
            {
                callback();
            }
        });
    }

    /// <summary>
    /// After the server accepts the rename, the cached record is patched in place. With no record
    /// for teamId there is no ShipTeamNameChange event, but the callback still runs.
    /// </summary>
    public void ChangeTeamName(int teamId, string newName, Action callback)
    {
        Rpc.Send<P_None>("changeTeamName", Json.ToJsonString(teamId, newName), data =>
        {
            var teamInfo = GetTeamInfoByTeamId(teamId);
            if (teamInfo != null)
            {
                teamInfo.team_name = newName;
                EventCenter.Instance.ShipTeamNameChange.Broadcast();
            }
            if (callback != null)
            {
                callback();
            }
        });
    }

    /// <summary>
    /// Merges the returned ships into all_ships by ship_id: a known id is replaced at its list
    /// position, an unknown one is appended. The indexes are then rebuilt and ShipYardRefresh
    /// broadcast. AddShip uses this when TempInfo holds no record.
    /// </summary>
    public void RefreshSingleShipInfo(string shipId, Action callback)
    {
        Rpc.Send<List<P_ShipInfo>>("getShipInfo", Json.ToJsonString(shipId), (msg) =>
        {
            for (int i = 0; i < msg.Count; i++)
            {
                bool hasShip = false;
                var cur = msg[i];
                for (int j = 0; j < _info.all_ships.Count; j++)
                {
                    if (_info.all_ships[j].ship_id == cur.ship_id)
                    {
                        _info.all_ships[j] = cur;
                        hasShip = true;
                        break;
                    }
                }

                if (!hasShip)
                {
                    _info.all_ships.Add(cur);
                }
            }

            RebuildCacheShips();
            EventCenter.Instance.ShipYardRefresh.Broadcast();

            if (callback != null)
            {
                callback();
            }
        });
    }


    /// <summary>
    /// Ships the cache does not know are ignored, not added. For known ones the level is compared
    /// before CheckSingleShipAttrChange copies the record, because that copy overwrites ship_lv on
    /// the same object; the copy is silent and may broadcast SoldierChange once per ship.
    /// </summary>
    public void RefreshMainAndDockShipInfo(Action callback = null)
    {
        Rpc.Send<List<P_ShipInfo>>("getDockAndMainShips", null, data =>
        {
            bool isLvUp = false;
            for (int i = 0; i < data.Count; i++)
            {
                var one = data[i];
                P_ShipInfo curShip = FindShip(one.ship_id);
                if (curShip != null)
                {
                    if (curShip.ship_lv != one.ship_lv)
                    {
                        isLvUp = true;
                    }
                    CheckSingleShipAttrChange(one, false);
                }
            }
            if (isLvUp)
            {
                EventCenter.Instance.ShipLvChanged.Broadcast();
            }
            if (callback != null)
            {
                callback();
            }
        });
    }

    /// <summary>
    /// Joins ids with commas, e.g. [3, 8] becomes "3,8"; an empty list leaves joinedIds null and
    /// null is what is sent.
    /// </summary>
    public void RefreshShipInfoList(List<int> teamidList, Action callback = null)
    {
        string joinedIds = null;
        foreach (var one in teamidList)
        {
            if (string.IsNullOrEmpty(joinedIds))
            {
                joinedIds = one.ToString();
            }
            else
            {
                joinedIds = joinedIds + "," + one.ToString();
            }
        }

        RefreshShipInfoList(joinedIds, callback);
    }

    /// <summary>
    /// 根据船ID刷新船的数据
    /// </summary>
    /// <param name="teamIds">船的TeamId</param>
    /// <param name="callback">回调</param>
    /// <param name="touchBlock">是否触摸遮罩</param>
    public void RefreshShipInfoList(string teamIds, Action callback = null, bool touchBlock = false)
    {
        // Passes touchBlock through to Rpc.Send and hands the reply to the list overload below
        // before calling back.
        Rpc.Send<List<P_ShipInfo>>("getShipInfoList", Json.ToJsonString(teamIds), (msg) =>
        {
            RefreshShipInfoList(msg);
            if (callback != null)
            {
                callback();
            }
        }, null, true, touchBlock);
    }

    /// <summary>
    /// Replaces entries of all_ships that share a ship_id, keeping their list positions; returned
    /// ships with no match are dropped, unlike RefreshSingleShipInfo which appends. Team ids are
    /// collected without repeats from every returned ship, matched or not, and broadcast as an
    /// array. isLvUp stops being recomputed once true.
    /// </summary>
    public void RefreshShipInfoList(List<P_ShipInfo> data)
    {
        bool isLvUp = false;
        List<int> teamIds = new List<int>();
        for (int i = 0; i < data.Count; i++)
        {
            var cur = data[i];
            if (!teamIds.Contains(cur.team_id))
            {
                teamIds.Add(cur.team_id);
            }

            for (int j = 0; j < _info.all_ships.Count; j++)
            {
                if (_info.all_ships[j].ship_id == cur.ship_id)
                {
                    if (!isLvUp)
                    {
                        isLvUp = _info.all_ships[j].ship_lv != cur.ship_lv;
                    }
                    _info.all_ships[j] = cur;
                    break;
                }
            }
        }

        RebuildCacheShips();
        if (teamIds.Count > 0)
        {
            EventCenter.Instance.ShipTeamRefresh.Broadcast(teamIds.ToArray());
        }
        if (isLvUp)
        {
            EventCenter.Instance.ShipLvChanged.Broadcast();
        }
    }

    #endregion

    #region Event

    /// <summary>
    /// InitEvent runs on each call to Begin, so every call registers the listeners again.
    /// </summary>
    public override void Begin()
    {
        InitEvent();
    }

    private void InitEvent()
    {
        // Push 2040 is handled only while the game state is InGame. The fleet dialog, if open,
        // updates after the shipyard refresh finishes, while the soldier refresh starts at once
        // without waiting.
        EventCenter.Instance.AddPushListener(2040, (opcode, msg) =>
        {
            if (Game.Instance.CurrentGameState != GameState.InGame)
            {
                return;
            }
            Refresh(() =>
            {
                _D_Fleet fleetDialog = DialogManager.GetInstanceOfDialog<_D_Fleet>();
                if (fleetDialog != null)
                {
                    fleetDialog.SetShipsStateUpdate();
                }
            });
            Singleton<SoldierInfo>.Instance.Refresh(null);
        });

        EventCenter.Instance.AddPushListener(2104, (opcode, data) => Refresh(null));

        // After loading, tech-clone state and bonuses are rebuilt for every ship;
        // RefreshShowTechClone throws for an id missing from the index. Each ship triggers a
        // TechCloneUpdate broadcast, which in turn clears the red-point memo.
        EventCenter.Instance.LoadingFinish.AddListener(() =>
        {
            for (int i = 0, iCount = AllShips.Count; i < iCount; i++)
            {
                int shipId = AllShips[i].ship_id;
                RefreshShowTechClone(shipId);
                RefreshTechClonesAddValue(shipId);
            }
        });

        EventCenter.Instance.SpaceTunnelRefresh.AddListener(() => Refresh(null));

        // Each of these events can change an input of NeedShowRedPoint (equipment, items,
        // resources, levels, captains, tech clones), so the memo is dropped wholesale.
        EventCenter.Instance.ChangeFleetAtk.AddListener(ClearRedPointCache);
        EventCenter.Instance.ShipLvChanged.AddListener(ClearRedPointCache);
        EventCenter.Instance.ShipStarLvChanged.AddListener(ClearRedPointCache);
        EventCenter.Instance.ShipEquipUpdata.AddListener((slot) => ClearRedPointCache());
        EventCenter.Instance.UpdatePlayerItem.AddListener(ClearRedPointCache);
        EventCenter.Instance.UpdateResInfo.AddListener(ClearRedPointCache);
        EventCenter.Instance.TechCloneUpdate.AddListener(ClearRedPointCache);
        EventCenter.Instance.ShipNewEquip.AddListener((slot) => ClearRedPointCache());
        EventCenter.Instance.FreeEquipChange.AddListener(ClearRedPointCache);
        EventCenter.Instance.GetNewShipEquip.AddListener(ClearRedPointCache);
        EventCenter.Instance.AddNewShip.AddListener((id) => ClearRedPointCache());
        EventCenter.Instance.CaptatinMatchChange.AddListener(ClearRedPointCache);
        EventCenter.Instance.UnlockCaptain.AddListener((cid) => ClearRedPointCache());
        EventCenter.Instance.CaptatinMatchChange.AddListener(ClearRedPointCache);
        EventCenter.Instance.CaptPrisonStatusChange.AddListener(ClearRedPointCache);

        // Only finished techs act: a ship-attribute tech type triggers a full Refresh, and a
        // fleet-unlock type refetches team names; one tech can trigger both.
        EventCenter.Instance.Harvest.AddListener((type, data) =>
        {
            if (type != ProduceType.Tech)
            {
                return;
            }
            int techId = data.pid;
            if (Singleton<TechInfo>.Instance.HasFinished(techId))
            {
                int techType = Cfg.Tech.GetTechType(techId);
                if (Cfg.Tech.ShipAttTech.Contains(techType))
                {
                    Refresh(null);
                }
                if (TechType.IsFleetUnlockType(techType))
                {
                    RefreshTeamNameInfo(null);
                }
            }
        });

        EventCenter.Instance.WreckageReform.AddListener(() => RefreshTeamNameInfo(null));

        // Batches detections into one tip. Example: with tips enabled, detections A, B, A inside
        // the delay produce a single tip showing [A, B]. Once three distinct ids are queued,
        // further ids are dropped until the tip clears the list. While tips are closed, ids still
        // queue.
        EventCenter.Instance.TechCloneDetect.AddListener((cond) =>
        {
            if (_listNeedShowTechCloneTips.Count < 3 && !_listNeedShowTechCloneTips.Contains(cond.techCloneId))
            {
                _listNeedShowTechCloneTips.Add(cond.techCloneId);
            }
            if (!_isTechCloneTipsDirty && _showTechClone)
            {
                _Scheduler.Instance.PerformWithDelay(_customCheckTechCloneDelayTime, () =>
                {
                    MessageManager.ShowTechCloneTips(_listNeedShowTechCloneTips);
                    _listNeedShowTechCloneTips.Clear();
                    _isTechCloneTipsDirty = false;
                    _customCheckTechCloneDelayTime = _defaultCheckTechCloneDelayTime;
                });
                // Set only when a callback is scheduled, so nothing more is scheduled until it
                // clears the flag.
                _isTechCloneTipsDirty = true;
            }
        });

        EventCenter.Instance.StartShipReform.AddListener((id) => ClearRedPointCache());
        EventCenter.Instance.ShipReformDone.AddListener((id) => ClearRedPointCache());
        EventCenter.Instance.CoatingChange.AddListener(() => Refresh(null));

        // Subscribes the reform check to the per-second tick; the handler returns at once while no
        // ship is in reform.
        TimeManager.Instance.TimePassSecond += StartShipReformCountDown;
    }

    /// <summary>
    /// Each tick checks every tracked ship; a finished one broadcasts ShipReformDone and shows a
    /// message. Ids are gathered in a pooled list and removed after the loop, because a HashSet
    /// cannot be changed while it is enumerated.
    /// </summary>
    private void StartShipReformCountDown(long time)
    {
        if (_duringReformShips.Count == 0)
        {
            return;
        }

        List<int> doneShips = ListPool<int>.Get();
        foreach (int shipId in _duringReformShips)
        {
            P_ShipInfo info = FindShip(shipId);
            if (info.IsReformDone())
            {
                EventCenter.Instance.ShipReformDone.Broadcast(info.ship_id);
                MessageManager.Show(Lang.Get("战舰改造完成,请确认"));
                doneShips.Add(info.ship_id);
            }
        }

        foreach (int shipId in doneShips)
        {
            _duringReformShips.Remove(shipId);
        }
        ListPool<int>.Release(doneShips);
    }

    /// <summary>
    /// Stops scheduling tips but leaves the queue as it is.
    /// </summary>
    public void CloseTechCloneTip()
    {
        _showTechClone = false;
    }

    /// <summary>
    /// Re-enables tips and discards whatever was queued while they were closed.
    /// </summary>
    public void OpenTechCloneTip()
    {
        _showTechClone = true;
        _listNeedShowTechCloneTips.Clear();
    }

    /// <summary>
    /// Returns a separate list made by a JSON round trip, so changing the result does not touch the
    /// queue.
    /// </summary>
    public List<string> GetTechCloneTip()
    {
        return LitJson.JsonMapper.ToObject<List<string>>(LitJson.JsonMapper.ToJson(_listNeedShowTechCloneTips));
    }

    #endregion

    #region RedPoint

    private void ClearRedPointCache()
    {
        _redPointDicts.Clear();
    }

    #endregion

    #region Ship

    /// <summary>
    /// Reads only the index, so a ship put into _info.all_ships without RebuildCacheShips (as
    /// UpdateShipInfo does) is not found, or the old object is returned.
    /// </summary>
    public P_ShipInfo FindShip(int shipId)
    {
        if (!_allShipsDict.ContainsKey(shipId))
        {
            return null;
        }
        return _allShipsDict[shipId];
    }

    /// <summary>
    /// Built from ship config, not from the player's cached ship.
    /// </summary>
    public P_ShipInfo GetShipBaseInfo(int shipId)
    {
        return Cfg.Ship.ToShipInfo(shipId);
    }

    /// <summary>
    /// Adds 5 star levels for every quality step above the configured base quality. Example: config
    /// quality 2, runtime qua 4, star_lv 1 gives 1 + (4 - 2) * 5 = 11. An unknown ship gives
    /// defaultStarLv.
    /// </summary>
    public int GetRealShipStarLv(int shipId, int defaultStarLv = 0)
    {
        P_ShipInfo info = FindShip(shipId);
        if (info == null)
        {
            return defaultStarLv;
        }
        return info.star_lv + (info.qua - Cfg.Ship.GetShipQua(shipId)) * 5;
    }

    /// <summary>
    /// Picks the weapon stat matching the ship type; Lazer and Pronunciamento both read laser, and
    /// any other type throws.
    /// </summary>
    public int GetWeaponDmg(P_ShipInfo info)
    {
        if (info.type == ShipType.Gun)
        {
            return info.cannon;
        }
        if (info.type == ShipType.Missile)
        {
            return info.missile;
        }
        if (info.type == ShipType.Plane)
        {
            return info.plane;
        }
        if (info.type == ShipType.Lazer)
        {
            return info.laser;
        }
        if (info.type == ShipType.Pronunciamento)
        {
            return info.laser;
        }
        throw new Exception("power error");
    }

    /// <summary>
    /// After the server confirms, the two ships are swapped locally first (replaceShipId 0 just
    /// moves shipId into teamId), then the server's new_infos are copied onto the cached objects,
    /// with popups, by ship id. Those copies include team_id, so server values win over the local
    /// swap. Equipment is recalculated and the indexes rebuilt last so they reflect both steps.
    /// </summary>
    public void SwitchToAtk(int shipId, int replaceShipId, int teamId, int removeEquip, Action callback = null)
    {
        Rpc.SendWithTouchBlocking<P_FleetChange>("battleShipEnableAtk", Json.ToJsonString(shipId, replaceShipId, teamId, removeEquip), (msg) =>
        {
            Switch2PosOfShips(replaceShipId, shipId, teamId);

            for (int i = 0, iCount = msg.new_infos.Count; i < iCount; i++)
            {
                P_ShipInfo curShip = msg.new_infos[i];
                CheckSingleShipAttrChange(curShip);
            }

            CalculateEquipWhenSwitchShips(shipId, replaceShipId, removeEquip);
            if (removeEquip == 1)
            {
                EventCenter.Instance.ShipTakeDownAllParts.Broadcast();
            }
            RebuildCacheShips();
            if (callback != null)
            {
                callback();
            }
            DialogManager.CloseDialog<_D_Top_ChangeBattleFleet>();
            EventCenter.Instance.ChangeFleetAtk.Broadcast();
        });
    }

    /// <summary>
    /// ship_detail is first applied onto the cached object (for the popup and soldier flag), then
    /// that object is replaced in all_ships by the server's object, which lands at the end of the
    /// list. Fleet-mate records, equipment and the rebuild follow, then the soldier refresh,
    /// callback and dialog close.
    /// </summary>
    public void TakeDownBattleShip(int shipId, int removeEquip, Action callback = null)
    {
        Rpc.SendWithTouchBlocking<P_ShipTakeDownInfo>("takeDownShip", Json.ToJsonString(shipId, removeEquip), (msg) =>
        {
            CheckSingleShipAttrChange(msg.ship_detail);

            P_ShipInfo replaceShip = FindShip(msg.ship_detail.ship_id);
            _info.all_ships.Remove(replaceShip);
            _info.all_ships.Add(msg.ship_detail);

            for (int i = 0; i < msg.fleet_detail.Count; i++)
            {
                P_ShipInfo curShip = msg.fleet_detail[i];
                CheckSingleShipAttrChange(curShip);
            }

            CalculateEquipWhenSwitchShips(shipId, 0, removeEquip);
            if (removeEquip == 1)
            {
                EventCenter.Instance.ShipTakeDownAllParts.Broadcast();
            }

            RebuildCacheShips();
            Singleton<SoldierInfo>.Instance.Refresh(null);
            if (callback != null)
            {
                callback();
            }
            DialogManager.CloseDialog<_D_Top_ChangeBattleFleet>();
            EventCenter.Instance.ChangeFleetAtk.Broadcast();
        });
    }

    /// <summary>
    /// Copies both records onto the cached ships without popups (needShowId stays 0) and rebuilds.
    /// Each ship's equipment is then refetched, and its callback drops clone levels whose
    /// conditions now fail and recomputes state and bonuses; ForceRefreshShipEquip(0) is also
    /// requested.
    /// </summary>
    public void CalculateExchangeShipExpAttr(int shipId1, int shipId2, P_ShipInfo ship1, P_ShipInfo ship2)
    {
        List<P_ShipInfo> infos = new List<P_ShipInfo>() { ship1, ship2 };

        CheckShipAttrChange(infos);
        RebuildCacheShips();
        Singleton<ShipEquipInfo>.Instance.ForceRefreshShipEquip(shipId1, (newEquipList) =>
        {
            MotifyTechCloneEquipTakeOff(Cfg.ShipTechClone.GetShipTechClone(shipId1, 0, 0));
            RefreshShowTechClone(shipId1);
            RefreshTechClonesAddValue(shipId1);
        });
        Singleton<ShipEquipInfo>.Instance.ForceRefreshShipEquip(shipId2, (newEquipList) =>
        {
            MotifyTechCloneEquipTakeOff(Cfg.ShipTechClone.GetShipTechClone(shipId2, 0, 0));
            RefreshShowTechClone(shipId2);
            RefreshTechClonesAddValue(shipId2);
        });
        Singleton<ShipEquipInfo>.Instance.ForceRefreshShipEquip(0);
    }

    /// <summary>
    /// The replaced ship's equipment is refetched only when one exists and equipment was removed
    /// (removeEquip 1). ForceRefreshShipEquip(0) is always requested, and a positive shipId is
    /// always refetched. Each per-ship callback prunes failing clone levels, then recomputes state
    /// and bonuses.
    /// </summary>
    public void CalculateEquipWhenSwitchShips(int shipId, int replaceShipId, int removeEquip = 0)
    {
        if (replaceShipId > 0 && removeEquip == 1)
        {
            Singleton<ShipEquipInfo>.Instance.ForceRefreshShipEquip(replaceShipId, (newEquipList) =>
            {
                MotifyTechCloneEquipTakeOff(Cfg.ShipTechClone.GetShipTechClone(replaceShipId, 0, 0));
                RefreshShowTechClone(replaceShipId);
                RefreshTechClonesAddValue(replaceShipId);
            });
        }
        Singleton<ShipEquipInfo>.Instance.ForceRefreshShipEquip(0);
        if (shipId > 0)
        {
            Singleton<ShipEquipInfo>.Instance.ForceRefreshShipEquip(shipId, (newEquipList) =>
            {
                MotifyTechCloneEquipTakeOff(Cfg.ShipTechClone.GetShipTechClone(shipId, 0, 0));
                RefreshShowTechClone(shipId);
                RefreshTechClonesAddValue(shipId);
            });
        }
    }

    /// <summary>
    /// On success the cached ship's hp is set straight from the reply's soldier value, without a
    /// rebuild or ship event, and the player's soldier info is refreshed; errors go only to
    /// failedAction when one is given.
    /// </summary>
    public void RecoverSoldier(int id, Action callback, Action<string> failedAction = null)
    {
        Rpc.SendWithTouchBlocking<P_AddSoliderToShip>("addSoldierForShip", Json.ToJsonString(id), (soldierData) =>
        {
            FindShip(id).hp = soldierData.soldier;
            Uinfo.Instance.Soldier.Refresh(null);

            if (callback != null)
            {
                callback();
            }
        }, (errorMsg) =>
        {
            if (failedAction != null)
            {
                failedAction(errorMsg);
            }
        });
    }

    /// <summary>
    /// Memoized until the next ClearRedPointCache. The ship is flagged when any of these holds: an
    /// equipment red point, an unlockable tech clone, a possible model upgrade while no reform is
    /// running or finished, a finished reform, or an assignable captain. Evaluation stops at the
    /// first true term, and CanUpgradeShipModel also records ids in _canUpdateShipIdSet.
    /// </summary>
    public bool NeedShowRedPoint(int shipId)
    {
        if (_redPointDicts.ContainsKey(shipId))
        {
            return _redPointDicts[shipId];
        }

        P_ShipInfo info = FindShip(shipId);

        bool showPoint = Singleton<ShipEquipInfo>.Instance.ShipItemEquipsRedPoint(shipId)
                         || CheckHasTechCloneUnlock(shipId)
                         || (CanUpgradeShipModel(shipId) &&
                            !info.IsDuringReform() &&
                            !info.IsReformDone())
                         || info.IsReformDone()
            || Singleton<CaptainInfo>.Instance.CanShipAssignCaptain(shipId);

        _redPointDicts.Add(shipId, showPoint);
        return showPoint;
    }

    private bool HasShipReformDone(int shipId)
    {
        var info = FindShip(shipId);
        return info.IsReformDone();
    }

    /// <summary>
    /// Not memoized, and unlike NeedShowRedPoint it ignores reform state, equipment and captains.
    /// </summary>
    public bool NeedShowRedPointInShipYard(int shipId)
    {
        return CheckHasTechCloneUnlock(shipId)
                || CanUpgradeShipModel(shipId);
    }

    public int GetShipQua(int shipid)
    {
        var info = FindShip(shipid);
        return info.qua;
    }

    /// <summary>
    /// On success the new stage_ts is stored, cost_item goes to Uinfo.AddItem, and the ship joins
    /// _duringReformShips so the per-second tick announces completion.
    /// </summary>
    public void ReformShip(int shipid, Action callback)
    {
        Rpc.SendWithTouchBlocking<P_ShipInfo>("upgradeShip", Json.ToJsonString(shipid), (msg) =>
        {
            var info = FindShip(shipid);
            info.stage_ts = msg.stage_ts;
            Uinfo.Instance.AddItem(msg.cost_item);
            _duringReformShips.Add(shipid);

            EventCenter.Instance.StartShipReform.Broadcast(shipid);

            callback?.Invoke();
        });
    }

    /// <summary>
    /// After the server confirms, the returned record is applied and a full Refresh follows. Inside
    /// its callback a quality change recomputes every ship's tech clones and checks Quality clone
    /// conditions for the ship's type with the old and new quality. Star and attribute events are
    /// broadcast in any case, and disable_update_star 1 refreshes the reward tip.
    /// </summary>
    public void ConfirmReformDone(int shipId, Action call)
    {
        Rpc.SendWithTouchBlocking<P_ShipInfo>("chickUpgradeShip", Json.ToJsonString(shipId), (msg) =>
        {
            var oldInfo = FindShip(shipId);
            int quaBeforeConfirm = oldInfo.qua;

            // This applies msg's qua to the cached object, so the old quality is read beforehand.
            CheckSingleShipAttrChange(msg);

            Refresh(() =>
            {
                int oldQua = quaBeforeConfirm;
                int newQua = msg.qua;
                if (oldQua != newQua)
                {
                    EventCenter.Instance.ShipQuaChanged.Broadcast();
                    Uinfo.Instance.ShipYard.RefreshAllShowTechClone();
                    this.DetectTechCloneCondUpdate(TechCloneCondType.Quality
                        , new P_TechCloneDetectCondition()
                        {
                            type = Cfg.Ship.GetPlayerShipData(shipId).type,
                            qua = newQua,
                            oldQua = oldQua
                        });
                }

                EventCenter.Instance.ShipStarLvChanged.Broadcast();

                EventCenter.Instance.ShipAttributeChanged.Broadcast();

                if (msg.disable_update_star == 1)
                {
                    EventCenter.Instance.RefreshDockReformRewardTip.Broadcast();
                }

                call?.Invoke();
            });

        });
    }

    /// <summary>
    /// CanUpgradeShipModel adds ids here when it returns true; nothing in this class removes them
    /// when the answer later turns false.
    /// </summary>
    private readonly HashSet<int> _canUpdateShipIdSet = new HashSet<int>();

    /// <summary>
    /// Ship ids with a reform running: rebuilt by CheckShipsReform on each Refresh, added by
    /// ReformShip, and removed by the per-second check once a reform is done.
    /// </summary>
    private HashSet<int> _duringReformShips = new HashSet<int>();

    /// <summary>
    /// 升级战舰，有升级的Gold卡需求/计算得到战舰当前等级 ,costCount 可能为0
    /// </summary>
    public void UpgradeShip(int shipid, int itemid, int costType, int count, Action callback)
    {
        // Debug.Assert only logs; a null ship would fail on the next line. The level guard stops
        // the request when the ship is already at or above the commander level.
        P_ShipInfo curInfo = FindShip(shipid);
        Debug.Assert(curInfo != null, "shipInfo should not null");
        if (curInfo.ship_lv >= Singleton<PlayerInfo>.Instance.Info.ulevel)
        {
            Alert.Ok(Lang.Get("战舰等级不能超过指挥官等级"));
            return;
        }

        Rpc.SendWithTouchBlocking<P_ShipUpgrade>("upgradeShipLv", Json.ToJsonString(shipid, itemid, costType, count), (msg) =>
        {
            P_ShipInfo info = msg.ship_info;

            if (costType != 1)//1是金卡
            {
                Uinfo.Instance.Player.AddGold(-msg.gold);
            }
            else
            {
                Uinfo.Instance.AddItem(itemid, -count, false);
            }
            // The level is read before CheckSingleShipAttrChange, because that copy overwrites
            // ship_lv on the same object. A ship missing from the cache gets only ShipExpChanged.
            P_ShipInfo oldInfo = FindShip(info.ship_id);

            if (oldInfo != null)
            {
                JDDebug.Dump("找到了指定升级战舰", "");
                int oldLv = oldInfo.ship_lv;
                int newLv = info.ship_lv;

                CheckSingleShipAttrChange(info, false);

                if (oldLv != newLv)
                {
                    MessageManager.Show(Lang.Get("战舰升级成功！"));
                    EventCenter.Instance.ShipLvChanged.Broadcast();
                    EventCenter.Instance.ShipAttributeChanged.Broadcast();
                }
            }

            EventCenter.Instance.ShipExpChanged.Broadcast();
            if (callback != null)
            {
                callback();
            }
        });
    }

    /// <summary>
    /// Gates in order: commander level below UnlockReformLv, unknown ship, disable_update_star 1,
    /// maximum quality with star_lv 4, and a configured chip need of 0 all give false. Then owned
    /// chips are compared with the need: itemInfo's count when given, otherwise the ship's own item
    /// plus, for non-unique ships, the count of item 100298 + qua. Example: need 30, own 18, other
    /// 15 gives 33 &gt;= 30, true; a unique ship counts only 18, false.
    /// </summary>
    public bool CanUpgradeShipModel(int shipid, P_ItemInBag itemInfo = null)
    {
        if (Uinfo.Instance.Player.Info.ulevel < UnlockReformLv)
        {
            return false;
        }
        P_ShipInfo shipInfo = FindShip(shipid);
        if (shipInfo == null)
        {
            return false;
        }

        if (shipInfo.disable_update_star == 1)
        {
            return false;
        }

        if (shipInfo.qua == shipInfo.GetMaxQua() && shipInfo.star_lv == 4)
        {
            return false;
        }

        int needChipNum = Cfg.Ship.GetNextLvPickNum(shipInfo.ship_id, shipInfo.star_lv);

        // A configured need of 0 is read as no next level rather than a free upgrade.
        if (needChipNum == 0)
        {
            return false;
        }

        bool canUpdate = false;
        if (itemInfo != null)
        {
            canUpdate = itemInfo.count >= needChipNum;
        }
        else
        {
            P_ItemInBag item = Uinfo.Instance.Bag.GetItem(Cfg.Ship.GetPlayerShipData(shipInfo.ship_id).itemid);
            int selfItem = item != null ? item.count : 0;
            int quaShipId = 100298 + shipInfo.qua;
            long quaShipCount = Cfg.Ship.IsUniqueShip(shipid) ? 0 : Singleton<BagInfo>.Instance.GetItemCount(quaShipId);
            canUpdate = selfItem + quaShipCount >= needChipNum;
        }

        if (canUpdate)
        {
            _canUpdateShipIdSet.Add(shipid);
        }
        return canUpdate;
    }

    /// <summary>
    /// An item with no mapped ship leaves shipId 0 and returns false, and an owned ship returns
    /// false. A count of 0 means use the bag count, so an explicit zero cannot be tested. Example:
    /// itemno 50, count 0, bag 60 gives true.
    /// </summary>
    public bool CanComposeShip(int itemId, int count = 0)
    {
        int shipId;
        Cfg.Ship.ItemRefShip.TryGetValue(itemId, out shipId);
        if (shipId == 0)
        {
            return false;
        }

        if (Uinfo.Instance.ShipYard.HasShip(shipId))
        {
            return false;
        }

        int needCount = Cfg.Ship.GetPlayerShipData(shipId).itemno;
        // GetItemCount returns a long and is cast to int here.
        count = count == 0 ? (int)Singleton<BagInfo>.Instance.GetItemCount(itemId) : count;
        return count >= needCount;
    }
    #region attr
    /// <summary>
    /// Copies a fixed set of server fields onto the cached object that the indexes already hold, so
    /// the change is visible at once. Fields outside that set, such as tech_clone, stage_ts, seq
    /// and pos, keep their cached values. A changed team_id moves the ship between team lists only
    /// after the next RebuildCacheShips. Ships missing from the cache are ignored.
    /// </summary>
    public void ModifyShipAttri(P_ShipInfo info, bool showAttriChange = true)
    {
        int sid = info.ship_id;
        P_ShipInfo cinfo = FindShip(sid);
        if (cinfo == null)
        {
            return;
        }

        if (showAttriChange)
        {
            // The popup shows new minus cached, computed before the copy: the gun stat goes in the
            // laser slot, plane and missile in aircraft. Example: cached hp_max 1000, new 1200
            // gives hp_change 200.
            P_ShipAttrChange result = new P_ShipAttrChange();
            result.ship_id = sid;
            result.laser = 0;
            result.aircraft = 0;

            if (info.type == ShipType.Gun)
            {
                result.laser = info.cannon - cinfo.cannon;
            }
            else if (info.type == ShipType.Lazer || info.type == ShipType.Pronunciamento)
            {
                result.laser = info.laser - cinfo.laser;
            }
            else if (info.type == ShipType.Plane)
            {
                result.aircraft = info.plane - cinfo.plane;
            }
            else if (info.type == ShipType.Missile)
            {
                result.aircraft = info.missile - cinfo.missile;
            }

            result.shield = info.shield - cinfo.shield;
            result.anti_aircraft = info.anti_aircraft - cinfo.anti_aircraft;
            result.hp_change = info.hp_max - cinfo.hp_max;

            MessageManager.Show(result);
        }

        // Taken before the copy overwrites cinfo.hp_max; any non-zero difference raises the
        // soldier flag, and the flag is never lowered here.
        var soldier = info.hp_max - cinfo.hp_max;

        cinfo.ship_lv = info.ship_lv;
        cinfo.star_lv = info.star_lv;
        cinfo.qua = info.qua;
        cinfo.shield = info.shield;
        cinfo.ship_exp = info.ship_exp;
        cinfo.anti_aircraft = info.anti_aircraft;
        cinfo.hp = info.hp;
        cinfo.hp_max = info.hp_max;
        cinfo.in_attack = info.in_attack;
        cinfo.hit = info.hit;
        cinfo.miss = info.miss;
        cinfo.disable_update_star = info.disable_update_star;
        cinfo.seq_battle = info.seq_battle;
        cinfo.fight = info.fight;
        cinfo.team_id = info.team_id;

        // Fire power is stored through SetFirePower, chosen by the incoming type; other types
        // leave it unchanged.
        if (info.type == ShipType.Gun)
        {
            cinfo.SetFirePower(info.cannon);
        }
        else if (info.type == ShipType.Lazer || info.type == ShipType.Pronunciamento)
        {
            cinfo.SetFirePower(info.laser);
        }
        else if (info.type == ShipType.Plane)
        {
            cinfo.SetFirePower(info.plane);
        }
        else if (info.type == ShipType.Missile)
        {
            cinfo.SetFirePower(info.missile);
        }

        if (!_soldierNeedRefresh)
        {
            if (soldier != 0)
            {
                _soldierNeedRefresh = true;
            }
        }
    }
    /// <summary>
    /// Applies the records in order; only the one whose ship_id equals needShowId shows its popup.
    /// </summary>
    public void ModifyShipAttri(List<P_ShipInfo> infos, int needShowId = 0)
    {
        for (int i = 0; i < infos.Count; ++i)
        {
            P_ShipInfo info = infos[i];
            ModifyShipAttri(info, (needShowId == info.ship_id));
        }
    }

    /// <summary>
    /// Works in the opposite direction from ModifyShipAttri: it shows cached minus given and picks
    /// the stat by the cached type. Example: cached shield 50, given 40 shows +10.
    /// </summary>
    private void ShowModifyShipAttri(P_ShipInfo ship)
    {
        int sid = ship.ship_id;
        P_ShipInfo cinfo = FindShip(sid);
        if (cinfo == null)
        {
            return;
        }

        P_ShipAttrChange result = new P_ShipAttrChange();
        result.ship_id = sid;
        result.laser = 0;
        result.aircraft = 0;

        if (cinfo.type == ShipType.Gun)
        {
            result.laser = cinfo.cannon - ship.cannon;
        }
        else if (cinfo.type == ShipType.Lazer || cinfo.type == ShipType.Pronunciamento)
        {
            result.laser = cinfo.laser - ship.laser;
        }
        else if (cinfo.type == ShipType.Plane)
        {
            result.aircraft = cinfo.plane - ship.plane;
        }
        else if (cinfo.type == ShipType.Missile)
        {
            result.aircraft = cinfo.missile - ship.missile;
        }

        result.shield = cinfo.shield - ship.shield;
        result.anti_aircraft = cinfo.anti_aircraft - ship.anti_aircraft;
        result.hp_change = cinfo.hp_max - ship.hp_max;

        MessageManager.Show(result);

        var soldier = cinfo.hp_max - ship.hp_max;

        if (!_soldierNeedRefresh)
        {
            if (soldier != 0)
            {
                _soldierNeedRefresh = true;
            }
        }
    }
    #endregion

    /// <summary>
    /// Prefers the record stashed in TempInfo; PopShipInfo takes it out, so a second call for the
    /// same id goes to the server instead. A ship already in the index keeps its cached object and
    /// gets no AddNewShip. Display reuses an open _D_ShipDisplay through OnNextShow, else opens it
    /// with OnShow. The server path appends, rebuilds and always broadcasts AddNewShip after the
    /// display.
    /// </summary>
    public void AddShip(int shipId, bool blockShowShip = false)
    {
        P_ShipInfo ship = Singleton<TempInfo>.Instance.PopShipInfo(shipId);
        if (ship != null)
        {
            if (FindShip(shipId) == null)
            {
                _info.all_ships.Add(ship);
                RebuildCacheShips();
                EventCenter.Instance.AddNewShip.Broadcast(shipId);
            }

            if (!blockShowShip)
            {
                if (DialogManager.IsDialogShown(nameof(_D_ShipDisplay)))
                {
                    DialogManager.Show<_D_ShipDisplay>().OnNextShow(shipId);
                }
                else
                {
                    DialogManager.Show<_D_ShipDisplay>().OnShow(shipId);
                }
            }
        }
        else
        {
            RefreshSingleShipInfo(shipId.ToString(), () =>
            {
                if (!blockShowShip)
                {
                    if (DialogManager.IsDialogShown(nameof(_D_ShipDisplay)))
                    {
                        DialogManager.Show<_D_ShipDisplay>().OnNextShow(shipId);
                    }
                    else
                    {
                        DialogManager.Show<_D_ShipDisplay>().OnShow(shipId);
                    }
                }

                EventCenter.Instance.AddNewShip.Broadcast(shipId);
            });
        }

    }

    /// <summary>
    /// Swaps the object in all_ships (the new one goes to the end) without rebuilding, so FindShip
    /// keeps returning the old object until the next RebuildCacheShips.
    /// </summary>
    public void UpdateShipInfo(int shipId, P_ShipInfo info)
    {
        P_ShipInfo old = FindShip(shipId);
        if (old == null)
        {
            return;
        }

        _info.all_ships.Remove(old);
        _info.all_ships.Add(info);
    }

    /// <summary>
    /// id2 is the ship entering teamId, and id1 the one it replaces (0 for none). Only list order,
    /// seq and team_id change here, and the caller must rebuild the indexes. Missing ships or an
    /// id2 of 0 throw.
    /// </summary>
    public void Switch2PosOfShips(int id1, int id2, int teamId)
    {
        List<P_ShipInfo> ships = _info.all_ships;
        int pos1 = -1;
        int pos2 = -1;
        P_ShipInfo ship1 = null;
        P_ShipInfo ship2 = null;

        if (id2 == 0)
        {
            throw new Exception("switch ship wrong, id2 = 0");
        }

        // No replacement: the ship moves to the list end and gets seq one past the count of ships
        // already in teamId (three members give seq 4). Ships of its old team with a higher seq
        // then shift down, e.g. old seqs 1, 2, 3 with seq 2 leaving become 1, 2.
        if (id1 == 0)
        {
            P_ShipInfo newShip = FindShip(id2);
            int oldTeamId = newShip.team_id;
            int oldSeq = newShip.seq;
            ships.Remove(newShip);
            ships.Add(newShip);

            int curMaxSeq = 0;
            for (int i = 0; i < ships.Count; i++)
            {
                if (ships[i].team_id == teamId)
                {
                    curMaxSeq += 1;
                }
            }
            newShip.seq = curMaxSeq + 1;
            newShip.team_id = teamId;

            if (oldTeamId != 0)
            {
                for (int i = 0; i < ships.Count; i++)
                {
                    P_ShipInfo cur = ships[i];
                    if (cur.team_id == oldTeamId && cur.seq > oldSeq)
                    {
                        cur.seq -= 1;
                    }
                }
            }
            return;
        }

        for (int i = 0; i < ships.Count; i++)
        {
            P_ShipInfo cur = ships[i];
            if (cur.ship_id == id1)
            {
                pos1 = i;
                ship1 = cur;
            }
            else if (cur.ship_id == id2)
            {
                ship2 = cur;
                pos2 = i;
            }
        }

        if (pos1 == -1 || pos2 == -1)
        {
            throw new Exception("switch ship wrong, shipIds = " + id1 + " and " + id2);
        }

        // Removing before inserting still ends in a clean swap. Example: [A, B, C] with A as id1
        // and C as id2 gives [B, C, A], then [C, B, A].
        ships.Remove(ship1);
        ships.Insert(pos2, ship1);

        ships.Remove(ship2);
        ships.Insert(pos1, ship2);

        int seq = ship1.seq;
        ship1.seq = ship2.seq;
        ship2.seq = seq;

        // id1 takes over id2's former team, or 0 when id2 had none, and id2 joins teamId.
        if (ship2.team_id != 0)
        {
            ship1.team_id = ship2.team_id;
        }
        else
        {
            ship1.team_id = 0;
        }

        ship2.team_id = teamId;

    }

    public bool HasShip(int shipid)
    {
        return FindShip(shipid) != null;
    }

    /// <summary>
    /// Throws for an unknown id, unlike GetShipTeamId, which returns -1.
    /// </summary>
    public int GetShipLv(int shipId)
    {
        return FindShip(shipId).ship_lv;
    }

    /// <summary>
    /// isInCircleRuins reads ActInfo_2108's ships instead of this cache; an unknown ship gives -1.
    /// </summary>
    public int GetShipTeamId(int shipId, bool isInCircleRuins = false)
    {
        P_ShipInfo shipInfo;
        if (isInCircleRuins)
        {
            shipInfo = ActInfo_2108.Instance.FindShip(shipId);
        }
        else
        {
            shipInfo = FindShip(shipId);
        }

        if (shipInfo != null)
        {
            return shipInfo.team_id;
        }
        return -1;
    }
    #endregion

    #region 科技复刻/科技批量制造
    /// <summary>
    /// Per ship, the displayable clone configs keyed by clone id, stored by RefreshShowTechClone.
    /// </summary>
    private readonly Dictionary<int, Dictionary<string, cfg_ship_tech_clone>> _allShipTechClones = new Dictionary<int, Dictionary<string, cfg_ship_tech_clone>>();
    /// <summary>
    /// Per ship, attribute bonuses summed over its active clones, stored by
    /// RefreshTechClonesAddValue.
    /// </summary>
    private readonly Dictionary<int, Dictionary<ShipAttributeType, int>> _allShipTechCloneValues = new Dictionary<int, Dictionary<ShipAttributeType, int>>();
    /// <summary>
    /// State per clone id; clone ids are the keys, so one dictionary serves all ships.
    /// </summary>
    private readonly Dictionary<string, TechCloneStateType> _shipTechCloneState = new Dictionary<string, TechCloneStateType>();
    /// <summary>
    /// Progress count per clone id written by CheckTechCloneCondition, e.g. how many pieces of
    /// equipment already qualify.
    /// </summary>
    private readonly Dictionary<string, int> _shipTechCloneFinishState = new Dictionary<string, int>();

    // 解锁条件类型
    public const int EQUIP_TECH_CLONE_TYPE = 0;

    public void SetTechcloneState(string cloneId, TechCloneStateType state)
    {
        if (!_shipTechCloneState.ContainsKey(cloneId))
        {
            _shipTechCloneState.Add(cloneId, state);
        }
        else
        {
            _shipTechCloneState[cloneId] = state;
        }
    }

    /// <summary>
    /// An unseen clone id is stored as Lock on first read.
    /// </summary>
    public TechCloneStateType GetTechCloneState(string cloneId)
    {
        if (!_shipTechCloneState.ContainsKey(cloneId))
        {
            _shipTechCloneState.Add(cloneId, TechCloneStateType.Lock);
        }

        return _shipTechCloneState[cloneId];
    }

    public void SetTechcloneFinishState(string cloneId, int state)
    {
        if (!_shipTechCloneFinishState.ContainsKey(cloneId))
        {
            _shipTechCloneFinishState.Add(cloneId, state);
        }
        else
        {
            _shipTechCloneFinishState[cloneId] = state;
        }
    }

    /// <summary>
    /// An unseen clone id is stored as 0 on first read.
    /// </summary>
    public int GetTechCloneFinishState(string cloneId)
    {
        if (!_shipTechCloneFinishState.ContainsKey(cloneId))
        {
            _shipTechCloneFinishState.Add(cloneId, 0);
        }

        return _shipTechCloneFinishState[cloneId];
    }

    /// <summary>
    /// tech_clone holds "type|pro_id" entries separated by commas. Activation replaces the previous
    /// level of the same type or appends: "3|1,5|2" with type 5, pro_id 3 becomes "3|1,5|3", and
    /// type 7, pro_id 1 appends ",7|1". Displayed state and bonuses are rebuilt, the popup compares
    /// the reply with the cached ship before CheckSingleShipAttrChange copies it, then
    /// ShipAttributeChanged is broadcast.
    /// </summary>
    public void ActiveTechClone(int shipid, string cloneid, Action callback = null)
    {
        Rpc.SendWithTouchBlocking<P_ShipInfo>("openShipTechClone", Json.ToJsonString(shipid, cloneid), (data) =>
        {
            SetTechcloneState(cloneid, TechCloneStateType.Actived);

            P_ShipInfo oldInfo = FindShip(shipid);
            cfg_ship_tech_clone tech = Cfg.ShipTechClone.GetShipTechClone(cloneid);
            string addValue = tech.type + "|" + tech.pro_id;
            string removeValue = tech.type + "|" + (tech.pro_id - 1);

            if (!string.IsNullOrEmpty(oldInfo.tech_clone) && oldInfo.tech_clone.Contains(removeValue))
            {
                oldInfo.tech_clone = oldInfo.tech_clone.Replace(removeValue, addValue);
            }
            else
            {
                oldInfo.tech_clone = oldInfo.tech_clone + (string.IsNullOrEmpty(oldInfo.tech_clone) ? "" : ",") + addValue;
            }

            RefreshShowTechClone(shipid);
            RefreshTechClonesAddValue(shipid);

            P_ShipInfo result = data;
            P_ShipInfo ship = oldInfo;
            // Every type except Missile and Plane, guns included, reports its fire-power change in
            // the laser slot.
            bool isLaserOrPronunciamento = result.type != ShipType.Missile && result.type != ShipType.Plane;
            MessageManager.Show(new P_ShipAttrChange
            {
                ship_id = shipid,
                laser = isLaserOrPronunciamento ? result.GetFirePower() - ship.GetFirePower() : 0,
                aircraft = !isLaserOrPronunciamento ? result.GetFirePower() - ship.GetFirePower() : 0,
                anti_aircraft = result.anti_aircraft - ship.anti_aircraft,
                shield = result.shield - ship.shield,
                hp_change = result.hp - ship.hp,
            });

            CheckSingleShipAttrChange(result);
            EventCenter.Instance.ShipAttributeChanged.Broadcast();

            if (callback != null)
            {
                callback();
            }
        });
    }

    /// <summary>
    /// Serves the cached set, computing it on first request.
    /// </summary>
    public Dictionary<string, cfg_ship_tech_clone> GetShowTechClone(int shipid)
    {
        if (_allShipTechClones.ContainsKey(shipid))
        {
            return _allShipTechClones[shipid];
        }

        return RefreshShowTechClone(shipid);
    }

    /// <summary>
    /// Computes on a miss, so the second lookup always finds the entry just stored.
    /// </summary>
    public Dictionary<ShipAttributeType, int> GetTechClonesAddValue(int shipid)
    {
        if (_allShipTechCloneValues.ContainsKey(shipid))
        {
            return _allShipTechCloneValues[shipid];
        }

        RefreshTechClonesAddValue(shipid);
        return _allShipTechCloneValues[shipid];
    }

    /// <summary>
    /// True when any displayed clone has met its conditions but is not active; the first call for a
    /// ship computes and caches its clones.
    /// </summary>
    public bool CheckHasTechCloneUnlock(int shipid)
    {
        return GetShowTechClone(shipid).Values.Any(clone => GetTechCloneState(clone.id) == TechCloneStateType.Unlock);
    }

    /// <summary>
    /// Parses tech_clone into type and pro_id pairs, maps each to its clone config, and sums their
    /// attributes by type. Example: clones giving Shield 10 and Shield 5 plus Hp 20 give {Shield:
    /// 15, Hp: 20}. An empty string still stores an empty dictionary and broadcasts
    /// TechCloneUpdate, which also clears the red-point memo.
    /// </summary>
    public void RefreshTechClonesAddValue(int shipid)
    {
        Dictionary<ShipAttributeType, int> attris = new Dictionary<ShipAttributeType, int>();
        string cloneTechs = FindShip(shipid).tech_clone;

        if (!string.IsNullOrEmpty(cloneTechs))
        {
            string[][] actives = GLobal.ParseWithMarks(cloneTechs, ',', '|');
            List<string> techIdList = ListPool<string>.Get();
            foreach (var actState in actives)
            {
                string id = Cfg.ShipTechClone.GetShipTechClone(shipid, int.Parse(actState[0]), int.Parse(actState[1])).id;
                techIdList.Add(id);
            }
            foreach (string id in techIdList)
            {
                Dictionary<ShipAttributeType, int> attriList = Cfg.ShipTechClone.GetShipTechClone(id).GetAttri();
                foreach (var attri in attriList)
                {
                    if (attris.ContainsKey(attri.Key))
                    {
                        attris[attri.Key] += attri.Value;
                    }
                    else
                    {
                        attris.Add(attri.Key, attri.Value);
                    }
                }
            }
            ListPool<string>.Release(techIdList);
        }

        if (_allShipTechCloneValues.ContainsKey(shipid))
        {
            _allShipTechCloneValues[shipid] = attris;
        }
        else
        {
            _allShipTechCloneValues.Add(shipid, attris);
        }
        EventCenter.Instance.TechCloneUpdate.Broadcast();

    }

    /// <summary>
    /// Throws for a ship missing from the index. Every clone config of the ship is first marked
    /// Unlock or Lock by its condition, which also rewrites progress counts. Ids named in
    /// tech_clone are then forced to Actived and must be among the ship's configs, or the indexer
    /// throws. GetShowShipTeches narrows the result to what is displayed, and that is cached.
    /// </summary>
    public Dictionary<string, cfg_ship_tech_clone> RefreshShowTechClone(int shipid)
    {
        var shipInfo = FindShip(shipid);

        if (shipInfo == null)
        {
            throw new AccessViolationException("Can't find the ship，id=" + shipid);
        }

        Dictionary<string, cfg_ship_tech_clone> refreshTechClones = Cfg.ShipTechClone.GetShipTeches(shipid);

        foreach (cfg_ship_tech_clone curClone in refreshTechClones.Values)
        {
            SetTechcloneState(curClone.id, (CheckTechCloneCondition(curClone) ? TechCloneStateType.Unlock : TechCloneStateType.Lock));
        }
        string cloneTechs = shipInfo.tech_clone;

        if (!string.IsNullOrEmpty(cloneTechs))
        {
            string[][] actives = GLobal.ParseWithMarks(cloneTechs, ',', '|');
            List<string> newTech = ListPool<string>.Get();
            foreach (var one in actives)
            {
                newTech.Add(Cfg.ShipTechClone.GetShipTechClone(shipid, int.Parse(one[0]), int.Parse(one[1])).id);
            }

            foreach (string id in newTech)
            {
                cfg_ship_tech_clone cur = refreshTechClones[id];
                SetTechcloneState(cur.id, TechCloneStateType.Actived);
            }
            ListPool<string>.Release(newTech);
        }

        refreshTechClones = Cfg.ShipTechClone.GetShowShipTeches(shipid, refreshTechClones);

        if (_allShipTechClones.ContainsKey(shipid))
        {
            _allShipTechClones[shipid] = refreshTechClones;
        }
        else
        {
            _allShipTechClones.Add(shipid, refreshTechClones);
        }

        return refreshTechClones;
    }

    /// <summary>
    /// Each ship broadcasts its own TechCloneUpdate, so N ships give N broadcasts.
    /// </summary>
    public void RefreshAllShowTechClone()
    {
        foreach (var one in AllShips)
        {
            RefreshShowTechClone(one.ship_id);
            RefreshTechClonesAddValue(one.ship_id);
        }
    }

    /// <summary>
    /// Used when equipment quality would drop from qua to changeQua; anything but a drop returns
    /// null. If any active clone's condition matches "100," followed by a digit above qua (qua 4
    /// gives "100,[5-9]"), null is returned. Otherwise the result is the active "100," clone with
    /// the lowest pro_id that passes now but fails the hypothetical check. The ship's display set
    /// must already be cached.
    /// </summary>
    public cfg_ship_tech_clone CheckTechCloneConditionWhenChangeEquip(int shipid, int qua, int changeQua)
    {
        if (changeQua >= qua) return null;

        string contain = "100,";
        string over = "100,[" + (qua + 1) + "-9]";
        var allTech = _allShipTechClones[shipid].Values.ToList();
        cfg_ship_tech_clone targetTech = null;
        foreach (var one in allTech)
        {
            if (Regex.IsMatch(one.condition, over) && GetTechCloneState(one.id) == TechCloneStateType.Actived) return null;
            if (one.condition.Contains(contain) && GetTechCloneState(one.id) == TechCloneStateType.Actived && CheckTechCloneCondition(one, 0, 0) && !CheckTechCloneCondition(one, qua, changeQua))
            {
                if (targetTech == null || targetTech.pro_id > one.pro_id)
                {
                    targetTech = one;
                }
            }
        }
        return targetTech;
    }

    /// <summary>
    /// For the given clone's type, every level whose condition now fails is cut from tech_clone,
    /// and the highest passing level becomes that type's entry. Example: "2|1,4|3" with type 4,
    /// level 3 failing and levels 1 and 2 passing: ",4|3" is cut giving "2|1", then "4|2" is
    /// appended giving "2|1,4|2". A null tech returns at once.
    /// </summary>
    public void MotifyTechCloneEquipTakeOff(cfg_ship_tech_clone tech)
    {
        if (tech == null) return;
        P_ShipInfo info = FindShip(tech.ship_id);
        var allItems = Cfg.ShipTechClone.GetShipTeches(tech.ship_id, tech.type);
        cfg_ship_tech_clone target = null;

        foreach (var one in allItems)
        {
            if (!CheckTechCloneCondition(one))
            {
                // 去除，尝试替换成小的
                if (!string.IsNullOrEmpty(info.tech_clone))
                {
                    // 类型操作
                    string removeValue = one.type + "|" + one.pro_id;

                    // Tries the entry with its trailing comma, then with its leading comma, then
                    // bare, so removing an entry leaves no doubled or dangling comma.
                    if (info.tech_clone.Contains(removeValue + ","))
                    {
                        info.tech_clone = info.tech_clone.Replace(removeValue + ",", "");
                    }
                    else if (info.tech_clone.Contains("," + removeValue))
                    {
                        info.tech_clone = info.tech_clone.Replace("," + removeValue, "");
                    }
                    else if (info.tech_clone.Contains(removeValue))
                    {
                        info.tech_clone = info.tech_clone.Replace(removeValue, "");
                    }
                }
            }
            else
            {
                if (target == null || one.pro_id > target.pro_id)
                {
                    target = one;
                }
            }
        }

        // 找到目标科技类型的有效等级（这里不使用检查条件是因为服务器没有将对应的类型有效性去掉）
        if (target != null)
        {
            string typeRegexEquipTechClone = string.Format(_regexEquipTechClone, target.type);
            Match match = Regex.Match(info.tech_clone, typeRegexEquipTechClone);
            string addValue = target.type + "|" + target.pro_id;

            if (match.Success)
            {
                info.tech_clone = Regex.Replace(info.tech_clone, typeRegexEquipTechClone, addValue);
            }
            else
            {
                info.tech_clone += string.IsNullOrEmpty(info.tech_clone) ? addValue : "," + addValue;
            }
        }
    }

    /// <summary>
    /// Format template: {0} is the clone type, matched with a following '|' and a single digit of
    /// level.
    /// </summary>
    private string _regexEquipTechClone = "{0}\\|[0-9]";

    /// <summary>
    /// Splits the condition on commas; the first element selects the check. Progress is reset to 0
    /// and rewritten with the count reached. Equip: fails with no equipment entry or when the ship
    /// is below need_qua, otherwise counts equipment at or above the quality and returns true as
    /// soon as the count reaches the need. Quality: counts all ships of the given type at or above
    /// the quality. Example: type 2, quality 4, need 3 with such ships at 4, 5 and 3 gives 2,
    /// false. Other types throw.
    /// </summary>
    private bool CheckTechCloneCondition(cfg_ship_tech_clone techClone, int curQua = 0, int changeQua = 0)
    {
        string[] condItem = techClone.condition.Split(',');
        int shipId = techClone.ship_id;
        int cur = 0;

        SetTechcloneFinishState(techClone.id, 0);
        switch (condItem[0])
        {
            case TechCloneCondType.Equip:
                // 有装备
                if (!Singleton<ShipEquipInfo>.Instance.ContainsKey(shipId))
                {
                    return false;
                }

                int qua = int.Parse(condItem[1]);
                int needEquipNum = int.Parse(condItem[2]);

                var techCloneConds = Cfg.ShipTechClone.TechCloneConditions;
                // The parsed need is stored in the shared config table only the first time this
                // clone is seen.
                if (!techCloneConds.ContainsKey(techClone.id))
                {
                    techCloneConds.Add(techClone.id, new cfg_tech_clone_condition { needColor = qua, needNum = needEquipNum });
                }

                if (techClone.need_qua > 0 && FindShip(techClone.ship_id).qua < techClone.need_qua)
                {
                    return false;
                }

                List<P_ShipEquip> shipEquips = Singleton<ShipEquipInfo>.Instance.GetShipEquip(shipId);

                for (int i = 0, iCount = shipEquips.Count; i < iCount; ++i)
                {
                    P_ShipEquip shipEquip = shipEquips[i];

                    if (Cfg.Equip.GetEquipQua(shipEquip.e_id, shipEquip.model) >= qua)
                    {
                        ++cur;
                        // In hypothetical mode, a qualifying piece that would fall below qua is
                        // discounted. With needEquipNum 2 and 2 qualifying pieces, cur-1 = 1 fails.
                        if (curQua == 0 || qua > curQua || qua <= changeQua)
                        {
                            if (cur >= needEquipNum)
                            {
                                SetTechcloneFinishState(techClone.id, cur);
                                return true;
                            }
                        }
                        else
                        {
                            if (cur - 1 >= needEquipNum)
                            {
                                SetTechcloneFinishState(techClone.id, cur);
                                return true;
                            }
                        }
                    }
                }

                SetTechcloneFinishState(techClone.id, cur);
                return false;
            case TechCloneCondType.Quality:
                // 战舰品质
                int shipType = int.Parse(condItem[1]);
                int quaNum = int.Parse(condItem[2]);
                int needNum = int.Parse(condItem[3]);

                var techCloneConds2 = Cfg.ShipTechClone.TechCloneConditions;
                if (!techCloneConds2.ContainsKey(techClone.id))
                {
                    techCloneConds2.Add(techClone.id, new cfg_tech_clone_condition { needColor = quaNum, needNum = needNum, needType = shipType });
                }

                for (int i = 0, iCount = AllShips.Count; i < iCount; ++i)
                {
                    P_ShipInfo shipInfo = AllShips[i];
                    if (shipInfo.type == shipType && shipInfo.qua >= quaNum)
                    {
                        ++cur;
                    }
                }
                SetTechcloneFinishState(techClone.id, cur);
                // Progress is already recorded before the ship's own quality gate, so a clone can
                // show a full count and still be locked.
                if (techClone.need_qua > 0 && FindShip(techClone.ship_id).qua < techClone.need_qua)
                {
                    return false;
                }
                if (cur >= needNum)
                {
                    return true;
                }
                return false;
        }

        throw new AccessViolationException("cannot read this condition");
    }

    /// <summary>
    /// A non-zero cond.ship_id checks only that ship's cached display set, and returns after it;
    /// zero checks every cached ship. Ships whose display set was never built are skipped.
    /// </summary>
    public void DetectTechCloneCondUpdate(string condType, P_TechCloneDetectCondition cond)
    {
        if (cond.ship_id != 0)
        {
            foreach (var one in _allShipTechClones)
            {
                if (one.Key == cond.ship_id)
                {
                    CheckTechCloneCondUpdate(condType, cond, one.Value.Values.ToList());
                    return;
                }
            }
        }
        else
        {
            foreach (var one in _allShipTechClones)
            {
                CheckTechCloneCondUpdate(condType, cond, one.Value.Values.ToList());
            }
        }
    }

    /// <summary>
    /// Inactive clones of condType fire only when a threshold is crossed upward. Equip with quality
    /// 4: old 3 to new 4 fires, old 4 to new 5 does not, and a given ship_id must match. Quality
    /// requires matching type and crossing the quality, then writes ship_id into cond. cond is
    /// reused through the loop, so a written ship_id or techCloneId stays for later iterations and
    /// listeners.
    /// </summary>
    private void CheckTechCloneCondUpdate(string condType, P_TechCloneDetectCondition cond, List<cfg_ship_tech_clone> techClones)
    {

        for (int i = 0, iCount = techClones.Count; i < iCount; ++i)
        {
            cfg_ship_tech_clone techClone = techClones[i];
            if (GetTechCloneState(techClone.id) == TechCloneStateType.Actived) continue;
            string[] condItem = techClone.condition.Split(',');
            string type = condItem[0];

            if (type != condType) continue;

            int shipId = techClone.ship_id;

            switch (type)
            {
                case TechCloneCondType.Equip:
                    // 有装备
                    int qua = int.Parse(condItem[1]);
                    if (cond.ship_id != 0 && cond.ship_id != shipId ||
                        cond.qua < qua || cond.oldQua >= qua)
                    {
                        continue;
                    }

                    cond.techCloneId = techClone.id;
                    EventCenter.Instance.TechCloneDetect.Broadcast(cond);
                    break;
                case TechCloneCondType.Quality:
                    // 战舰品质
                    int typeQua = int.Parse(condItem[1]);
                    int needQua = int.Parse(condItem[2]);

                    if (cond.type == typeQua && cond.qua >= needQua && cond.oldQua < needQua)
                    {
                        cond.ship_id = shipId;
                        cond.techCloneId = techClone.id;
                        EventCenter.Instance.TechCloneDetect.Broadcast(cond);
                    }
                    break;
            }
        }
    }

    #endregion

    /// <summary>
    /// A team with no record is named as position 0, sequence 0.
    /// </summary>
    public string GetFleetNameOfPosByTeamId(int teamId)
    {
        var teamInfo = GetTeamInfoByTeamId(teamId);
        if (teamInfo != null)
            return GameText.GetFleetNameOfPos(teamInfo.pos, teamInfo.team_seq, teamId);
        return GameText.GetFleetNameOfPos(0, 0, teamId);
    }

    #region 防御战

    /// <summary>
    /// Last fetched defense info for the player and for one other player, each starting with an
    /// empty unit list.
    /// </summary>
    private P_DefenseInfo _defenseUnits = new P_DefenseInfo { all_defense_units = new List<P_DefenseUnit>() };
    private P_DefenseInfo _defenseUnitsOther = new P_DefenseInfo { all_defense_units = new List<P_DefenseUnit>() };

    /// <summary>
    /// 获取所有防御单位(自己的和别人的)
    /// </summary>
    public void GetAllDefenseUnitInfo(int uid, int targetBaseIndex, Action<P_DefenseInfo> callback)
    {
        // The target base index is sent as targetBaseIndex minus 10001. The reply replaces the
        // player's slot when uid is User.Uid, otherwise the single other-player slot.
        int offIndex = 10001;
        Rpc.SendWithTouchBlocking<P_DefenseInfo>("getAllDefenseUnitInfo", Json.ToJsonString(uid, targetBaseIndex - offIndex), data =>
        {
            JDDebug.Dump(data, "getAllDefenseUnitInfo");
            if (uid == User.Uid)
            {
                _defenseUnits = data;
            }
            else
            {
                _defenseUnitsOther = data;
            }
            if (callback != null)
            {
                callback(data);
            }
        }, null);
    }

    public P_DefenseInfo GetDefenseUnits()
    {
        return _defenseUnits;
    }

    public P_DefenseInfo GetOtherDefenseUnits()
    {
        return _defenseUnitsOther;
    }

    /// <summary>
    /// 撤离
    /// </summary>
    public void RetreatTeam(int id, int targetUid, Action callback)
    {
        // The callback runs only on success; a server error shows its message in an alert.
        Rpc.SendWithTouchBlocking<P_None>("retreatDefenseTeam", Json.ToJsonString(id, targetUid), data =>
        {
            if (callback != null)
            {
                callback();
            }
        }, (string errorMsg) =>
        {
            Alert.Ok(errorMsg);
        });
    }

    /// <summary>
    /// 请求撤离(没回报等)
    /// </summary>
    public void PleaseReturn(int id, Action callback)
    {
        // Same success and error handling as RetreatTeam.
        Rpc.SendWithTouchBlocking<P_None>("rejectFriendDefenseUnits", Json.ToJsonString(id), data =>
        {
            if (callback != null)
            {
                callback();
            }
        }, (string errorMsg) =>
        {
            Alert.Ok(errorMsg);
        });
    }
    #endregion

    #region 战舰改造

    /// <summary>
    /// 战舰改造功能开放等级
    /// </summary>
    public readonly int UnlockReformLv = 20;

    /// <summary>
    /// 战舰改造是否开放
    /// </summary>
    /// <returns></returns>
    public bool IsOpenShipReform()
    {
        // Same threshold that CanUpgradeShipModel checks first.
        return Singleton<PlayerInfo>.Instance.Info.ulevel >= UnlockReformLv;
    }

    public bool IsUniqueShipAvaliable(int shipId)
    {
        return _availableUniqueShipIds.Contains(shipId);
    }

    /// <summary>
    /// Replaces the list with config ids valid for the captain's current unique draw sequence.
    /// </summary>
    public void RefreshCanGetUniqueShips()
    {
        _availableUniqueShipIds.Clear();
        _availableUniqueShipIds.AddRange(Cfg.EntrustPool.GetAvaliableShipIds(Singleton<CaptainInfo>.Instance.CurUniqueDrawSeq));
    }

    /// <summary>
    /// Type 1 sends items with a fixed 305 argument, type 2 pays gold and receives the cost and new
    /// stage_ts, and type 3 uses the first item parsed from items, so items must parse to at least
    /// one. An unknown type throws before any request. All paths end in OnSpeedUpShipReform.
    /// </summary>
    public void AccelerateShipReform(int shipId, int type = 1, string items = "", Action callBack = null)
    {
        switch (type)
        {
            case 1:
                Rpc.SendWithTouchBlocking<long>("upgradeShipSpeedUp", Json.ToJsonString(305, shipId, items), stageTs =>
                {
                    OnSpeedUpShipReform(shipId, items, stageTs, callBack);
                });
                break;
            case 2:
                Rpc.SendWithTouchBlocking<ShipSpeedUpUseGoldReturn>("upgradeShipSpeedUpUseGold", Json.ToJsonString(shipId), data =>
                {
                    OnSpeedUpShipReform(shipId, data.cost, data.stage_ts, callBack);
                });
                break;
            case 3:
                P_Item item = GlobalUtils.ParseItem(items)[0];
                Rpc.SendWithTouchBlocking<long>("useAccTimeItemMutiple", Json.ToJsonString(item.Id, 305, shipId, item.Num), stageTs =>
                {
                    OnSpeedUpShipReform(shipId, items, stageTs, callBack);
                });
                break;
            default:
                throw new Exception($"error speed up type {type}");
        }
    }

    /// <summary>
    /// Reply shape of the gold speed-up: the cost as an item string and the new reform end time.
    /// </summary>
    class ShipSpeedUpUseGoldReturn
    {
        public string cost;
        public long stage_ts;
    }

    /// <summary>
    /// Passes costItems to AddItem, stores the new end time, and calls back before the event. An
    /// end time at or before server time broadcasts ShipReformDone at once; a later one broadcasts
    /// ShipReformProgressUpdate. The ship remains in _duringReformShips either way.
    /// </summary>
    private void OnSpeedUpShipReform(int shipId, string costItems, long stageTs, Action callBack)
    {
        Uinfo.Instance.AddItem(costItems, false);
        var info = FindShip(shipId);
        info.stage_ts = stageTs;

        callBack?.Invoke();
        if (stageTs <= TimeManager.ServerTimestamp)
        {
            EventCenter.Instance.ShipReformDone.Broadcast(shipId);
        }
        else
        {
            EventCenter.Instance.ShipReformProgressUpdate.Broadcast(shipId);
        }
    }

    /// <summary>
    /// True when any of the player's current fleet actions lists the ship.
    /// </summary>
    public bool IsShipInAction(int shipId)
    {
        var actions = Singleton<WorldFleetInfo>.Instance.GetPlayerFleetAction(false);

        for (int i = 0; i < actions.Count; i++)
        {
            if (actions[i].GetShipList().Contains(shipId))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Applies the reward string to the inventory, marks get_full_lv on every matching entry of
    /// all_ships, rebuilds, shows the rewards dialog and refreshes the reform reward tip.
    /// </summary>
    public void GetShipMaxStarReward(int shipId, Action callback = null)
    {
        Rpc.SendWithTouchBlocking<string>("getFullLevelReward", Json.ToJsonString(shipId), data =>
        {
            Uinfo.Instance.AddItem(data, true, false);
            var items = GlobalUtils.ParseItem(data);
            var rewards = new List<P_Item>();
            foreach (var one in items)
            {
                rewards.Add(one);
            }
            for (int i = 0; i < _info.all_ships.Count; i++)
            {
                if (_info.all_ships[i].ship_id == shipId)
                {
                    _info.all_ships[i].get_full_lv = 1;
                }
            }
            RebuildCacheShips();
            DialogManager.Show<_D_ShowRewards>().ShowCustonRewards(rewards, Lang.Get("奖励物品"), Lang.Get("改造满级获得"), Lang.Get("确定"), null);
            EventCenter.Instance.RefreshDockReformRewardTip.Broadcast();
            callback?.Invoke();
        });
    }

    /// <summary>
    /// True as soon as one ship reports a collect point to claim; an empty shipyard gives false.
    /// </summary>
    public bool CheckCollectPointToGet()
    {
        for (int i = 0; i < AllShips.Count; i++)
        {
            if (AllShips[i].CanGetCollectPoint())
            {
                return true;
            }
        }
        return false;
    }
    #endregion
}
