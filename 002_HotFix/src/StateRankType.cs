/// <summary>
/// 国家排行的类型 (cfg_state_reward.type); the rank dialog's tab index plus one.
/// </summary>
public static class StateRankType
{
    public const int CountryCityBattle = 1; // 攻城
    public const int CountryBattle = 2; // 国战
    public const int Build = 3; // 建设
}
