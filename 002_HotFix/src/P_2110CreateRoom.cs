/// <summary>
/// Wraps one P_2110Room; ShareBoss and CreateBossRoom swap it into room_list.
/// </summary>
internal class P_2110CreateRoom
{
    public P_2110Room room_info;
}
