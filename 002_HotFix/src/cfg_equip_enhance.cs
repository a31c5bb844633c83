/*
 * Holds one equipment enhancement level and parses its packed columns on demand. stat is read as
 * "type|value": GetAttribute returns the value and GetFireDesc uses the type to pick its label.
 * NeedItem parses needs once through GlobalUtils.ParseItem and caches the array.
 */
using System;

public class cfg_equip_enhance
{
    public int hid { get; set; }//Hid
    public int id { get; set; }//Id
    public int type { get; set; }//类型
    public int lv { get; set; }//等级
    public int showlv { get; set; }//显示改造等级
    public int ulevel { get; set; }//需要领主等级
    public string needs { get; set; }
    public string attribute_group { get; set; }//属性组
    public string stat { get; set; }//属性值
    public int time { get; set; }//消耗时间
    public string resolve_item { get; set; }//分解物品
    public int next_hid { get; set; }//下一级Hid
    public int tag { get; set; }//图标
    private string _desc; public string desc { get { return Lang.TranslateFromDb(_desc); } set { _desc = value; } }//描述
    private string _desc_action; public string desc_action { get { return Lang.TranslateFromDb(_desc_action); } set { _desc_action = value; } }//改造描述


    public int GetAttribute()
    {
        // Takes the second '|' field, so "3|120" returns 120. It re-splits stat on every call and
        // throws if that field is missing or not a number.
        return int.Parse(stat.Split('|')[1]);
    }

    public string GetFireDesc()
    {
        var equip = (EquipType)int.Parse(stat.Split('|')[0]);
        switch (equip)
        {
            case EquipType.Cannon:
                return Lang.Get("激光秒伤");
            case EquipType.Laser:
                return Lang.Get("激光秒伤");
            case EquipType.Missile:
                return Lang.Get("制空秒伤");
            case EquipType.Plane:
                return Lang.Get("制空秒伤");
            case EquipType.Hp:
                return Lang.Get("士兵载量");
            case EquipType.Shield:
                return Lang.Get("激光和制空防御");
        }
        return "";
    }

    private P_Item[] _needItems;
    public P_Item[] NeedItem
    {
        get
        {
            if (_needItems == null)
            {
                // An empty needs column raises an exception instead of producing an empty array.
                if(string.IsNullOrEmpty(needs))
                    throw new Exception("enhanceShipEquip need Mat should not empty");

                _needItems = GlobalUtils.ParseItem(needs);
            }

            return _needItems;
        }
    }
}
