public partial class cfg_act_2118_normal_reward
{
    public int id { get; set; }
    /// <summary>
    /// With rate divided by 100, a value of 2500 means 25.
    /// </summary>
    public int limit_count { get; set; }

    /// <summary>
    /// 随机概率 需除以100
    /// </summary>
    public int rate { get; set; }

    /// <summary>
    /// 奖励
    /// </summary>
    public string reward { get; set; }

    public int step { get; set; }
}
