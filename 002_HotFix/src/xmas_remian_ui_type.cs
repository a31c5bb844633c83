/// <summary>
/// Tabs of _D_RemainsOverView.
/// </summary>
public enum xmas_remian_ui_type
{
    area = 0, // the first tab, the one OnShow opens by default
}
