/*
 * Holds one plating item row and parses its comma lists on first access: attr_entrys becomes an
 * ordered id list and limit_equip_type becomes a set for membership checks. Both results are
 * cached.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class cfg_item_plating
{
    public int id { get; set; }//id
    private string _name; public string name { get { return Lang.TranslateFromDb(_name); } set { _name = value; } }//名称

    public int suit_id { get; set; }//对应套装id
    public string attr_entrys { get; set; }//随机词条列表
    public string limit_equip_type { get; set; }//可装配类型
    public string break_return_item { get; set; }//拆卸货币返还
    public string extra_cost_item { get; set; }//额外消耗道具
    public int qua { get; set; }//品质

    public List<int> ListLemma // 属性词条
    {
        get
        {
            if (_listLemma == null)
            {
                _listLemma = attr_entrys.Split(',').Select(int.Parse).ToList();
            }
            return _listLemma;
        }
    }

    private List<int> _listLemma;

    public HashSet<int> ListLimitType
    {
        get
        {
            if (_listLimitType == null)
            {
                // Duplicate ids in limit_equip_type collapse into one set entry; a non-numeric
                // piece makes int.Parse throw.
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

    /// <summary>
    /// A qua of 3 or less gets 3 added (2 gives 5, 0 gives 3); any qua above 3 shows as 6.
    /// </summary>
    public int quaInShow
    {
        get
        {
            if (qua <= 3)
            {
                return qua + 3;
            }
            return 6;
        }
    }
}
