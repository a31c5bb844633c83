/*
 * Copies building-team and produce-item data into one common shape. Both factories return null for
 * null input and copy the same five fields. They differ only in where freeSpeedupLeftTime comes
 * from.
 */
using Object = UnityEngine.Object;
public class P_BaseTeamInfo
{
    public int building_pos;
    public int left_time;
    public int total_time;
    public int other_free;
    public int freeSpeedupLeftTime;
    public ProduceState used;

    public static P_BaseTeamInfo ParseBaseTeamInfo(P_BuildingTeamInfo btInfo)
    {
        if (btInfo == null)
        {
            return null;
        }

        // freeSpeedupLeftTime is the only field that is computed rather than copied. Here it comes
        // from the VIP free speed-up time.
        P_BaseTeamInfo info = new P_BaseTeamInfo()
        {
            building_pos = btInfo.building_pos,
            left_time = btInfo.left_time,
            other_free = btInfo.other_free,
            total_time = btInfo.total_time,
            freeSpeedupLeftTime = btInfo.GetCanFreeVipSpeedUpLeftTime(),
            used = btInfo.used
        };

        return info;
    }

    public static P_BaseTeamInfo ParseBaseTeamInfo(P_ProduceItem ptItem)
    {
        if (ptItem == null)
        {
            return null;
        }

        // For produce items, freeSpeedupLeftTime comes from the talent free speed-up time instead.
        P_BaseTeamInfo info = new P_BaseTeamInfo()
        {
            building_pos = ptItem.building_pos,
            left_time = ptItem.left_time,
            other_free = ptItem.other_free,
            total_time = ptItem.total_time,
            freeSpeedupLeftTime = ptItem.GetCanFreeTalentSpeedUpLeftTime(),
            used = ptItem.used
        };

        return info;
    }
}
