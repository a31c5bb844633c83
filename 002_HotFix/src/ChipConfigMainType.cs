/// <summary>
/// Three chip configuration categories, numbered implicitly: Captain 0, Ship 1, Radar 2.
/// </summary>
internal enum ChipConfigMainType
{
    Captain,
    Ship,
    Radar
}
