/// <summary>
/// What the in-game fps display shows, and whether it shows.
/// </summary>
public static class InGameFpsShow
{
    public static bool Show;
    public static string FPS = "";
}
