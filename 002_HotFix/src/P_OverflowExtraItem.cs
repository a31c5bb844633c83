/// <summary>
/// 溢出的建造部件: extra_count of item_id over the limit, each one converting into trans ("id|count").
/// </summary>
public class P_OverflowExtraItem
{
    public int item_id;
    public int extra_count;
    public string trans;
}
