public partial class cfg_act_2118_super_reward
{
    /// <summary>
    /// 编号 
    /// </summary>
    public int id { get; set; }
    /// <summary>
    /// 需要达成的势力分 banner上展示
    /// </summary>
    public int need_point { get; set; }
    /// <summary>
    /// 礼包内奖励
    /// </summary>
    public string reward { get; set; }
    /// <summary>
    /// 属于第几期
    /// </summary>
    public int step { get; set; }
}
