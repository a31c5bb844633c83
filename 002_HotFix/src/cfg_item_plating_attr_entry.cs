/*
 * Holds one plating attribute entry and lazily builds two lookups. DicBuff maps each item id
 * parsed from attr to its count, and ListLimitType holds the equipment type numbers from
 * limit_equip_type. Each is built once and cached.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class cfg_item_plating_attr_entry
{
    public int id { get; set; }//属性词条id
    private string _name; public string name { get { return Lang.TranslateFromDb(_name); } set { _name = value; } }//名称

    public string limit_equip_type { get; set; }//可装配类型
    public int min_equip_qua { get; set; }//最低搭载镀装品质
    public string attr { get; set; }//属性内容
    public string attr_skill_action { get; set; }//词条离子能组
    private string _desc; public string desc { get { return Lang.TranslateFromDb(_desc); } set { _desc = value; } }//描述

    private Dictionary<int, int> _dicBuff;

    public Dictionary<int, int> DicBuff
    {
        get
        {
            if (_dicBuff == null)
            {
                ResolveBuff();
            }
            return _dicBuff;
        }
    }

    /// <summary>
    /// Runs only while the dictionary is null. An empty attr yields an empty dictionary, and a
    /// repeated id among the parsed items makes Dictionary.Add throw.
    /// </summary>
    void ResolveBuff()
    {
        if (_dicBuff == null)
        {
            _dicBuff = new Dictionary<int, int>();

            if (string.IsNullOrEmpty(attr))
            {
                return;
            }

            var items = GlobalUtils.ParseItem(attr);
            for (int i = 0, icount = items.Length; i < icount; i++)
            {
                var o = items[i];
                _dicBuff.Add(o.id, o.count);
            }
        }
    }

    public HashSet<int> ListLimitType
    {
        get
        {
            if (_listLimitType == null)
            {
                // Splits on commas, so "1,3,3" gives the set {1,3}; a null limit_equip_type or a
                // non-numeric piece throws.
                var split = limit_equip_type.Split(',').Select(int.Parse).ToList();
                _listLimitType = new HashSet<int>();
                for (int i = 0; i < split.Count; i++)
                {
                    _listLimitType.Add(split[i]);
                }
            }
            return _listLimitType;
        }
    }

    private HashSet<int> _listLimitType;
}
