public enum ShipDataType
{
    //默认0,客户端自定义数值序列
    Special =0,
    
    //1野怪
    WildMonster = 1,
    
    //2精英怪怪物
    NpcStarMonster = 2,

    //船厂怪物一锅端
    ShipYardMonster = 3,

    //世界之树守将
    WorldMonster = 4,

    //双子行星（clone熔炉）boss
    GeminiBoss = 5,

    //地牢
    DungeonMonster = 6,

    //玩家
    Player = 7,

    //行星战内npc军队
    PlanetContendNPC = 8,

    //星球大战2094问题卷2boss
    Act2094Boss = 9,
    
    // 叛乱
    Act2117Rebel = 10,
}
