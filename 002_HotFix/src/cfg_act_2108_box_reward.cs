public partial class cfg_act_2108_box_reward
{
    public int id { get; set; }
    public int step { get; set; }
    /// <summary>
    /// need_key_num and need_gold are plain integers, with no range check.
    /// </summary>
    public int need_key_num { get; set; }
    public int need_gold { get; set; }
    public int point { get; set; }
    public string reward { get; set; }
    /// <summary>
    /// rare_reward and rare_reward_pro are both kept as raw strings, and nothing here parses either
    /// one.
    /// </summary>
    public string rare_reward { get; set; }
    public string rare_reward_pro { get; set; }
    public int drop_rare_num { get; set; }
    public int drop_rare_num2 { get; set; }
}
