/// <summary>
/// 静态通知类活动 (ActivityManager.GetClassName: 2053): nothing but its time and description, which its page
/// (_ActivityStatic_UI) shows.
/// </summary>
public class ActInfo_ActivityStatic : ActivityInfo
{
}
