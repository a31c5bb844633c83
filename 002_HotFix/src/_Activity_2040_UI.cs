/// <summary>
/// 矿区保护 (2040)的活动页：活动本身只有数据 (ActInfo_2040, the mines it protects)，页面即静态通知页，显示活动描述
/// </summary>
public class _Activity_2040_UI : _ActivityStatic_UI
{
}
