using System.Collections.Generic;

/// <summary>
/// Reply of one banquet draw: the prize, its cost and the draw counts after it.
/// </summary>
public class P_getBlackHoleBanquetPrize
{
    public int lottery_had_num;
    public int lottery_total_num;
    public int need_gold;
    public string get_item;
    public string cost_item;
}

/// <summary>
/// The banquet: draw counts and price, and the red blueprints won so far.
/// </summary>
public class P_BlackHoleBanquetInfo
{
    public int need_gold;
    public int lottery_had_num;
    public int lottery_total_num;
    public P_BanquetRedGraph red_graph_info;
}

public class P_BanquetRedGraph
{
    public List<P_BanquetPrize> red_graph_list;
    public int red_graph_total_num;
    public int red_graph_get_num;
}

public class P_BanquetPrize
{
    public string name;
    public int itemid;
}
