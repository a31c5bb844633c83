/*
 * Reply data for a fleet swap: two ids plus the list of new ship infos.
 */
using System.Collections.Generic;

public class P_FleetChange
{
    public int new_id;
    public int replace_id;
    public List<P_ShipInfo> new_infos;
}
