public partial class cfg_act_2108_equip_demote
{
    /// <summary>
    /// 等级差绝对值
    /// </summary>
    public int abs_lv { get; set; }

    /// <summary>
    /// 胜利方是否等级比在下：0 代表上|1 代表下
    /// </summary>
    public int is_win_large { get; set; }

    /// <summary>
    /// 战败方等级
    /// </summary>
    public int faild_lv { get; set; }

    /// <summary>
    /// 降低的百分比(扩大了100倍)
    /// </summary>
    public int demote_percent { get; set; }
}
