/// <summary>
/// Singleton mark for raising a ship's level, holding a ship id and a type. CheckUpgradeUseButton
/// matches by type alone and CheckShipListItem matches by ship id alone.
/// </summary>
public class M_UpgradeShipLevel : SingletonMark<M_UpgradeShipLevel>
{
    private int _shipId;
    private int _type;

    public static M_UpgradeShipLevel Mark(int shipId, int type)
    {
        M_UpgradeShipLevel mark = new M_UpgradeShipLevel(shipId, type);
        AddMark(mark);
        return mark;
    }

    private M_UpgradeShipLevel(int shipId, int type)
    {
        _shipId = shipId;
        _type = type;
    }

    public bool CheckUpgradeUseButton(int type)
    {
        return _type == type;
    }

    public bool CheckShipListItem(P_ShipInfo info)
    {
        return info.ship_id == _shipId;
    }
}
