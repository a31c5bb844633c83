public partial class cfg_act_2075
{
    /// <summary>
    /// 卡牌编号 
    /// </summary>
    public int tid { get; set; }

    /// <summary>
    /// 奖励不一样的卡牌 
    /// </summary>
    public string reward { get; set; }

    /// <summary>
    /// 坐标 解析为P_Coord 
    /// </summary>
    public string pos { get; set; }

}
