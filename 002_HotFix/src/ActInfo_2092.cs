/// <summary>
/// 雷达定制 activity (2092): ActivityManager makes it by name; its costs and exchanges are read
/// from Cfg.Act2092.
/// </summary>
public class ActInfo_2092 : ActivityInfo
{
}
