/// <summary>
/// Kinds of alliance help requests (StateHelpInfo): odd kinds ask to speed up building.
/// </summary>
public enum StateHelpType
{
    BUILD = 1,
}
