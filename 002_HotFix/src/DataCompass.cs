/*
 * Gives the world compass the levels of searchable wild lands and the config row for each land
 * type and ring. The land-type → circle → levels index is built lazily on the first GetPirateLvMap
 * call, using the map step at that moment, and is then cached. A caller's areaLevel is turned into
 * a circle as 3 - areaLevel.
 */
using System;
using System.Collections.Generic;


public class DataCompass
{
    private List<cfg_map_priates> _listMapPirate;
    /// <summary>
    /// Land type mapped to circle, mapped to the land levels whose step is already reached.
    /// </summary>
    private Dictionary<int, Dictionary<int, List<int>>> _wildDict;
    private List<cfg_world_compass_land_lv> _wildList;

    public void Init(List<cfg_map_priates> listMapPirate, List<cfg_world_compass_land_lv> wildData)
    {
        _listMapPirate = listMapPirate;
        _wildList = wildData;
    }

    private void InitWildDic()
    {
        _wildDict = new Dictionary<int, Dictionary<int, List<int>>>();
        // Read once when the index is built; later step changes are not reflected because the
        // index is cached.
        var mapStep = WorldInfo.Inst.GetMapStepAfterSeason();
        for (int i = 0; i < _listMapPirate.Count; i++)
        {
            var mapPirate = _listMapPirate[i];
            if (Cfg.WorldCompass.IsWildForSearch(mapPirate.land_type))
            {
                // The circle entry is created even when no level passes the step check, so such a
                // circle yields an empty list.
                if (!_wildDict.ContainsKey(mapPirate.land_type))
                {
                    var dic = new Dictionary<int, List<int>>();
                    dic.Add(mapPirate.circle , new List<int>());
                    _wildDict.Add(mapPirate.land_type, dic);
                }
                else if (!_wildDict[mapPirate.land_type].ContainsKey(mapPirate.circle))
                {
                    _wildDict[mapPirate.land_type].Add(mapPirate.circle, new List<int>());
                }
                if (mapStep >= mapPirate.step)
                {
                    _wildDict[mapPirate.land_type][mapPirate.circle].Add(mapPirate.land_lv);
                }
            }
        }
    }

    public List<int> GetPirateLvMap(int landType, int areaLevel)
    {
        if (_wildDict == null)
        {
            InitWildDic();
        }

        // A land type that is not searchable, or not present, throws KeyNotFoundException.
        var lvMap = _wildDict[landType];
        // areaLevel 1 maps to circle 2, and areaLevel 3 maps to circle 0.
        var circle = 3 - areaLevel;
        if (!lvMap.ContainsKey(circle))return new List<int>();
        // Sorts the cached list in place, ascending. For other land types the cached list itself
        // is returned, so changes a caller makes to it alter the cache.
        lvMap[circle].Sort((int a, int b) => { return a.CompareTo(b); });
        var mapLvList = lvMap[circle];
        if (landType != 201) return mapLvList;
        // For land type 201, levels are kept in ascending order up to enableLv, and the first
        // level is always kept. With levels {5,10,15}, enableLv 12 gives {5,10}, and enableLv 3
        // gives {5}.
        var enableLv = WorldInfo.Inst.GetEnableAttackPritateLv();
        var newLvList = new List<int>();
        for (int i = 0; i < mapLvList.Count; i++)
        {
            if (i != 0 && mapLvList[i] > enableLv)
            {
                break;
            }
            else
            {
                newLvList.Add(mapLvList[i]);
            }
        }
        return newLvList;
    }

    public cfg_world_compass_land_lv GetData(int landType, int areaLevel)
    {
        // Returns the first row matching both land type and circle, or null if none matches.
        var circle = 3 - areaLevel;
        for (int i = 0; i < _wildList.Count; i++)
        {
            if (_wildList[i].land_type == landType && _wildList[i].circle == circle)
            {
                return _wildList[i];
            }
        }
        return null;
    }

    public string GetName(int landType)
    {
        // Uses the name of the first row with this land type, or "" if there is none.
        for (int i = 0; i < _wildList.Count; i++)
        {
            if (_wildList[i].land_type == landType)
            {
                return _wildList[i].name;
            }
        }
        return "";
    }
}
