/// <summary>
/// 战舰出击类型
/// </summary>
public enum FleetOrderType
{
    /// <summary>
    /// Starts at 1, so zero matches no order.
    /// </summary>
    Pirate = 1,//攻打海盗
    Stage = 2,//攻打关卡
    Defence = 3,//前往防守
    ArmedRebel = 4,//剿灭流民
    ArenaDefSet = 5,//竞技场防守设定
    ArenaAtkSet = 6,//竞技场进攻设定
    ArmedRebelShow = 7,//剿灭流民舰队展示
    BaseIntelligence = 8,//军情规避战舰展示
    Act2108Enter = 9,//入侵战场
    Act2108Change = 10,//变更出征时间
}
