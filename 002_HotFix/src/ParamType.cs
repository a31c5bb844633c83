/// <summary>
/// Buff parameter kinds: 1 is a percentage stored in ten-thousandths.
/// </summary>
public enum ParamType
{
    PercentValue = 1,
}
