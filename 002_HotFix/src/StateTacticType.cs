/// <summary>
/// cfg state tactic types (StateTacticInfo.GetStudiedTacticByType).
/// </summary>
public enum StateTacticType
{
    RepairTime = 10009, // no code fixes it: the next after TacticAttrType's 10008 (search key is 10007)
}
