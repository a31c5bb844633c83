/// <summary>
/// 基地类型. 0 to 3 are the player's bases (GameRules.BaseTypeToBasePos), 4 the activity base;
/// the others only need to differ.
/// </summary>
public enum BaseType
{
    Undefined = -1,
    MainBase = 0, //主基地
    Moon1 = 1, //月球1
    Moon2 = 2, //月球2
    DeadStar = 3, //死星
    BlackHoleGrabBase = 4, //活动基地
    ArdorModeLink,
    Asteroid,
    BaseType01,
    BaseType02,
    BaseType03,
    BaseType_Null,
    BaseType_Planet,
    CITY,
    Capital,
    Default,
    MainWorld,
    Mercenary,
    Minebase,
    Moon,
    MyStarField,
    None,
    Outpost,
    Planet,
    Res1,
    Res3,
    Wormhole,
    statedef,
    Red,
    Union = MainBase, // the main base: its tech center stands at 6, the dead star's at 3006 (6 + base * 1000)
    Normal = MainBase, //普通基地: the main base
    Main = MainBase, // the main base: its buildings' places are below 1000 and its commander center is not the moons' 3010
    CASTLE = MainBase, // the main base: the Gemini boss's march time starts from the player's castle_id
    BattleShip = MainBase, // the main base: a fleet's march warns of its protection from the player's own protect_ts (WorldFleetInfo.CheckFleet_Alert)
    CopyBase = BlackHoleGrabBase, // the activity base: 2108's fleets are at base 4 (ShipYardInfo.FindCurrentBaseTypeByTeamId), 3 of them
}
