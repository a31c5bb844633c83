/// <summary>
/// 空间站副本区域财富级怪物
/// </summary>
public partial class cfg_act_2108_monster
{
    /// <summary>
    /// 怪物类型 
    /// </summary>
    public int type { get; set; }

    /// <summary>
    /// 怪物等级 
    /// </summary>
    public int lv { get; set; }

    /// <summary>
    /// w_monst, get_beacons and get_reward are raw strings.
    /// </summary>
    public int step { get; set; }

    public string w_monst { get; set; }

    public string get_beacons { get; set; }

    public string get_reward { get; set; }
}
