/// <summary>
/// Shared widths of the game's windows.
/// </summary>
public static class GOW
{
    public static float txtHintWdith = 400f;
}
