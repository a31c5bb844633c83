/*
 * Break-down reply: the materials to grant, plus chips to show as rewards.
 */
using System.Collections.Generic;

public class P_ChipBreakDown
{
    public string                       get_material;
    public string                       cost_chip_id;
    public List<P_FleetChipInfo>        chip_info;
}
