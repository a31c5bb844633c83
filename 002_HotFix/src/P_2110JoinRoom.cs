/// <summary>
/// Cost and room data that JoinInBossRoom applies after a successful join.
/// </summary>
internal class P_2110JoinRoom
{
    public string cost_item;
    public P_2110Room room_info;
}
