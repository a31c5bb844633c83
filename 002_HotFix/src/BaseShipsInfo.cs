/*
 * Keeps one fleet position's ships and formation records in memory. Add puts each ship in the full
 * list and in at most one category list, chosen by the ship's flags, and AddTeamInfo keeps
 * formations ordered by team_seq. The Get methods return the stored lists themselves, while the
 * Fill methods copy matching ships into a list the caller supplies. Clear empties only the ship
 * lists and ClearTeamInfo only the formations, so a full reset needs both calls.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// 基地在舰舰队信息管理
/// </summary>
public class BaseShipsInfo
{
    /// <summary>
    /// 队伍位置
    /// </summary>
    private readonly int _fleetPos;
    public int FleetPos => _fleetPos;

    /// <summary>
    /// 全部舰船
    /// </summary>
    private readonly List<P_ShipInfo> _allShips = new List<P_ShipInfo>();

    /// <summary>
    /// 主力舰
    /// </summary>
    private readonly List<P_ShipInfo> _mainForceShips = new List<P_ShipInfo>();

    /// <summary>
    /// 闲置的舰
    /// </summary>
    private readonly List<P_ShipInfo> _idleShips = new List<P_ShipInfo>();

    /// <summary>
    /// 防御舰
    /// </summary>
    private readonly List<P_ShipInfo> _mineOrShieldShips = new List<P_ShipInfo>();

    /// <summary>
    /// 编队信息
    /// </summary>
    private readonly List<P_ShipTeamInfo> _shipTeamInfos = new List<P_ShipTeamInfo>();


    
    /// <summary>
    /// The position is set once here and cannot change afterwards because the field is readonly.
    /// </summary>
    public BaseShipsInfo(int pos)
    {
        this._fleetPos = pos;
    }
    
    public void Add(P_ShipInfo ship)
    {
        _allShips.Add(ship);
        // The flags are checked in this order, so a ship flagged as both main force and idle goes
        // only into the main-force list; a ship with none of the three flags is kept only in
        // _allShips.
        if (ship.IsMainForce)
        {
            _mainForceShips.Add(ship);
        }
        else if (ship.IsMineOrShield)
        {
            _mineOrShieldShips.Add(ship);
        }
        else if (ship.IsIdle)
        {
            _idleShips.Add(ship);
        }
    }

    public void Clear()
    {
        _allShips.Clear();
        _mainForceShips.Clear();
        _mineOrShieldShips.Clear();
        _idleShips.Clear();
    }

    /// <summary>
    /// Finds the first team with a larger team_seq and inserts the new team before it, so the list
    /// stays sorted ascending and a team with an equal seq goes after the existing one; an empty
    /// list gives index 0.
    /// </summary>
    public void AddTeamInfo(P_ShipTeamInfo team)
    {
        //排序
        var index = 0;
        for (var i = 0; i < _shipTeamInfos.Count; i++)
        {
            // Example: seqs [1,3,3,5] and a new 3 give index 1, then 2, then 3, and stop at the 5
            // with index 3, giving [1,3,3,3,5].
            if (team.team_seq < _shipTeamInfos[i].team_seq)
            {
                index = i;
                break;
            }

            // Moving past every element leaves index at Count, so a team whose seq is at least
            // every existing one is appended.
            index = i + 1;
        }

        _shipTeamInfos.Insert(index, team);
    }
    
    public void ClearTeamInfo()
    {
        _shipTeamInfos.Clear();
    }
    
    /// <summary>
    /// Returns the stored list itself, so a caller that changes it changes this object's state.
    /// </summary>
    public List<P_ShipInfo> GetAllShips()
    {
        return _allShips;
    }

    /// <summary>
    /// Appends to fillList without clearing it and returns that same list; a null filter takes
    /// every ship.
    /// </summary>
    public List<P_ShipInfo> FillShipsFromAll(List<P_ShipInfo> fillList, Func<P_ShipInfo, bool> filter = null)
    {
        for (var i = 0; i < _allShips.Count; i++)
        {
            var item = _allShips[i];
            if(filter == null)
                fillList.Add(item);
            else
            {
                if(filter(item))
                    fillList.Add(item);
            }
        }
        return fillList;
    }

    public List<P_ShipInfo> GetIdleShips()
    {
        return _idleShips;
    }
    
    public List<P_ShipInfo> FillShipsFromIdle(List<P_ShipInfo> fillList, Func<P_ShipInfo, bool> filter = null)
    {
        // The loop walks the live idle list, so the filter must not add or remove idle ships while
        // it runs.
        var tmpShips = _idleShips;
        for (var i = 0; i < tmpShips.Count; i++)
        {
            var item = tmpShips[i];
            if(filter == null)
                fillList.Add(item);
            else
            {
                if(filter(item))
                    fillList.Add(item);
            }
        }
        return fillList;
    }

    public List<P_ShipInfo> GetMainForceShips()
    {
        return _mainForceShips;
    }
    
    public List<P_ShipInfo> FillShipsFromMainForce(List<P_ShipInfo> fillList, Func<P_ShipInfo, bool> filter = null)
    {
        for (var i = 0; i < _mainForceShips.Count; i++)
        {
            var item = _mainForceShips[i];
            if(filter == null)
                fillList.Add(item);
            else
            {
                if(filter(item))
                    fillList.Add(item);
            }
        }
        return fillList;
    }

    public List<P_ShipInfo> GetMineOrShieldShips()
    {
        return _mineOrShieldShips;
    }
    
    public List<P_ShipInfo> FillShipsFromMineOrShield(List<P_ShipInfo> fillList, Func<P_ShipInfo, bool> filter = null)
    {
        for (var i = 0; i < _mineOrShieldShips.Count; i++)
        {
            var item = _mineOrShieldShips[i];
            if(filter == null)
                fillList.Add(item);
            else
            {
                if(filter(item))
                    fillList.Add(item);
            }
        }
        return fillList;
    }


    public List<P_ShipTeamInfo> GetAllTeamInfos()
    {
        return _shipTeamInfos;
    }
}
