/// <summary>
/// State tactic types read by name; tactic types count on from 10007, the key search type (value chosen).
/// </summary>
public enum TacticAttrType
{
    REDUCE_LV_UP_SCORE = 10008,
}
