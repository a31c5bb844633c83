/// <summary>
/// Regex patterns. Coord matches two 1–3 digit numbers joined by a comma, period, fullwidth comma
/// or ideographic comma, with optional brackets, so "[12,345]" gives group 2 "12" and group 3
/// "345". CoordArea captures the color and both numbers of "&lt;color=X&gt;[A*B]…&lt;/color&gt;".
/// </summary>
public static class TextTouchWordsRegPattern
{
    public const string Coord = @"(?:\[\u0007?)?(([0-9]{1,3})[,\.\uff0c\u3001]([0-9]{1,3}))(?:\])?";
    public const string CoordArea = @"<color=([^>\n\s]+)>\[([0-9]+)\*([0-9]+)\].*?</color>";
}
