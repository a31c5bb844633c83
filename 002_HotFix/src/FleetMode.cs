/// <summary>
/// Fleet kind, where Ship is 0 and the default and StarDestroyer is 1.
/// </summary>
public enum FleetMode
{
    Ship,
    StarDestroyer
}
