/*
 * Indexes strategy weapon rows by id and level rows by type, and combines them into buff values
 * for display. Init records each type's highest star and feeds every level row to that type's
 * cfg_type_strategy_weapon, which tracks rows by lv and the highest lv per star. GetAllBuffNum
 * adds a weapon's base buffs to its level's added buffs in one reused dictionary. GetBuffName and
 * IsPercent label the resulting keys.
 */
using System.Collections.Generic;

public class DataStrategyWeapon
{
    private Dictionary<int, cfg_strategy_weapon> _dicStrategyWeapon;
    /// <summary>
    /// Highest star per type, read by FindTypeMaxStar.
    /// </summary>
    private Dictionary<int, int> _dicTypeMaxStar = null;

    private Dictionary<int, cfg_type_strategy_weapon> _dicStrategyWeaponTypeDataDic;

    public void Init(Dictionary<int, cfg_strategy_weapon> dicStrategyWeapon, List<cfg_lv_strategy_weapon> lvData)
    {
        _dicStrategyWeapon = dicStrategyWeapon;
        _dicTypeMaxStar = new Dictionary<int, int>();
        foreach (var data in dicStrategyWeapon.Values)
        {
            var type = data.type;
            if (!_dicTypeMaxStar.ContainsKey(type))
            {
                _dicTypeMaxStar[type] = data.star;
            }
            else
            {
                if (_dicTypeMaxStar[type] < data.star)
                {
                    _dicTypeMaxStar[type] = data.star;
                }
            }
        }

        _dicStrategyWeaponTypeDataDic = new Dictionary<int, cfg_type_strategy_weapon>();
        for (int i = 0, len = lvData.Count; i < len; i++)
        {
            var data = lvData[i];
            cfg_type_strategy_weapon typeData = null;
            if (!_dicStrategyWeaponTypeDataDic.TryGetValue(data.type, out typeData))
            {
                typeData = new cfg_type_strategy_weapon();
                _dicStrategyWeaponTypeDataDic.Add(data.type, typeData);
            }

            typeData.HandleLvData(data);
        }
    }

    public cfg_lv_strategy_weapon GetStrategyWeaponLvData(int type, int lv)
    {
        // Throws KeyNotFoundException for an unknown type or lv.
        return _dicStrategyWeaponTypeDataDic[type].lvData[lv];
    }

    public cfg_strategy_weapon GetStrategyWeaponData(int id)
    {
        // An unknown id gives null here, unlike the type and lv lookups.
        if (!_dicStrategyWeapon.ContainsKey(id))
        {
            return null;
        }
        return _dicStrategyWeapon[id];
    }

    /// <summary>
    /// 升级所需材料
    /// </summary>
    /// <param name="type"></param>
    /// <param name="star"></param>
    /// <returns></returns>
    public P_Item GetNeedItem(int type, int star)
    {
        // Null when no row has this type and star.
        var data = GetStrategyWeaponData(type, star);
        if (data == null)
        {
            return null;
        }
        return new P_Item(data.need_fragment);
    }


    public cfg_strategy_weapon GetStrategyWeaponData(int type, int star)
    {
        // Linear scan; the first match in dictionary order wins.
        foreach (var pair in _dicStrategyWeapon)
        {
            if (pair.Value.type == type && pair.Value.star == star)
            {
                return pair.Value;
            }
        }

        return null;
    }

    /// <summary>
    /// Reused by every GetAllBuffNum call: the dictionary it returns is cleared and refilled by the
    /// next call, so a caller must copy what it keeps.
    /// </summary>
    Dictionary<int, int> _dicBuff = new Dictionary<int, int>();

    public Dictionary<int, int> GetAllBuffNum(int id, int type, int lv)
    {
        // Throws KeyNotFoundException for an unknown id, type or lv.
        var data = _dicStrategyWeapon[id];
        var lvData = _dicStrategyWeaponTypeDataDic[type].lvData[lv];

        _dicBuff.Clear();
        foreach (var pair in data.BaseBuff)
        {
            _dicBuff.Add(pair.Key, pair.Value);
        }

        // Level buffs add onto base buffs with the same key; e.g. base {1: 100} and level {1: 20,
        // 3: 5} give {1: 120, 3: 5} before the pruning below.
        foreach (var pair in lvData.AddBuff)
        {
            if (_dicBuff.ContainsKey(pair.Key))
            {
                int val;
                _dicBuff.TryGetValue(pair.Key, out val);
                _dicBuff[pair.Key] = val + pair.Value;
            }
            else
            {
                _dicBuff.Add(pair.Key, pair.Value);
            }
        }

        // Keys 1 and 3 share a name in GetBuffName, as do 2 and 4; when both are present only the
        // lower key stays, so the example above ends as {1: 120}.
        if (_dicBuff.ContainsKey(1) && _dicBuff.ContainsKey(3))
            _dicBuff.Remove(3);
        if (_dicBuff.ContainsKey(2) && _dicBuff.ContainsKey(4))
            _dicBuff.Remove(4);
        return _dicBuff;
    }

    public string GetBuffName(int type)
    {
        // Keys that are not listed, such as 5 or 35, reach the throw below.
        switch (type)
        {
            case 1:
            case 3:
            case 31:
            case 33:
                return Lang.Get("激光秒伤");
            case 2:
            case 4:
            case 32:
            case 34:
                return Lang.Get("制空秒伤");
            case 6:
            case 36:
                return Lang.Get("激光防御");
            case 7:
            case 37:
                return Lang.Get("制空防御");
            case 8:
            case 38:
                return Lang.Get("士兵载量");
            case 9:
                return Lang.Get("命中率");
            case 10:
                return Lang.Get("闪避率");

        }
        throw new System.Exception("can not find type:" + type);
    }

    /// <summary>
    /// Only the listed keys from 31 to 38 get a percent sign; 1 to 10 do not, even where they share
    /// a name with one of them.
    /// </summary>
    public bool IsPercent(int type)
    {
        //激光秒伤、制空秒伤、激光防御、制空防御、士兵载量 以上数值加上百分号
        return type == 33 || type == 31 || type == 34 || type == 32 || type == 36 || type == 37 || type == 38;
    }

    public int FindTypeMaxStar(int type)
    {
        // An unknown type throws instead of returning 0.
        if (!_dicTypeMaxStar.ContainsKey(type))
            throw new System.Exception("can not find type " + type);
        return _dicTypeMaxStar[type];
    }

    /// <summary>
    /// Returns the highest lv among level rows whose star_need equals star; a missing type or star
    /// throws.
    /// </summary>
    public int FindTypeMaxLv(int type, int star)
    {
        if (!_dicStrategyWeaponTypeDataDic.ContainsKey(type))
            throw new System.Exception("can not find type " + type);
        if (!_dicStrategyWeaponTypeDataDic[type].starMaxLv.ContainsKey(star))
            throw new System.Exception("can not find star " + star);
        return _dicStrategyWeaponTypeDataDic[type].starMaxLv[star];
    }

    /// <summary>
    /// 获取战略武器ICON
    /// </summary>
    public UnityEngine.Sprite GetStrategyWeaponIcon(int id)
    {
        // An unknown id makes GetStrategyWeaponData return null, and reading icon then throws
        // NullReferenceException.
        return JDResources.Load<UnityEngine.Sprite>("Item/" + GetStrategyWeaponData(id).icon);
    }
}
