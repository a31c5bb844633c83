/// <summary>
/// Cost, refreshed room and today's refresh count for RefreshMonsterLv.
/// </summary>
internal class P_2110RefreshMonster
{
    public string cost_item;
    public P_2110Room room_info;
    public int today_refresh_lv_num;
}
