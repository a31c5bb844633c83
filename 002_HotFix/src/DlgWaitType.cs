/// <summary>
/// Guide wait types that light an entry button (NewbieCtr_FlowPast passes them).
/// </summary>
public enum DlgWaitType
{
    Building = 6, // the one type NewbieCtr_FlowPast hands to _CityOutline, as _CityOutlinePanel reads it
}
