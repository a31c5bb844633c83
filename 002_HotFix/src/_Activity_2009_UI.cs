/// <summary>
/// 静态通知类活动界面：只显示活动描述
/// </summary>
public class _Activity_2009_UI : _ActivityStatic_UI
{
}
