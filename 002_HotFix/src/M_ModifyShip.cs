/// <summary>
/// 进入改造界面
/// </summary>
public class M_ModifyShip : SingletonMark<M_ModifyShip>
{
    /// <summary>
    /// Singleton mark for the ship modification guide, holding a ship id, model and star. The list
    /// item, entry button and confirm button checks all compare only the ship id, so model and star
    /// do not affect them.
    /// </summary>
    public int ShipId { get; private set; }

    public int Model { get; private set; }

    public int Star { get; private set; }

    /// <summary>
    /// 船强
    /// </summary>
    public static M_ModifyShip Mark(int shipId, int model, int star)
    {
        M_ModifyShip mark = new M_ModifyShip(shipId, model, star);
        AddMark(mark);
        return mark;
    }

    private M_ModifyShip(int shipId, int model, int star)
    {
        this.ShipId = shipId;
        Model = model;
        Star = star;
    }

    public bool CheckShipListItem(P_ShipInfo info)
    {
        return ShipId == info.ship_id;
    }

    public bool CheckModifyEntryButton(P_ShipInfo info)
    {
        return ShipId == info.ship_id;
    }

    public bool CheckModifyConfirmButton(P_ShipInfo info)
    {
        return ShipId == info.ship_id;
    }
}
