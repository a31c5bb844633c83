/// <summary>
/// 建筑升级条件的种类: None is a building-level condition.
/// </summary>
public enum BuildingCondType
{
    None,
    Res, //资源或道具
    Player, //指挥官等级
}
