/// <summary>
/// Link types read by the hot-fix UI's own hyperlink callbacks; 6 is the type ExpansionHyperLinkType leaves free.
/// </summary>
public class UiHyperLinkType
{
    public const int Action = 6;
}
