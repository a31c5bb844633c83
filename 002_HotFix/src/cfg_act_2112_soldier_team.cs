public partial class cfg_act_2112_soldier_team
{
    /// <summary>
    /// 主城最小等级 
    /// </summary>
    public int main_lv { get; set; }

    /// <summary>
    /// 单次召募集结消耗体力 
    /// </summary>
    public int need_energy { get; set; }

    /// <summary>
    /// 集结需要时间 
    /// </summary>
    public int need_time { get; set; }

    /// <summary>
    /// 1个士兵的体力价值 
    /// </summary>
    public int one_soldier { get; set; }

    /// <summary>
    /// 配置档位 
    /// </summary>
    public int step { get; set; }

    /// <summary>
    /// 总计可以集结的士兵数量 
    /// </summary>
    public int sum_soldier { get; set; }

    /// <summary>
    /// 活动初始队列数 
    /// </summary>
    public int team_num { get; set; }

    /// <summary>
    /// 改版后 活动加速需要钻石 
    /// </summary>
    public int acc_time_gold { get; set; }

}
