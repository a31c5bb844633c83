/*
 * Wraps the radar attribute config table and turns its entries into rich-text descriptions, icons
 * and equip prompts. Init must run first: it splits each entry's desc_params into paramStrs and
 * parses its condition string into _dicCondition, and the later lookups rely on both. Description
 * methods turn a quality into format arguments through Resolve, cache them per quality in the
 * entry's dic, and pass them to string.Format on desc or tips. GetAttrsDesc orders ids with
 * SortOrder into the shared _order list and joins their descriptions in the shared _sb2 builder,
 * so both are overwritten on every call.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class DataRadarAttribute
{
    /// <summary>
    /// Reused by GetAttrsDesc and cleared by setting Length to 0 rather than being reallocated.
    /// </summary>
    private StringBuilder _sb2;
    public List<P_AttrIdQua> extra_list;
    /// <summary>
    /// Filled by SortOrder(Dictionary) and read by GetAttrsDesc; SortOrder returns this same
    /// instance, so a caller holding it sees it change on the next call.
    /// </summary>
    public List<int> _order;

    /// <summary>
    /// Condition type key that means a minimum ship quality requirement.
    /// </summary>
    private const int ShipQuaType = 100;

    public Dictionary<Int32, cfg_radar_attribute> Data { get; private set; }

    public void Init(Dictionary<Int32, cfg_radar_attribute> data)
    {
        Data = data;
        _sb2 = new StringBuilder();
        extra_list = new List<P_AttrIdQua>(3);
        _order = new List<int>(3);

        foreach (var kv in data)
        {
            // Each comma-separated item may hold '|'-separated values per quality, which Resolve
            // picks from later.
            kv.Value.paramStrs = kv.Value.desc_params.Split(',');

            kv.Value._dicCondition = new Dictionary<int, int>(2);
            // condition is a comma list of "type|value" pairs; only type 100 is stored, and pairs
            // with fewer than two parts are skipped. For example "100|3" stores 3 under key 100,
            // and a later 100 pair overwrites an earlier one.
            foreach (string s in kv.Value.condition.Split(','))
            {
                string[] vars = s.Split('|');
                if (vars.Length >= 2)
                {
                    int type;
                    if (!int.TryParse(vars[0], out type))
                    {
                        throw new Exception("cfg_radar_attribute condition var 0 wrong format attrId =" + kv.Value.id);
                    }
                    if (type == ShipQuaType)
                    {
                        int value;
                        if (!int.TryParse(vars[1], out value))
                        {
                            throw new Exception("cfg_radar_attribute condition var 1 wrong format attrId =" + kv.Value.id);
                        }
                        kv.Value._dicCondition[ShipQuaType] = value;
                    }
                }
            }
        }

    }

    /// <summary>
    /// Throws instead of returning null, so every lookup below fails on an unknown id.
    /// </summary>
    public cfg_radar_attribute GetDataById(int id)
    {
        cfg_radar_attribute data;
        Data.TryGetValue(id, out data);
        if (data == null)
        {
            throw new Exception("can't find cfg_radar_attribute id =" + id);
        }
        return data;
    }

    /// <summary>
    /// The path joins icon id and quality with no separator, so icon 12 at quality 3 gives
    /// "RadarSkill/123"; an icon of 0 loads a fixed fallback sprite instead.
    /// </summary>
    public Sprite GetAttrIcon(int id, int qua)
    {
        int iconId = GetDataById(id).icon;
        string path = "RadarSkill/" + iconId + qua;
        if (iconId == 0)
        {
            return JDResources.Load<Sprite>("RadarSkill/90001");
        }
        else
        {
            return JDResources.Load<Sprite>(path);
        }
    }

    public string GetName(int id)
    {
        return GetDataById(id).name;
    }

    public int GetOrder(int id)
    {
        return GetDataById(id).place;
    }

    /// <summary>
    /// Returns the name of the first key whose entry is Main, in dictionary enumeration order, or
    /// an empty string if none; a non-numeric key throws.
    /// </summary>
    public string GetMainAttrName(Dictionary<string,int> _extraAttr)
    {
        foreach (var kv in _extraAttr)
        {
            int id;
            if (!int.TryParse(kv.Key, out id))
            {
                throw new Exception("can't parse _extraAttr to attr id =" + kv.Key);
            }
            if (GetDataById(id).type == RDAttrType.Main)
            {
                return GetName(id);
            }
        }

        return string.Empty;
    }

    /// <summary>
    /// Same scan as GetMainAttrName but for Vice entries.
    /// </summary>
    public string GetViceAttrName(Dictionary<string, int> _extraAttr)
    {
        foreach (var kv in _extraAttr)
        {
            int id;
            if (!int.TryParse(kv.Key, out id))
            {
                throw new Exception("can't parse _extraAttr to attr id =" + kv.Key);
            }
            if (GetDataById(id).type == RDAttrType.Vice)
            {
                return GetName(id);
            }
        }

        return string.Empty;
    }

    public string GetAttrsDesc(Dictionary<string,int> _extraAttr, bool wrapLine = false)
    {
        return GetAttrsDesc(_extraAttr, false, 0, wrapLine);
    }

    /// <summary>
    /// A null dictionary gives an empty string. With shipQua 0 the gray flag is ignored and no
    /// condition suffix is added; otherwise each id goes through IsActive. Lines are joined with
    /// "\n" in SortOrder's order.
    /// </summary>
    public string GetAttrsDesc(Dictionary<string,int> _extraAttr, bool gray, int shipQua ,bool wrapLine = false)
    {
        if (_extraAttr == null)
        {
            return string.Empty;
        }
        SortOrder(_extraAttr);
        _sb2.Length = 0;
        bool first = true;
        foreach(int id in _order)
        {
            if (!first)
            {
                _sb2.Append("\n");
            }
            string desc;
            if (shipQua != 0)
            {
                desc = GetDescById(id, _extraAttr[id.ToString()], gray, shipQua, wrapLine);
            }
            else
            {
                desc = GetDescById(id, _extraAttr[id.ToString()], false, "", wrapLine);
            }
            _sb2.Append(desc);
            first = false;
        }

        return _sb2.ToString();
    }

    /// <summary>
    /// Returns an empty string when the attribute applies (shipQua 0 or less, no quality condition,
    /// or shipQua meets the minimum); otherwise returns Cfg.Ship.GetShipQuaColor for the required
    /// quality. For example, condition 100|4 with shipQua 3 returns the result for 4.
    /// </summary>
    public string IsActive(int id, int shipQua)
    {
        var dic = GetDataById(id)._dicCondition;
        if(dic != null && shipQua > 0)
        {
            if (dic.ContainsKey(ShipQuaType))
            {
                if(shipQua >= dic[ShipQuaType])
                {
                    return string.Empty;
                }
                else
                {
                    return Cfg.Ship.GetShipQuaColor(dic[ShipQuaType]);
                }
            }
            else
            {
                return string.Empty;
            }
        }
        else
        {
            return string.Empty;
        }
    }

    public string GetDescById(int id, int qua, bool gray, int shipQua, bool wrapLine = false)
    {
        return GetDescById(id, qua, gray, IsActive(id, shipQua), wrapLine);
    }

    public string GetDescById(int id, int qua, bool gray = false, string str = "", bool wrapLine = false)
    {
        // haveStr is true when str is null or empty, meaning there is no suffix to append.
        bool haveStr = string.IsNullOrEmpty(str);
        cfg_radar_attribute data = GetDataById(id);
        string desc = data.desc;
        
        // dic lives on the shared config entry, so Resolve runs once per id and quality, and
        // GetTips reuses the same cache.
        if (data.dic == null)
        {
            data.dic = new Dictionary<int, object[]>(2);
        }

        if (!data.dic.ContainsKey(qua))
        {

            if(data.paramStrs == null || data.paramStrs.Length == 0)
            {
                throw new Exception("can't get cfg_radar_attribute params id=" + id);
            }
            // A quality below min_quality throws; the offset qua - min_quality picks the
            // per-quality value.
            if (qua - data.min_quality < 0)
            {
                throw new Exception("now qua should't less than min_quality cfg_radar_attribute id=" + id);
            }
            data.dic.Add(qua, Resolve(data.paramStrs, qua - data.min_quality));
        }

        string param;
        
        try
        {
            // string.Format throws when desc uses more placeholders than there are arguments; this
            // is rethrown with the id.
            param = string.Format(desc, data.dic[qua]);
        }
        catch (Exception)
        {
            throw new Exception("cfg_radar_attribute params count not fit id=" + id);
        }

        var wlStr = GetWrapLine(wrapLine);
        string colorStr;
        // The grey color applies only when there is a suffix and gray is requested; otherwise the
        // label is cyan.
        if(!haveStr && gray)
            colorStr = "#9A9A9AFF";
        else
            colorStr = "#00ffccff";

        // {0} is the label, {1} the color, {2} the separator from GetWrapLine and {3} the
        // formatted description. Main and Vice use fixed localized labels, and other types use the
        // entry name.
        string colorInfo = Lang.Get("<Color={1}>[{0}]</Color>{2}{3}");

        if (data.type == RDAttrType.Main)
            param= string.Format(colorInfo, Lang.Get("主技能"), colorStr, wlStr, param);
        else if (data.type == RDAttrType.Vice)
            param = string.Format(colorInfo, Lang.Get("辅技能"), colorStr, wlStr, param);
        else
            param = string.Format(colorInfo, data.name, colorStr, wlStr, param);
        
        // The suffix goes in parentheses; with gray, the whole text is also wrapped in grey.
        if (!haveStr)
        {
            if(gray)
                param = string.Format("<Color=#9A9A9AFF>{0}({1})</Color>",param,str);
            else
                param = string.Format("{0}({1})", param,str);
        }
        return param;
    }

    /// <summary>
    /// Uses the same cache and argument resolution as GetDescById, but formats tips with no label
    /// or color.
    /// </summary>
    public string GetTips(int id,int qua)
    {
        cfg_radar_attribute data = GetDataById(id);
        string tips = data.tips;

        if (data.dic == null)
        {
            data.dic = new Dictionary<int, object[]>(2);
        }

        if (!data.dic.ContainsKey(qua))
        {
            if (data.paramStrs == null || data.paramStrs.Length == 0)
            {
                throw new Exception("can't get cfg_radar_attribute params id=" + id);
            }
            if(qua - data.min_quality < 0)
            {
                throw new Exception("now qua should't less than min_quality cfg_radar_attribute id=" + id);
            }
            data.dic.Add(qua, Resolve(data.paramStrs, qua - data.min_quality));
        }

        try
        {
            return string.Format(tips, data.dic[qua]);
        }
        catch (Exception)
        {
            throw new Exception("cfg_radar_attribute params count not fit id=" + id);
        }
    }

    /// <summary>
    /// Splits each param on '|' and takes the part at index, falling back to the first part when
    /// the list is shorter. For example "5|10|15" gives "10" at index 1 and "5" at index 5. Values
    /// stay strings.
    /// </summary>
    private object[] Resolve(string[] paramStrs, int index)
    {
        object[] reaults = new object[paramStrs.Length];
        for (int i = 0; i < paramStrs.Length; i++)
        {
            string[] split = paramStrs[i].Split('|');
            if(split.Length > index)
            {
                reaults[i] = split[index];
            }
            else
            {
                reaults[i] = split[0];
            }
        }
        return reaults;
    }

    public string GetMainOriDesc(int id)
    {
        return GetMainDescByLv(id, 0, false);
    }

    /// <summary>
    /// Scales each param by the level's rate from RadarLvUp.GetValueAddRate; GetMainOriDesc passes
    /// level 0.
    /// </summary>
    public string GetMainDescByLv(int id, int lv, bool wrapLine=false)
    {
        float multi = Cfg.RadarLvUp.GetValueAddRate(lv);
        return GetMainDesc(id, multi, wrapLine);
    }

    /// <summary>
    /// Unlike GetDescById, each paramStrs entry must be a plain integer, so a '|' list throws here.
    /// Values become floats; for example 20 at rate 1.5 gives 30.
    /// </summary>
    private string GetMainDesc(int id, float multi, bool wrapLine)
    {
        cfg_radar_attribute data = GetDataById(id);
        object[] values = new object[data.paramStrs.Length];
        for (int i = 0; i < data.paramStrs.Length; i ++)
        {
            int rr;
            if (!int.TryParse(data.paramStrs[i], out rr))
            {
                throw new Exception("cfg_radar_attribute params wrong format id=" + id);
            }
            values[i] = rr * multi;
        }
        string desc;
        try
        {
             desc = string.Format(data.desc, values);
        }
        catch (Exception)
        {
            throw new Exception("cfg_radar_attribute params count not fit id=" + id);
        }

        var wlStr = GetWrapLine(wrapLine);
        desc = string.Format("<Color=#00ffccff>[{0}]</Color>" + wlStr + "{1}", data.name, desc);
        return desc;
    }

    /// <summary>
    /// Sorts by place, then by id ascending. For example ids 7 and 3 at place 2 and 9 at place 1
    /// sort to 9, 3, 7.
    /// </summary>
    public List<int> SortOrder(Dictionary<string,int> _extraAttr)
    {
        _order.Clear();
        foreach (var kv in _extraAttr)
        {
            int idd;
            if (!int.TryParse(kv.Key, out idd))
            {
                throw new Exception("P_RadarInfo extra_attr dic key is not true format key =" + kv.Key);
            }
            else
            {
                _order.Add(idd);
            }
        }
        _order.Sort((a, b) =>
        {
            int ord1 = GetOrder(a);
            int ord2 = GetOrder(b);
            if (ord1 == ord2)
            {
                return a - b;
            }
            else
            {
                return ord1 - ord2;
            }
        });
        return _order;

    }

    /// <summary>
    /// Same ordering, but into a new list, so _order is left untouched.
    /// </summary>
    public List<int> SortOrder(string[] ids)
    {
        List<int> order = new List<int>(ids.Length);
        for (int i = 0; i < ids.Length; i++)
        {
            int idd = 0;
            if (!int.TryParse(ids[i], out idd))
            {
                throw new Exception("cfg_radar extra_attr_group format wrong id=" + ids[i]);
            }
            order.Add(idd);
        }
        order.Sort((a, b) =>
        {
            int ord1 = GetOrder(a);
            int ord2 = GetOrder(b);
            if (ord1 == ord2)
            {
                return a - b;
            }
            else
            {
                return ord1 - ord2;
            }
        });
        return order;
    }

    public string GetMainAttrDesc(int id)
    {
        return GetDataById(id).main_attr_desc;
    }

    /// <summary>
    /// Returns a newline only when wrapLine is set and the language is not Chinese; otherwise
    /// returns a space.
    /// </summary>
    private string GetWrapLine(bool wrapLine)
    {
        if (wrapLine && !GlobalUtils.IsChineseLang())
        {
            return "\n";
        }
        return " ";
    }
    
    /// <summary>
    /// Picks the first Main attribute among the radar's extra attributes, falling back to main_attr
    /// if none is found. unsuit_info reads "suitType|type,type,...". Returns null when unsuit_info
    /// is empty or shipType is listed; otherwise it lists the ship type names joined by "、" in a
    /// prompt chosen by suitType 1 to 4, or returns an empty string for other values.
    /// </summary>
    public string GetSuitTypeDesc(P_RadarInfo radarInfo, int shipType)
    {
        int attrId = 0;
        foreach(var key in radarInfo._extraAttr.Keys)
        {
            int id = int.Parse(key);
            if(GetDataById(id).type == RDAttrType.Main)
            {
                attrId = id;
                break;
            }
        }
        attrId = attrId > 0 ? attrId : radarInfo.main_attr;
        // Indexes Data directly, so a missing id throws KeyNotFoundException rather than
        // GetDataById's message.
        string str = Data[attrId].unsuit_info;
        if (string.IsNullOrEmpty(str)) return null;
        //战舰类型限制
        int suitType = int.Parse(str.Split('|')[0]);
        string[] shipsSuit = str.Split('|')[1].Split(',');
        int[] shipsSuitInt = new int[shipsSuit.Length];
        for(int i = 0; i < shipsSuit.Length; i++)
        {
            shipsSuitInt[i] = int.Parse(shipsSuit[i]);
            if (shipType == shipsSuitInt[i])
            {
                return null;
            }
        }
        string shipType_str = "";
        for(int i = 0; i < shipsSuitInt.Length; i++)
        {
            shipType_str += Cfg.Ship.GetShipTypeNameByType(shipsSuitInt[i]);
            shipType_str += ((i + 1) == shipsSuitInt.Length) ? "" : "、";
        }
        string tip = "";

        switch (suitType)
        {
            case 1:
                {
                    // Uses the chosen attribute's main_attr_desc, falling back to the one for
                    // radarInfo.main_attr when it is empty.
                    var s = Cfg.RadarAttribute.GetMainAttrDesc(attrId);
                    if (string.IsNullOrEmpty(s))
                    {
                        s = Cfg.RadarAttribute.GetMainAttrDesc(radarInfo.main_attr);
                    }
                    tip = string.Format(Lang.Get("本雷达基础属性为{0}，该属性仅作用于{1}，是否继续装备？"), s, shipType_str);
                    break;
                }
            case 2:
                {
                    tip = string.Format(Lang.Get("本雷达主技能仅{0}可以发动，是否继续装备？"), shipType_str);
                    break;
                }
            case 3:
                {
                    tip = string.Format(Lang.Get("本雷达技能建议用于防御型战舰，如{0}，是否继续装备？"), shipType_str);
                    break;
                }
            case 4:
                {
                    tip = string.Format(Lang.Get("本雷达技能建议用于进攻型战舰，如{0}，是否继续装备？"), shipType_str);
                    break;
                }
            default:
                {
                    break;
                }

        }
        return tip;
    }
}
