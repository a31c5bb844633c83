/*
 * Equip, unequip and upgrade reply: the updated chip plus any changed ships.
 */
using System.Collections.Generic;

public class P_ChangeChip
{
    public P_FleetChipInfo              chip_info;
    public List<P_ShipInfo>             ships_info;
    public List<int>                    cost_chip_ids;
}
