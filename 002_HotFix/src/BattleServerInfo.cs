/// <summary>
/// One game server of the server list; index and address come from the login server of the same
/// sid (P_ServerList1.SetServerAddress). uid is 0 when the account has no role there.
/// </summary>
public class BattleServerInfo
{
    public string sid;
    public string index;
    public string address;
    public string name;
    public int state;
    public int server_group;
    public int uid;
    public int ulevel;
    public string uname;
    public int uphoto;
}

/// <summary>
/// A login server of the server list.
/// </summary>
public class ServerInfo
{
    public string index;
    public string address;
}
