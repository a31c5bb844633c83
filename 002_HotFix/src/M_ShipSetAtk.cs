/*
 * Singleton mark for assigning ships to attack, holding a ship id, a ship type and a fleet id,
 * where -1 means none. One Mark takes explicit values. The fleet-only Mark picks the
 * lowest-scoring idle ship from position 100 and sets the type to 0, or sets both to -1 when no
 * ship is idle. The change button matches by type only when a ship is set and no fleet is given.
 * An empty fleet slot matches any fleet when no fleet is given.
 */
using System.Collections.Generic;

public class M_ShipSetAtk : SingletonMark<M_ShipSetAtk>
{
    public int _shipId { get; private set; }
    public int _shipType;
    public int _fleetId { get; private set; }

    private M_ShipSetAtk(int shipId, int shipType, int fleetId = -1)
    {
        _shipId = shipId;
        _shipType = shipType;
        _fleetId = fleetId;
    }

    /// <summary>
    /// 类型筛选
    /// </summary>
    public static M_ShipSetAtk Mark(int shipId, int shipType, int fleetId = -1)
    {
        M_ShipSetAtk mark = new M_ShipSetAtk(shipId, shipType, fleetId);
        AddMark(mark);
        return mark;
    }

    //如果这种类型没有船，则重置成评分最低的异形舰船(如果有这种类型的话)
    public void ResetShipId()
    {
        List<P_ShipInfo> ships = ShipYardInfo.Instance.FillIdleShipsFromPos(100, ListPool<P_ShipInfo>.Get(), null);
        if (ships.Count > 0)
        {
            ships.Sort((a, b) =>
            {
                int scoreA = Cfg.Ship.GetShipScore(a.ship_id);
                int scoreB = Cfg.Ship.GetShipScore(b.ship_id);
                // Sorts ascending by score, with ties putting the higher ship_id first. For
                // example, scores 5, 5, 3 with ids 7, 9, 4 give the order 4, 9, 7.
                return scoreA != scoreB ? scoreA - scoreB : b.ship_id - a.ship_id;
            });

            _shipId = ships[0].ship_id;
        }
        else
        {
            _shipId = -1;
        }
        ListPool<P_ShipInfo>.Release(ships);
    }

    /// <summary>
    /// 派遣编队
    /// </summary>
    private M_ShipSetAtk(int fleetId)
    {
        List<P_ShipInfo> ships = ShipYardInfo.Instance.FillIdleShipsFromPos(100, ListPool<P_ShipInfo>.Get(), null);
        if (ships.Count > 0)
        {
            ships.Sort((a, b) =>
            {
                int scoreA = Cfg.Ship.GetShipScore(a.ship_id);
                int scoreB = Cfg.Ship.GetShipScore(b.ship_id);
                return scoreA != scoreB ? scoreA - scoreB : b.ship_id - a.ship_id;
            });
            _shipId = ships[0].ship_id;
            _shipType = 0;
            // This registers a second instance with the chosen values. Mark(int) then registers
            // this instance, which replaces it because the store keeps one mark per type.
            Mark(_shipId, _shipType, fleetId);
        }
        else
        {
            _shipId = -1;
            _shipType = -1;
        }
        _fleetId = fleetId;
        ListPool<P_ShipInfo>.Release(ships);
    }

    public static M_ShipSetAtk Mark(int fleetId)
    {
        M_ShipSetAtk mark = new M_ShipSetAtk(fleetId);
        AddMark(mark);
        return mark;
    }

    public bool CheckShipSetAtkBtn(int shipId)
    {
        return _shipId == shipId;
    }

    public bool CheckShipChangeBtn(P_ShipInfo info)
    {
        if (_shipId == -1 || _fleetId != -1)
        {
            return false;
        }
        return Cfg.Ship.GetShipType(info.ship_id) == _shipType;
    }

    public bool CheckEmptyShipItem(int fleetId)
    {
        if (_fleetId == -1)
        {
            return true;
        }

        return fleetId == _fleetId;
    }
}
