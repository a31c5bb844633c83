public partial class cfg_act_2111
{
    public int id { get; set; }
    public int step { get; set; }
    public int reward_sum { get; set; }
    public int base_key_num { get; set; }
    public int rob_pool_limit { get; set; }
    /// <summary>
    /// pool_level_up, win_lose_reward_rate and contribution_param are unparsed strings, while
    /// reward_sum and base_key_num are integers.
    /// </summary>
    public string pool_level_up { get; set; }
    public string win_lose_reward_rate { get; set; }
    public string contribution_param { get; set; }
}
