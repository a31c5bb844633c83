/*
 * Reform reply: the chip before and after reform, changed ships, and the item cost string.
 */
using System.Collections.Generic;

public class P_RefactorChip
{
    public P_FleetChipInfo                  before_chip_info;
    public P_FleetChipInfo                  after_chip_info;
    public List<P_ShipInfo>                 ships_info;
    public string                           cost_item;
}
