/// <summary>
/// Records one team's garrison or repair entry. Status 2 means garrisoned. CanShowGetRewardBtn
/// needs three things: the team is garrisoned, end_repair_ts has reached end_ts, and get_reward is
/// still 0.
/// </summary>
public class P_RepairTeamInfo
{
    public int uid;
    public string uname;
    public long start_ts;
    public long end_ts;
    public int team_id;
    public int castle_id;
    public int get_reward;
    public string team_name;
    public int ship_id;
    public int castle_lv;
    public int status;     //1队伍状态  >5 出击中   2是驻守状态   4维修中
    public long end_repair_ts;

    public bool IsInGarrison()
    {
        return status == 2;
    }
    /// <summary>
    /// 是否最后一队，是否已完成，是否已领取
    /// </summary>
    /// <returns></returns>
    public bool CanShowGetRewardBtn()
    {
        return IsInGarrison() && end_repair_ts >= end_ts && get_reward == 0;
    }
}
