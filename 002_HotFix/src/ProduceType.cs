/// <summary>
/// 生产类型
/// </summary>
public enum ProduceType {
    /// <summary>
    /// Values 1 to 6 skip 4; 100 and above cover non-factory jobs.
    /// </summary>
    Soldier      = 1   , //兵营(兵员)
    Mat          = 2   , //材料工厂(材料)
    Tech         = 3   , //科技中心(科技)
    Mat2         = 4   , //材料
    CaptEquip    = 5   , //船长装备工厂
    ShipReform   = 6   , //改造部件
    PolymerRobot = 7   , //机器人工厂(聚合机器人)，工厂产物的最后一项
    /// <summary>
    /// Values from 100 are a separate band from the factory types above.
    /// </summary>
    Building     = 100 , //开始建造建筑
    ShopRefresh  = 101 , //太空商店刷新
    Item         = 102 , //道具制作
    ExpandModule = 103 , //扩容队列解锁
    EnergyCore   = 104 , //能源核心赋能
    MachineArmour= 105 , //政策大厅制作机甲护甲
    StarSeaParticle   = 106 ,//星海使用量子方块
    TacticByBuild     = 107 , //星际信标-制作手册
    TacticByTech      = 108 , //星际创新-手册研究
    TacticStudy       = 109,
    RepairSoldier     = 110,//战舰工坊-伤兵修复
}
