/// <summary>
/// Singleton mark for setting up a captain, created and registered by Mark with a captain id. Both
/// ship checks return false for any ship, and CheckCaptainCid accepts only cid 1 or 2.
/// </summary>
public class M_SetupCaptain : SingletonMark<M_SetupCaptain>
{
    private int _captainId;

    public static M_SetupCaptain Mark(int captainId)
    {
        M_SetupCaptain mark = new M_SetupCaptain(captainId);
        AddMark(mark);
        return mark;
    }

    private M_SetupCaptain(int captainId)
    {
        _captainId = captainId;
    }

    public bool CheckShipListItem(P_ShipInfo info)
    {
        return false;
    }

    public bool CheckShipDetailCaptainEntry(P_ShipInfo info)
    {
        return false;
    }

    public bool CheckCaptainCid(int cid)
    {
        return cid == 1 || cid == 2;
    }
}
