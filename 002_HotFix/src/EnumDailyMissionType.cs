/// <summary>
/// Daily mission types the client reads by name (value chosen: no config names it).
/// </summary>
public enum EnumDailyMissionType
{
    CUR_ACTIVITY_BOSS_SCORE = 1,
}
