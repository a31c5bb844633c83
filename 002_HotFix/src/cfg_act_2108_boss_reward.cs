public partial class cfg_act_2108_boss_reward
{
    public int id { get; set; }
    public int step { get; set; }
    public int boss_lv { get; set; }
    public int attack_boss_num { get; set; }
    /// <summary>
    /// reward stays a raw string, and nothing in this class parses or validates it.
    /// </summary>
    public string reward { get; set; }
}
