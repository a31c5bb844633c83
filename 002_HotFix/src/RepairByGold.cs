/// <summary>
/// Gold repair result: the gold spent and the updated slot.
/// </summary>
public class RepairByGold
{
    public int cost_gold;
    public P_ShipSdInfo indexInfo;
}
