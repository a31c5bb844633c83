/*
 * Indexes ship tech-clone records by ship id and answers lookups by record id or by ship, type and
 * pro_id. It also chooses which of a ship's records to display. Init must run first: it keeps the
 * given dictionary as Data and groups its values into ShipTechCloneData by ship_id.
 * TechCloneConditions is created empty and nothing here fills it. GetShowShipTeches reads each
 * record's state from ShipYardInfo to pick activated records plus the next step of each type
 * chain.
 */
using System.Collections.Generic;
using System.Linq;
/// <summary>
/// 科技克隆配置表
/// </summary>
public class DataTechClone
{
    public Dictionary<string, cfg_ship_tech_clone> Data { get; private set; }
    /// <summary>
    /// Each ship's list keeps the enumeration order of Data, and the per-ship lookups below search
    /// in that order.
    /// </summary>
    public Dictionary<int, List<cfg_ship_tech_clone>> ShipTechCloneData { get; private set; }
    public Dictionary<string, cfg_tech_clone_condition> TechCloneConditions { get; private set; }
    public void Init(Dictionary<string, cfg_ship_tech_clone> data)
    {
        Data = data;
        ShipTechCloneData = new Dictionary<int, List<cfg_ship_tech_clone>>();
        foreach (var v in data.Values)
        {
            if (!ShipTechCloneData.ContainsKey(v.ship_id))
            {
                ShipTechCloneData.Add(v.ship_id, new List<cfg_ship_tech_clone>() { v });
            }
            else
            {
                ShipTechCloneData[v.ship_id].Add(v);
            }
        }
        TechCloneConditions = new Dictionary<string, cfg_tech_clone_condition>();

    }

    /// <summary>
    /// Unlike the int overload, an unknown id throws KeyNotFoundException rather than returning
    /// null.
    /// </summary>
    public cfg_ship_tech_clone GetShipTechClone(string id)
    {
        if (Data.ContainsKey(id))
        {
            return Data[id];
        }
        throw new KeyNotFoundException("cannot find ship_tech_clone_id " + id);
    }
    /// <summary>
    /// 根据战舰Id、科技类型、科技细分类型查找科技对应详细数据
    /// </summary>
    /// <param name="shipid"></param>
    /// <param name="type"></param>
    /// <param name="proid"></param>
    /// <returns></returns>
    public cfg_ship_tech_clone GetShipTechClone(int shipid, int type, int proid)
    {
        // Returns the first record in list order matching both type and pro_id. Returns null when
        // the ship is unknown or nothing matches.
        if (!ShipTechCloneData.ContainsKey(shipid))
            return null;

        var list = ShipTechCloneData[shipid];
        for (int i = 0, len = list.Count; i < len; i++)
        {
            var techclone = list[i];
            if (techclone.type == type && techclone.pro_id == proid)
                return techclone;
        }
        return null;
    }

    public int GetTechCloneType(string id)
    {
        return GetShipTechClone(id).type;
    }

    /// <summary>
    /// Builds a new dictionary keyed by each record's id field. Add throws if two of the ship's
    /// records share an id.
    /// </summary>
    public Dictionary<string, cfg_ship_tech_clone> GetShipTeches(int shipid)
    {
        Dictionary<string, cfg_ship_tech_clone> data = new Dictionary<string, cfg_ship_tech_clone>();
        if (!ShipTechCloneData.ContainsKey(shipid)) return data;
        foreach (var v in ShipTechCloneData[shipid])
        {
            data.Add(v.id, v);
        }
        return data;
    }

    /// <summary>
    /// 获取克隆的科技
    /// </summary>
    /// <param name="shipid">船id</param>
    /// <param name="type">科技类型</param> 
    /// <returns></returns>
    public List<cfg_ship_tech_clone> GetShipTeches(int shipid, int type)
    {
        List<cfg_ship_tech_clone> data = new List<cfg_ship_tech_clone>();
        // An unknown ship gives an empty list, not null.
        if (!ShipTechCloneData.ContainsKey(shipid)) return data;
        foreach (var v in ShipTechCloneData[shipid])
        {
            if (v.type == type)
            {
                data.Add(v);
            }
        }
        return data;
    }
    /// <summary>
    /// 显示的科技克隆项
    /// </summary>
    /// <param name="shipid"></param>
    /// <param name="teches"></param>
    /// <returns></returns>
    public Dictionary<string, cfg_ship_tech_clone> GetShowShipTeches(int shipid,Dictionary<string, cfg_ship_tech_clone> teches)
    {
        // Runs three passes over a copy of the records, each walking backwards so removals do not
        // skip items. The first pass shows every Actived record and remembers it per type. The
        // second pass shows Undefine records that either follow the activated pro_id of their type
        // or have pro_id 0 when no record of their type is active. The third pass applies the same
        // rule to Unlock records. Example: for one type with pro_id 0 Actived, 1 Unlock and 2
        // Undefine, pro_ids 0 and 1 are shown.
        Dictionary<string, cfg_ship_tech_clone> data = new Dictionary<string, cfg_ship_tech_clone>();
        Dictionary<int, cfg_ship_tech_clone> tempdic = new Dictionary<int, cfg_ship_tech_clone>();

        // ToList makes a copy, so the removals below never change the teches argument.
        var valuelist = teches.Values.ToList();
        for (int i = valuelist.Count - 1; i >= 0; i--)
        {
            var tech = valuelist[i];

            if (Singleton<ShipYardInfo>.Instance.GetTechCloneState(tech.id) == TechCloneStateType.Actived)
            {
                data.Add(tech.id, tech);
                valuelist.Remove(tech);
                // Throws ArgumentException if two activated records share a type, since tempdic
                // allows one entry per type.
                tempdic.Add(tech.type, tech);
            }
        }

        for (int j = valuelist.Count - 1; j >= 0; j--)
        {
            var tech = valuelist[j];

            if (tempdic.ContainsKey(tech.type) && tempdic[tech.type].pro_id == tech.pro_id - 1 &&  //pro_id是type小类
                Singleton<ShipYardInfo>.Instance.GetTechCloneState(tech.id) == TechCloneStateType.Undefine)
            {
                data.Add(tech.id, tech);
                valuelist.Remove(tech);
            }
            else
            {
                if (tech.pro_id == 0 && !tempdic.ContainsKey(tech.type) && Singleton<ShipYardInfo>.Instance.GetTechCloneState(tech.id) == TechCloneStateType.Undefine)
                {
                    data.Add(tech.id, tech);
                    valuelist.Remove(tech);
                }
            }
        }

        for (int k = valuelist.Count - 1; k >= 0; k--)
        {
            var tech = valuelist[k];

            if (tempdic.ContainsKey(tech.type) && tempdic[tech.type].pro_id == tech.pro_id - 1 &&
                Singleton<ShipYardInfo>.Instance.GetTechCloneState(tech.id) == TechCloneStateType.Unlock)
            {
                data.Add(tech.id, tech);
                valuelist.Remove(tech);
            }
            else
            {
                if (tech.pro_id == 0 && !tempdic.ContainsKey(tech.type) && Singleton<ShipYardInfo>.Instance.GetTechCloneState(tech.id) == TechCloneStateType.Unlock)
                {
                    data.Add(tech.id, tech);
                    valuelist.Remove(tech);
                }
            }
        }
        return data;
    }
}

public class cfg_tech_clone_condition
{
    public int needColor;
    public int needNum;
    public int needType;
}

public class TechCloneTypeStr
{
    public const string Equip = "100";
    public const string Ship = "200";
}
