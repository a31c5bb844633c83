/// <summary>
/// Quality of items and equipment: 1 white, 2 blue, 3 green, 4 gold, 5 red, 6 purple, 7 cyan.
/// </summary>
public enum ItemQuality
{
    Gold = 4,
}
