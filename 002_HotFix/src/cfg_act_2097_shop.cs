/// <summary>
/// 新年商店购买配置
/// </summary>
public partial class cfg_act_2097_shop
{

    public int id { get; set; }


    public int lv { get; set; }


    public string get_item { get; set; }


    public int pos { get; set; }


    /// <summary>
    /// cost_item and get_item stay raw strings, and limit_times is stored without any range check.
    /// </summary>
    public string cost_item { get; set; }


    public int limit_times { get; set; }


}
