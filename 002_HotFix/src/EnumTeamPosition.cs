/// <summary>
/// Fleet positions (P_ShipTeamInfo.pos), as GameRules gives them for the main base.
/// </summary>
public enum EnumTeamPosition
{
    LockPosition = 100, // the main base's fleets (GameRules.BaseTypeToBasePos)
    NormalTeamPos = 200, // the main base's yard fleets (GameRules.BaseTypeToYardMonstPos)
}
