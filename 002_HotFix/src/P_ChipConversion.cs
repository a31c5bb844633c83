/*
 * Conversion reply: the new chip, the cost string deducted, and changed ships.
 */
using System.Collections.Generic;

public class P_ChipConversion
{
    public P_FleetChipInfo              chip_info;
    public string                       cost;
    public List<P_ShipInfo>             ship_info;
}
