public partial class cfg_act_2108_reward
{
    public int id { get; set; }
    public int step { get; set; }
    /// <summary>
    /// The win and lose rewards are separate raw strings, and nothing here parses them.
    /// </summary>
    public string win_reward { get; set; }
    public string lose_reward { get; set; }
}
