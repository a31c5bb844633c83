/// <summary>
/// Holds one fission shop item: type, price, unlock level, raw id groups for actions and start
/// conditions, base_particle and its max_particle cap, enhance conversion and rate. name,
/// action_desc and start_desc are translated on every read.
/// </summary>
public class cfg_fission_shop
{
    public int id { get; set; }//Id
    private string _name; public string name { get { return Lang.TranslateFromDb(_name); } set { _name = value; } } //商品名字
    public int type { get; set; }//商品类型
    public int show_type { get; set; }//显示类型
    public int cost { get; set; }//商品购买零子数
    public int shop_level { get; set; }//商店最低等级开放
    public string action_ids { get; set; }//离子能组
    public string start_condition { get; set; }//离子能开启条件组
    public int base_particle { get; set; }//初始化零子数
    public int max_particle { get; set; }//零子数上限
    private string _action_desc; public string action_desc { get { return Lang.TranslateFromDb(_action_desc); } set { _action_desc = value; } }//离子能描述
    private string _start_desc; public string start_desc { get { return Lang.TranslateFromDb(_start_desc); } set { _start_desc = value; } }//离子能开启条件描述
    public int enhance { get; set; }//强化转化成零子数
    public int rate { get; set; }//可获得点数
}
