/*
 * Reply data that pairs spent items and an end timestamp with the updated building queue list.
 */
using System.Collections.Generic;

public class P_BuyUse_ConstructionTeam
{
    public string cost_items;
    public int team_end_ts;
    public List<P_BuildingTeamInfo> building_team;
}
