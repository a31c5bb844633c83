/// <summary>
/// Building types read by the building popups.
/// </summary>
public enum Bh_Constructing
{
    // Its main-base position sits beside 1010/2010/3010 (the same building on the other bases) in _BuildingEntry.SetShowAdapt.
    Barrack = 10,
}
