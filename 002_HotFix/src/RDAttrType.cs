/// <summary>
/// Radar attribute types: the main and the vice skill; other types show their own name (values chosen).
/// </summary>
public static class RDAttrType
{
    public const int Main = 1;
    public const int Vice = 2;
}
