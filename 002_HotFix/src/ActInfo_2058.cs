/// <summary>
/// 每日签到 (2058): ActivityManager makes it by name. Its guide is shown once a day, until the
/// player has entered the activity.
/// </summary>
public class ActInfo_2058 : ActivityInfo
{
    public bool HasRemind
    {
        get { return !IsDailyRemind; }
    }
}
