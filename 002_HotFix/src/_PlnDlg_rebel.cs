/// <summary>
/// Empty class with no members.
/// </summary>
public class _PlnDlg_rebel
{
}
