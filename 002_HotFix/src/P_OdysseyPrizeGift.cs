
/// <summary>
/// Plain data with an exp gain and strings for gained and spent items.
/// </summary>
public class P_OdysseyPrizeGift
{
    public int add_exp;
    public string get_items;
    public string cost_item;
}
