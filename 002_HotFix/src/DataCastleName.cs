/*
 * Serves city and planet names from the npc castle name table. Area names are cached lazily in a
 * 25-slot array indexed by world_pos and rebuilt after Init or ClearCache. Castle rows are found
 * by linear search on coordinates, and planet names are chosen by type code, league, an extra flag
 * and the center star grade, with planet ids converted to coordinates by Vector2Extension.
 */
using System.Collections.Generic;
using UnityEngine;

//城市
public class DataCastleName
{
    public List<cfg_npc_castle_name> Data { get;private set; }
    private string[] _areaNames;
    private string _pName;

    public string GetAreaName(int _areaIndex)
    {
        if (_areaNames == null) InitAreaName();
        // Valid indices are 0–24 with a non-null name; larger ones or empty slots throw
        // KeyNotFoundException.
        if (_areaNames.Length > _areaIndex && _areaNames[_areaIndex] != null) return _areaNames[_areaIndex];

        throw new KeyNotFoundException("Can't find the area data, inedx = " + _areaIndex);
    }

    public void ClearCache()
    {
        _areaNames = null;
    }

    public void Init(List<cfg_npc_castle_name> data)
    {
        Data = data;
        _areaNames = null;
    }

    void InitAreaName()
    {
        // Fixed 5 × 5 slots; a world_pos outside 0–24 throws IndexOutOfRangeException while
        // building, and duplicate positions keep the last name.
        _areaNames = new string[5 * 5];
        foreach (var v in Data)
        {
            _areaNames[v.world_pos] = v.area_name;
        }
    }

    //注意坐标是反过来的
    public cfg_npc_castle_name GetData(int posx, int posy)
    {
        cfg_npc_castle_name castle = null;
        for (int i = 0; i < Data.Count; ++i)
        {
            var cur = Data[i];
            if (cur.coord_x == posx && cur.coord_y == posy)
            {
                castle = cur;
                break;
            }
        }

        // The first row matching both coordinates wins; none throws.
        if (castle == null) throw new KeyNotFoundException("Can't find the castle data, pos = " + posx + " " + posy);
        return castle;
    }

    #region GetPlanetName

    /// <summary>
    /// 获取星球名字
    /// </summary>
    /// <param name="planetId">=数据库pos和hex坐标计算而来</param>
    /// <param name="type">星球类型</param>
    /// <param name="extraInt">其他的一些整数,随服务器更新适应而来</param>
    public string GetPlanetName(int planetId, int type, int league,int extraInt = 0)
    {
        Vector2 v = Vector2Extension.VectorForPlanetID(planetId);
        return GetPlanetNameByPos((int)v.x, (int)v.y, type, league, extraInt);
    }

    public string GetPlanetNameByPos(int posx, int posy, int type, int league, int extraInt = 0)
    {
        // Each branch writes the shared _pName field, which is then returned, so the field holds
        // the last name produced.
        if (type == 1401)
        {
            // League 0 gives a localized placeholder; otherwise the league's name from
            // ServerLeagueList fills the localized format.
            if (league == 0)
            {
                _pName = Lang.Get("废弃要塞");
            }
            else
            {
                _pName = string.Format(Lang.Get("{0}要塞"), Singleton<ServerLeagueList>.Instance.GetLeagueBasicInfo(league).name);
            }
        }
        else if (type == 1501)
        {
            // extraInt 0 selects one localized name, any other value another.
            if (extraInt == 0)
            {
                _pName = Lang.Get("空间站");
            }
            else
            {
                _pName = Lang.Get("空间站废墟");
            }
        }
        else if (type == 1801)
        {
            _pName = Lang.Get("星际据点");
        }
        else if (type == 1301
            || type == 1201
            || type == 1101)
        {
            var name = GetData(posx, posy).planet_name;
            // Grade 1 appends + and grade 2 appends ++ to the configured name through the
            // localized format; other grades leave it plain.
            switch (WorldInfo.Inst.GetCenterStarGradeLv())
            {

                case 1:
                    _pName = Lang.Get("{0}+", name);
                    break;
                case 2:
                    _pName = Lang.Get("{0}++", name);
                    break;
                default:
                    _pName = name;
                    break;
            }

        }
        else
        {
            // Other types, including the 0 passed by GetPlanetNameSimple, use the configured
            // planet name and throw if the position has no row.
            _pName = GetData(posx, posy).planet_name;
        }
        return _pName;
    }

    public string GetPlanetNameSimple(int posx, int posy)
    {
        return GetPlanetNameByPos(posx, posy, 0, 0);
    }

    public string GetPlanetNameSimple(int planetId)
    {
        Vector2 v = Vector2Extension.VectorForPlanetID(planetId);
        return GetPlanetNameByPos((int)v.x, (int)v.y, 0, 0);
    }

    #endregion

}
