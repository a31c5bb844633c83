/// <summary>
/// Maps an item id to a raw items string.
/// </summary>
public class cfg_item_use
{
    public int itemid { get; set; }
    public string items { get; set; }
}
