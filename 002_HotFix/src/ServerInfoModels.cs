/// <summary>
/// Plain data holders with no logic: a pair of old and new server names, a garrison team's owner,
/// team and hp, and a set of server feature switches and texts.
/// </summary>
public class TwoServerName
{
    public string old_server;
    public string new_server;
}

public class P_GrrisonTeam {
    public int uid;
    public string uname;
    public int team_id;
    public int hp;
}
public class P_ServerInfoOpen {
    public int cdkey_open;
    public int rank_open;
    public int policy_open;
    public int contract_open;
    public int review_server;
    public string qq;
    public int evaluate_open;
    public int vipteam_open;
    public string vipteam_content;
    public int prevent_addiction;
    public int gift_open;
    public int matrix_plan_open;
}
