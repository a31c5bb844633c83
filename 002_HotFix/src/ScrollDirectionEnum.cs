/// <summary>
/// Two scroll axes, with Vertical = 0 as the default.
/// </summary>
public enum ScrollDirectionEnum
{
    Vertical,
    Horizontal
}
