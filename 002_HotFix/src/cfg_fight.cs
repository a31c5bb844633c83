/// <summary>
/// Per ship type damage factors and defence values used in combat.
/// </summary>
public class cfg_fight
{
    public int ship_type { get; set; }//舰种
    public int cannon { get; set; }//炮击伤害因子
    public int missile { get; set; }//导弹伤害因子
    public int laser { get; set; }//激光伤害因子
    public int plane { get; set; }//制空伤害因子
    public int armor { get; set; }//装甲
    public int shield { get; set; }//护盾
    public int anti_aircraft { get; set; }//防空
    public int hp { get; set; }//载量
}
