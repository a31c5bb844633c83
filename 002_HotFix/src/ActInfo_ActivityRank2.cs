/// <summary>
/// 积分赛跨服排行榜 (ActivityManager.GetClassName: 2050): a ranking like ActInfo_ActivityRank, on the same rank prefab
/// as 2029 (_D_ActCalendar).
/// </summary>
public class ActInfo_ActivityRank2 : ActInfo_ActivityRank
{
}
