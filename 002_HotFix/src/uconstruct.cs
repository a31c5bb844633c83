/*
 * Two speedup replies that each return the updated building queue list; one also carries gold.
 */
using System.Collections.Generic;

public class P_ConstructingSpeedup
{
    public int gold;
    public List<P_BuildingTeamInfo> building_team;
}

public class P_AccelerateBuildingOneKey
{
    public List<P_BuildingTeamInfo> building_team;
}
