/// <summary>
/// 翻倍活动 (ActivityManager.GetClassName: 2010-2016, 2049 and 2052): nothing but its time; while it runs the rule
/// it doubles reads it by id (Act.PlanetGen: _NpcPlanetPrdc's 翻倍活动 tag).
/// </summary>
public class ActInfo_ActivityDouble : ActivityInfo
{
}
