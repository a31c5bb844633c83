/// <summary>
/// Dialog destruction modes numbered 0 to 3, with None as the zero default.
/// </summary>
public enum DialogDestroyPattern
{
    None,
    Immediately,
    Delay,
    DelayGroup,
}
