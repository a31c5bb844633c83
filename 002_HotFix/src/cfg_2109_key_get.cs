public partial class cfg_2109_key_get
{
    public int step { get; set; }
    public int num { get; set; }
    public string need_items { get; set; }
    public P_Item[] need_item_arr
    {
        get
        {   
            // Each read parses need_items again through GlobalUtils.ParseItem, because the
            // resulting array is never cached.
            return GlobalUtils.ParseItem(need_items);
        }
    }
}
