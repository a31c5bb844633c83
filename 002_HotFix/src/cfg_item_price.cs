/// <summary>
/// Maps an item id to a single integer price.
/// </summary>
public class cfg_item_price
{
    public int itemid { get; set; }
    public int price { get; set; }
}
