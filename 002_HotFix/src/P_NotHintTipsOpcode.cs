/// <summary>
/// PromptInfo codes of "don't show again" confirm dialogs.
/// </summary>
public enum P_NotHintTipsOpcode
{
    ChipBreakTips = 85, // no code fixes it: the next after 84 (repair station)
}

/// <summary>
/// PromptInfo codes of confirm dialogs.
/// </summary>
public enum Opcode
{
    JIEYA = 86, // the luck draw's gold confirm; no code fixes it: the next after P_NotHintTipsOpcode's 85
}
