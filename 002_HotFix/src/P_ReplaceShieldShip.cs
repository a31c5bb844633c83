/// <summary>
/// Server reply for a shield ship swap, carrying both ships and the new slot.
/// </summary>
public class P_ReplaceShieldShip
{
    public P_ShipInfo new_ship_detail;

    public P_ShipInfo old_ship_detail;

    public P_ShipSdInfo pos_info;
}
