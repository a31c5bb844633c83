public enum ItemType
{
    /// <summary>
    /// Values are grouped in bands: single digits for basic kinds, 200s for resource bags, 300s for
    /// speed-up items.
    /// </summary>
    Unknown = 0,    // 未知
    Other = 1,      // 其它
    Parts = 2,      // 船部件
    Drawing = 3,    // 图纸
    FuncItem = 4,   // 功能道具
    HeadFrame = 5,  // 个人头像框
    ActionPoint = 13,//用于后台获取战时指令
    ShopGift = 40,      // 商店礼包
    LegendGift = 41,    // 传奇礼包
    Coating = 50,   // 染料与贴膜
    CaptEquipMat = 100,  // 船长装备材料
    /// <summary>
    /// No comment names this kind; it only follows CaptEquipMat at 100.
    /// </summary>
    RemainExpType = 101,

    AllResBag = 200, // 全资源大礼包
    CrystalBag = 201,   // 水晶大礼包（1000个资源）
    MetalBag = 202,   // 合金大礼包（1000个资源 ）
    EnergyBag = 203,   // 能源大礼包（1000个资源 ）
    GoldBag = 204,   // 问饵大礼包（1000 个金钻）
    FuelBag = 205,   // 燃料大礼包（1000 个金钻）

    /// <summary>
    /// The 300s band holds speed-up items; 300 is the general one, and 301 to 304 target one queue
    /// each.
    /// </summary>
    GeneralSpeedUpItem = 300,
    BuildSpeedUpItem = 301,
    SoldierSpeedUpItem = 302,
    TechSpeedUpItem = 303,
    EquipSpeedUpItem = 304,
    BuffUseItem = 400 //增益buff道具
}
