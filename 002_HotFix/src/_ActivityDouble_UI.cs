/// <summary>
/// 翻倍活动界面类: the static notice page (the activity's description)
/// </summary>
public class _ActivityDouble_UI : _ActivityStatic_UI
{
}
