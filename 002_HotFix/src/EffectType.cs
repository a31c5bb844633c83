/// <summary>
/// Remains' use actions (cfg_remain.action_type, as Cfg.Remains.GetRemainsUse gives them) and the
/// ids of two guide effects; plain ints, as callers pass them as ids.
/// </summary>
public static class EffectType
{
    public const int MoveToPlanet = 1;
    public const int NullCloud = 2;
    public const int ResearchPlatformRate = 3;
    public const int ReminderBtn = 101;
    public const int TaskReward = 102;
}
