/// <summary>
/// Purchase reply; BuyItem adds get_item and deducts cost in one call.
/// </summary>
public class P_EntrustInfo
{
    public string get_item;
    public string cost;
}
