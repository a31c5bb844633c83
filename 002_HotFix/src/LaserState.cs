/// <summary>
/// Laser phases in order, from None (0) through Charging, Emission and Hit to Over (4).
/// </summary>
public enum LaserState
{
    None,
    Charging,
    Emission,
    Hit,
    Over,
}
