/// <summary>
/// 传承装备被分解后返还或损失的比例
/// </summary>
public class cfg_act_2108_equip_loss
{
    /// <summary>
    /// 装备品质 1白2绿3蓝4紫5金 
    /// </summary>
    public int qua { get; set; }

    /// <summary>
    /// 分解 装备 获得比例(1~100) 有万分之
    /// </summary>
    public int loss_percent { get; set; }
}
