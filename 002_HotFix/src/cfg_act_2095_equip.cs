/// <summary>
/// 装备配置
/// </summary>
public partial class cfg_act_2095_equip
{
    public int e_lv { get; set; }
    public int e_type { get; set; }
    /// <summary>
    /// up_condition stays a raw string, while attribute is held as a single integer.
    /// </summary>
    public string up_condition { get; set; }
    public int attribute { get; set; }
}
