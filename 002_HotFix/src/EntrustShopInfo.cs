using System.Collections.Generic;

public class P_EntrustShopInfo
{
    public List<P_EntrustItem> entrust_shop_info;
    public List<P_Item> overflowing_battleship_parts;
}

public class P_EntrustItem
{
    /// <summary>
    /// Primary key of the shop entry; item_id is the item being sold.
    /// </summary>
    public int id; //pk
    public int item_id;
    public int count;
    public string cost;
    public int type;
    public int limit;
    public int ship_id;
}

public class P_PartConversion
{
    public string get_item;
    public string cost_item;
}
