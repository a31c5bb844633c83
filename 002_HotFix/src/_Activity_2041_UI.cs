/// <summary>
/// 2041 的活动页：活动本身只有数据 (ActInfo_2041, its own start and end)，页面即静态通知页，显示活动描述
/// </summary>
public class _Activity_2041_UI : _ActivityStatic_UI
{
}
