/// <summary>
/// cfg_all_buff.buff_type, in the order the buff outline shows its groups.
/// </summary>
public enum BuffType
{
    Build = 1, //城建
    Tech = 2, //科研
    Arms = 3, //军备
    BattleBase = 4, //战斗主基地
    BattleMoon1 = 5, //战斗行星
    BattleMoon2 = 6, //战斗月球
    BattleMoon3 = 7, //战斗死星
    Pirate = 8, //狩猎
    Others = 9, //其他
    SoldierLimit = 10,
    ExtraDefenseTeamShipHp = 11,
}
