/// <summary>
/// Building queue ids of the main base (BuildingTeamInfo): 1 the normal queue, 2 the bought one.
/// </summary>
public enum BuildingTeamType
{
    normalTeam = 1,
    businessTeam = 2,
}
