/// <summary>
/// 周年礼包配置
/// </summary>
public class cfg_act_2113
{
    /// <summary>
    /// Has the same seven columns as cfg_act_2073, all plain auto-properties without derived
    /// values.
    /// </summary>
    public int id { get; set; }
    public int type { get; set; }
    public int step { get; set; }
    public string goods { get; set; }
    public int limit_buy_count { get; set; }
    public int price { get; set; }
    public int payment_id { get; set; }
}
