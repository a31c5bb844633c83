/// <summary>
/// BuyTili reply: cost and get_item strings plus the new tili value.
/// </summary>
public class P_2110BuyTili
{
    public string cost;
    public string get_item;
    public int tili;
}
