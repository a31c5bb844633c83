/// <summary>
/// 联盟帮助类型 (StateHelpInfo): 1 building, 2 tech, 4 tactic.
/// </summary>
public enum HelpStateType
{
    Tech = 2, //科技
}
