public partial class cfg_act_2073
{
    /// <summary>
    /// All seven members are plain auto-properties, with no derived values or checks.
    /// </summary>
    public int id { get; set; }
    public int type { get; set; }
    public int step { get; set; }
    public string goods { get; set; }
    public int limit_buy_count { get; set; }
    public int price { get; set; }
    public int payment_id { get; set; }
}
