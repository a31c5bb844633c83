/// <summary>
/// Plain data holders for the mall: VShopInfo for the VIP shop's state and P_StopItem for one entry
/// of the star shop.
/// </summary>
public class VShopInfo
{
    public int uid;
    public int refresh_ts;
    public int shop_level;
    public int shop_exp;
    public int need_refresh;
    public string buy_gift;
    public string buy_rmb_gift;
    public string shop_func;
}

public class P_StopItem
{

    public int buy_count; //已购买数量
    public int max_count; //最大购买数量
    public int id;
    public int need_fragment;
    /// <summary>
    /// Item id and count joined by '|', parsed in _ServerWarShopItem.SetItem.
    /// </summary>
    public string items;
    public int buy_lv; //购买等级
    public int display_lv; // 显示等级
}
