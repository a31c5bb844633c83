/*
 * Holds one plating suit row and turns its attr string into an id-to-count dictionary on the first
 * DicBuff read; min_suit_num and attr_skill_action are left as stored.
 */
using System.Collections.Generic;

public class cfg_item_plating_suit
{
    public int id { get; set; }//套装id
    private string _name; public string name { get { return Lang.TranslateFromDb(_name); } set { _name = value; } }//名称
    public int min_suit_num { get; set; }//最少搭配数量
    public string attr { get; set; }//属性内容

    public string attr_skill_action { get; set; }//相关离子能组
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
    /// Builds the dictionary only once. An empty attr gives an empty dictionary, and each parsed
    /// item adds its id with its count, so a repeated id throws.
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
}
