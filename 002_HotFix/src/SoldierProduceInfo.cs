/*
 * Plain data holders for server replies and per-building counts: the speed-up reply with its
 * refreshed soldier_team list, the factory list returned by the refresh requests, and the tech
 * talent speed-up result.
 */
using System.Collections.Generic;

public class FreeSoldierResource
{
    public int pos;
    public int freeListNum;
}

public class FinishedSoldierResource
{
    public int pos;//建筑类型
    public int finishedListNum;//已经生产好的机兵数量
}

public class P_ProduceTeamSpeedUp
{
    public int new_id;
    public List<P_ProduceItem> soldier_team;
}

public class P_ProdeuceTeamInfos
{
    public List<P_ProduceTeam> factories;
}

public class P_TechSpeedUpResult
{
    public P_ProduceItem team_info;
    public P_TalentInfo talent_info;
}
