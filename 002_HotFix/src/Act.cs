/// <summary>
/// Activities whose running doubles a speed or an output, by activity id (the code names none of
/// these ids elsewhere; they are ids no other activity uses).
/// </summary>
public enum Act
{
    RecruitX2 = 2013, // 征兵翻倍
    RecruitX2_Fix = 2014,
    FactorySpeedup = 2015, // 工厂加速
    PlanetGen = 2016, // 星球产出翻倍
}
