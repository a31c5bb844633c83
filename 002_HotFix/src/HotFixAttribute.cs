/// <summary>
/// [HotFix]: marks a class whose methods may be patched; a plain marker.
/// </summary>
public class HotFixAttribute : System.Attribute
{
}
