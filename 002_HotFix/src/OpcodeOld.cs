/// <summary>
/// PromptInfo codes of the confirm dialogs, older names.
/// </summary>
public enum OpcodeOld
{
    P_SpeedUp = 3, // a speed-up paid in gold, as OutlineTeamItems asks it
}
