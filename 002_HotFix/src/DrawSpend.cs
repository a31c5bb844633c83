/// <summary>
/// Draw payment modes numbered from 1, so the default zero matches no member.
/// </summary>
public enum DrawSpend
{
    Free=1,
    BrPrint=2,
    Kr=3
}
