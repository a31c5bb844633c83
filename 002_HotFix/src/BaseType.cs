/// <summary>
/// The player's bases. The number is the base's digit in its tech, fleet and dock ids (Moon1 is
/// 1xxxxxx, MainBase 0xxxxx); Undefined is no base.
/// </summary>
public enum BaseType
{
    Undefined = -1,
    MainBase = 0,
    Moon1 = 1,
    Moon2 = 2,
    DeadStar = 3,
}
