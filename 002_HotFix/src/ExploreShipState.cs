/// <summary>
/// Exploration ship states numbered in declaration order, from None (0) to Lock (6).
/// </summary>
public enum ExploreShipState
{
    None,
    Free,
    Flying,
    Collecting,
    Exploring,
    Repairing,
    Lock,
}
