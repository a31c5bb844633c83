using System.Collections.Generic;

/// <summary>
/// Wrapper for the list of shield ship slots.
/// </summary>
public class Shieldships
{
    public List<P_ShipSdInfo> shieldships;
}
