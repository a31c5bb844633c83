/// <summary>
/// 空间站副本个人等级奖励
/// </summary>
public partial class cfg_act_2108_person_reward
{
    /// <summary>
    /// 编号id 
    /// </summary>
    public int id { get; set; }

    /// <summary>
    /// 相关配置
    /// </summary>
    public int step { get; set; }

    /// <summary>
    /// 等级 
    /// </summary>
    public int lv { get; set; }

    /// <summary>
    /// [会计算buff] 等级所需势力值！net会计算BUFF
    /// 直接找GetNeedPointByPersonalLv方法
    /// </summary>
    [System.Obsolete(" need_point 字段未算上buff，应改为用GetNeedPointByPersonalLv代替")]
    public int need_point { get; set; }

    /// <summary>
    /// 等级奖励 需要按设定的概率划分，进行奖励!!!1！ 
    /// </summary>
    public string reward { get; set; }
}
