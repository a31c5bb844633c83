/// <summary>
/// Item row; itemIype casts type to ItemType, so both must use the same numbering.
/// </summary>
public class cfg_item
{
    public int itemid { get; set; }//Id
    public int stack { get; set; }//可堆叠数量
    public ItemType itemIype { get { return (ItemType)type; } }//类型 (1 通用消耗 2 舰船碎片 3额外获得 4 舰长碎片 5科技建筑材料 6附加功能类 7装备 8 装备强化外壳 9军耗 10经验 11 语音卡 12卖出即得)
    public int type { get; set; }//类型 (1 通用消耗 2 舰船碎片 3额外获得 4 舰长碎片 5科技建筑材料 6附加功能类 7装备 8 装备强化外壳 9军耗 10经验 11 语音卡 12卖出即得)
    public int show_seq { get; set; }//显示顺序
    /// <summary>
    /// usage 1 marks an item that cannot be moved or modified; 0 means no special rule.
    /// </summary>
    public int usage { get; set; }//特殊属性 0. 没有特殊属性 1. 不可移动和修正的item 
    private string _use_desc; public string use_desc { get { return Lang.TranslateFromDb(_use_desc); } set { _use_desc = value; } } //使用描述
    public int use_num { get; set; }//面板一键使用次数
    public int qua { get; set; }//品质
    public int issell { get; set; }//是否可以卖
    public int sellcoin { get; set; }//卖出价格
    /// <summary>
    /// show_in_bag is 0 to hide and 1 to show.
    /// </summary>
    public int show_in_bag { get; set; }//是否在背包显示(0 不显示 1 显示)
    public string icon1 { get; set; }//图标1
    public string icon2 { get; set; }//图标2
    public string icon3 { get; set; }//图标3

    private string _name; public string name { get { return Lang.TranslateFromDb(_name); } set { _name = value; } } //物品名称
    private string _desc; public string desc { get { return Lang.TranslateFromDb(_desc); } set { _desc = value; } } //物品描述
}
