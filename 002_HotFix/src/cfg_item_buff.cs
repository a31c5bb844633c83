/// <summary>
/// Links an item id and a use id to a raw buff string.
/// </summary>
public class cfg_item_buff
{
    public int itemid { get; set; }
    public int item_use_id { get; set; }
    public string buff { get; set; }
}
