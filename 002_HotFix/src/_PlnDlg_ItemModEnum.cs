/// <summary>
/// _PlnItemMod.Init 的每行格数.
/// </summary>
public enum _PlnDlg_ItemModEnum
{
    ModEnemy = 5,
}
