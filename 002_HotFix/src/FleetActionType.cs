public enum FleetActionType
{
    /// <summary>
    /// Undefined is zero; the members after it count up implicitly, so inserting one shifts every
    /// later value.
    /// </summary>
    Undefined = 0,
    Docked,                     //待机
    Normal,                     //海盗追击战
    PlayerBase,                 //玩家基地
    NpcPlanet,                  //NPC星球
    Res,                        //掠夺
    GotoRes,                    //航行到掠夺
    DefenseFriend,              //防御攻击
    DefenseFriend_onway,        //回防骚扰

    /// <summary>
    /// Blank line hides no gap: CenterAreaGrid follows DefenseFriend_onway by one.
    /// </summary>
    CenterAreaGrid,             //核心区域格子
    BlackHole,                  //黑洞
    LegendPirate,               //传奇海盗战
    GarrisonOrRepair,           //援助驻守或修复任务
    GarrisonOrRepair_onway,     //援助驻守或修复任务正在前往
}
