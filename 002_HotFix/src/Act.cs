/// <summary>
/// Activities whose running time changes a rule elsewhere (ActivityManager.IsActDuration); the
/// number is the activity id.
/// </summary>
public enum Act
{
    RecruitX2 = 2007, // 双倍招募
    RecruitX2_Fix = 2008, // 双倍招募(常驻)
    FactorySpeedup = 2009, // 工厂加速
    PlanetGen = 2010, // 星球产出
}
