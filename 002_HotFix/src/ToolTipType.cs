/// <summary>
/// ItemHelper.ShowTip 的特殊 id: ForceGreen (100) shows an enhanced equipment's tip.
/// </summary>
public enum ToolTipType
{
    ForceGreen = 100, //强化装备
}
