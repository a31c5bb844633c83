/// <summary>
/// Id constants for the star modes; each value must stay distinct.
/// </summary>
public class StarMId
{
    public const int Mine = 1;
    public const int Shield = 2;
}
