/// <summary>
/// Radar attribute types: the main and the vice skill (the radar panel's skill buttons read 3 and 4); other types show their own name.
/// </summary>
public static class RDAttrType
{
    public const int Main = 3;
    public const int Vice = 4;
}
