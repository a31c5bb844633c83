/// <summary>
/// The three states (countries), by state id; their coins are items 20085 to 20087 (ids chosen in that order).
/// </summary>
public enum State
{
    Ambrosia = 1,
    Gehenna = 2,
    Olympus = 3,
}
