/*
 * Holds records temporarily while a formation is edited, in one list each for ships, equipment,
 * radars and captains. Each Push appends a record. Each Pop finds the first record with a matching
 * id, removes it and returns it, or returns null when none matches.
 */
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// 编制过程中临时数据缓存
/// </summary>
public class TempInfo : Singleton<TempInfo>
{
    private List<P_ShipInfo> _listShipInfo = new List<P_ShipInfo>();
    private List<P_ShipEquip> _listEquipInfo = new List<P_ShipEquip>();
    private List<P_RadarInfo> _listRadarInfo = new List<P_RadarInfo>();
    private List<P_Captain> _listCaptainInfo = new List<P_Captain>();

    /// <summary>
    /// Pushes do not check for an existing record with the same id.
    /// </summary>
    public void PushShipInfo(P_ShipInfo data)
    {
        _listShipInfo.Add(data);
    }
    
    public P_ShipInfo PopShipInfo(int shipId)
    {
        // When several records share one id, each Pop takes the earliest and leaves the rest for
        // later Pops.
        P_ShipInfo info = _listShipInfo.FirstOrDefault(d => d.ship_id == shipId);
        if (info != null)
        {
            _listShipInfo.Remove(info);
        }

        return info;
    }
    
    public void PushEquipInfo(P_ShipEquip data)
    {
        _listEquipInfo.Add(data);
    }
    
    public P_ShipEquip PopEquipInfo(int id)
    {
        P_ShipEquip info = _listEquipInfo.FirstOrDefault(d => d.id == id);
        if (info != null)
        {
            _listEquipInfo.Remove(info);
        }

        return info;
    }
    
    public void PushRadarInfo(P_RadarInfo data)
    {
        _listRadarInfo.Add(data);
    }
    
    public P_RadarInfo PopRadarInfo(int radar_id)
    {
        P_RadarInfo info = _listRadarInfo.FirstOrDefault(d => d.radar_id == radar_id);
        if (info != null)
        {
            _listRadarInfo.Remove(info);
        }

        return info;
    }

    public void PushCaptainInfo(P_Captain data)
    {
        _listCaptainInfo.Add(data);
    }

    public P_Captain PopCaptainInfo(int id)
    {
        P_Captain info = _listCaptainInfo.FirstOrDefault(d => d.captain_id == id);
        if (info != null)
        {
            _listCaptainInfo.Remove(info);
        }

        return info;
    }
}
