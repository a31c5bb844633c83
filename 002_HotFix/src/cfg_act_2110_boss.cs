public partial class cfg_act_2110_boss
{
    /// <summary>
    /// 编号 
    /// </summary>
    public int id { get; set; }

    /// <summary>
    /// 怪物等级 
    /// </summary>
    public int lv { get; set; }

    /// <summary>
    /// 怪物存活时间 
    /// </summary>
    public int live_ts { get; set; }

    /// <summary>
    /// 入侵血量属性 
    /// </summary>
    public string hp_param { get; set; }

    /// <summary>
    /// 怪物编号 
    /// </summary>
    public string w_monst { get; set; }

    /// <summary>
    /// 触发势力值 
    /// </summary>
    public int trigger_point { get; set; }

    /// <summary>
    /// 参与奖励势力值 
    /// </summary>
    public int join_point { get; set; }

    /// <summary>
    /// 击杀奖励势力值 
    /// </summary>
    public int kill_point { get; set; }

    /// <summary>
    /// 随机掉落宝箱概率 
    /// </summary>
    public int drop_box_base_rate { get; set; }

    /// <summary>
    /// 伤害值掉落额外宝箱概率 
    /// </summary>
    public int hurt_box_rate { get; set; }

    /// <summary>
    /// 最后攻击掉落额外宝箱概率 
    /// </summary>
    public int last_hit_box_rate { get; set; }

    /// <summary>
    /// 最低触发宝箱次数 
    /// </summary>
    public int trigger_box_hit_num { get; set; }

    /// <summary>
    /// 进攻多少场有宝箱 
    /// </summary>
    public int join_box_hit_num { get; set; }

}
