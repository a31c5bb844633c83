using System.Collections.Generic;

/// <summary>
/// Result of one collect call; nodes is a comma-separated list of star ids.
/// </summary>
public class StarSeaReward
{
    public int free_times;

    public int cost;

    public List<P_FleetChipInfo> chip_info;

    public string nodes;
}
