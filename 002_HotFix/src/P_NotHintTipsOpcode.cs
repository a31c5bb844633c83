/// <summary>
/// PromptInfo codes of "don't show again" confirm dialogs.
/// </summary>
public enum P_NotHintTipsOpcode
{
    ChipBreakTips = 85, // no code fixes it: the next after 84 (repair station)
}
