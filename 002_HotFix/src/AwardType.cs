/// <summary>
/// 奖励的特殊物品 id: CAPTAIN and Remain are the ids ItemForShow shows as captain and remain, PIT_CASH
/// 50003; the others only need to differ from them.
/// </summary>
public enum AwardType
{
    CAPTAIN = 500, //船长
    Remain = 600, //遗迹
    PIT_CASH = 50003, //被挖走改名
    SOLDIER = 50004, //兵力
    PIRATE = 50005, //海盗
    BUILD_UP_CD = 50006, //加速道具: BUILD_UP_CD 到 ALL_UP_CD
    QUICK_UP_BUILD = 50007, //建造加速(秒)
    ALL_UP_CD = 50008,
}
