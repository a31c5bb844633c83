/*
 * Wraps the radar shop config, where sell_item reads "itemType|radarId". Init must run before
 * GetBaseRadar because it collects the entries of item type 300 into _baseRadarList. GetBaseRadar
 * keeps those at or below the shop level from Cfg.RadarShopLv.GetMaxLv, while GetDisassembledRadar
 * returns every table entry above that level.
 */
using System;
using System.Collections.Generic;

public class DataRadarShop
{
    public Dictionary<Int32, cfg_radar_shop> Data { get; private set; }

    public void Init(Dictionary<Int32, cfg_radar_shop> data)
    {
        Data = data;
        _baseRadarList = new List<cfg_radar_shop>();
        foreach (cfg_radar_shop d in Data.Values)
        {
            if (int.Parse(d.sell_item.Split('|')[0]) == 300)
                _baseRadarList.Add(d);
        }
    }

    /// <summary>
    /// Returns null for an unknown id, so the getters below then throw NullReferenceException.
    /// </summary>
    public cfg_radar_shop GetData(int id)
    {
        cfg_radar_shop data;
        Data.TryGetValue(id, out data);
        return data;
    }

    List<cfg_radar_shop> _baseRadarList;
    public List<cfg_radar_shop> GetBaseRadar()
    {
        List<cfg_radar_shop> result = new List<cfg_radar_shop>(_baseRadarList);
        int shopLv = Cfg.RadarShopLv.GetMaxLv();
        // Iterates backwards so RemoveAt does not skip the element after a removed one.
        for (int i = result.Count - 1; i >= 0; i--)
        {
            if (result[i].shop_level_limit > shopLv)
                result.RemoveAt(i);
        }
        return result;
    }

    public List<cfg_radar_shop> GetDisassembledRadar()
    {
        List<cfg_radar_shop> result = new List<cfg_radar_shop>();
        int shopLv = Cfg.RadarShopLv.GetMaxLv();
        foreach (cfg_radar_shop d in Data.Values)
        {
            if (d.shop_level_limit > shopLv)
                result.Add(d);
        }
        return result;
    }

    public int GetPlace(int id)
    {
        return GetData(id).place;
    }

    public int GetRadarId(int id)
    {
        return int.Parse(GetData(id).sell_item.Split('|')[1]);
    }

    /// <summary>
    /// Linear scan over the table; returns 0 when no entry sells radarId.
    /// </summary>
    public int GetIdByRadarId(int radarId)
    {
        int id = 0;

        foreach (KeyValuePair<int, cfg_radar_shop> kv in Data)
        {
            if (radarId == int.Parse(kv.Value.sell_item.Split('|')[1]))
            {
                return kv.Key;
            }
        }

        return id;
    }

    public int GetItemType(int id)
    {
        return int.Parse(GetData(id).sell_item.Split('|')[0]);
    }

    public string GetPrice(int id)
    {
        return GetData(id).cost_item;
    }
}
