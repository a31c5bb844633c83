/// <summary>
/// One team entry holding a user id, name, pos, seq and team id.
/// </summary>
public class P_CircleRuinsReportTeam
{
    public int uid;
    public string uname;
    public int pos;
    public int seq;
    public int team_id;
}
