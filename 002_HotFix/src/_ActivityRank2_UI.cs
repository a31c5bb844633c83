/// <summary>
/// 积分赛跨服排行榜界面类 (2050): the ranking page on the rank prefab
/// </summary>
public class _ActivityRank2_UI : _ActivityRank_UI
{
}
