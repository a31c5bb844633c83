/// <summary>
/// Singleton mark carrying a ship id. Mark creates and registers it, replacing any earlier
/// ship-detail mark.
/// </summary>
public class M_ShipDetail : SingletonMark<M_ShipDetail>
{
    public int _shipId { get; private set; }

    private M_ShipDetail(int shipId)
    {
        _shipId = shipId;
    }

    public static M_ShipDetail Mark(int shipId)
    {
        M_ShipDetail mark = new M_ShipDetail(shipId);
        AddMark(mark);
        return mark;
    }
}
