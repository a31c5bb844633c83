/// <summary>
/// Building types read by the building popups.
/// </summary>
public enum Bh_Constructing
{
    // The command center (BuildingTypes.CommandCenter): its coating entry and its place beside 1010/2010/3010 in _BuildingEntry.SetShowAdapt.
    Barrack = 10,
}
