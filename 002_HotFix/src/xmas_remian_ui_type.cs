/// <summary>
/// Tabs of _D_RemainsOverView.
/// </summary>
public static class xmas_remian_ui_type
{
    public const int area = 0; // the first tab, the one OnShow opens by default
}
