/*
 * Strategy weapon config row; name and desc return their stored text after Lang.TranslateFromDb.
 * BaseBuff builds its map from the attribute string on first read and returns the cached map
 * afterwards.
 */
using System.Collections.Generic;

public class cfg_strategy_weapon
{
    /// <summary>
    /// 配置ID
    /// </summary>
    public int id { get; set; }

    /// <summary>
    /// 类型ID
    /// </summary>
    public int type { get; set; }

    /// <summary>
    /// 星数
    /// </summary>
    public int star { get; set; }

    /// <summary>
    /// 装备名称
    /// </summary>
    private string _name;
    /// <summary>
    /// name
    /// </summary>
    public string name
    {
        get { return Lang.TranslateFromDb(_name); }
        set { _name = value; }
    }

    /// <summary>
    /// 描述
    /// </summary>
    private string _desc;
    /// <summary>
    /// desc
    /// </summary>
    public string desc
    {
        get { return Lang.TranslateFromDb(_desc); }
        set { _desc = value; }
    }

    /// <summary>
    /// 属性
    /// </summary>
    public string attribute { get; set; }

    /// <summary>
    /// 图标
    /// </summary>
    public string icon { get; set; }

    /// <summary>
    /// 打造所需碎片ID列表
    /// </summary>
    public string need_fragment { get; set; }

    private Dictionary<int, int> _dicBuff;
    public Dictionary<int, int> BaseBuff
    {
        get
        {
            // Null marks the map as not yet built; once it is built, changes to attribute are not
            // picked up.
            if (_dicBuff == null)
            {
                GetWeaponBuff();
            }

            return _dicBuff;
        }
    }

    private void GetWeaponBuff()
    {
        if (_dicBuff == null)
        {
            // The map is assigned before parsing, so if parsing or Add throws, the field keeps a
            // partly filled map and later reads return it without retrying.
            _dicBuff = new Dictionary<int, int>();

            P_Item[] attris = GlobalUtils.ParseItem(attribute);

            for (int i = 0, imax = attris.Length; i < imax; i++)
            {
                P_Item attri = attris[i];
                // Item id becomes the key and count the value; a repeated id makes Add throw.
                _dicBuff.Add(attri.id, attri.count);
            }
        }
    }
}
