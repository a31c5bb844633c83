/// <summary>
/// 领取新船
/// </summary>
public class M_DrawShip : SingletonMark<M_DrawShip>
{
    /// <summary>
    /// Singleton mark for drawing a ship. Mark stores an id and registers the mark, and CheckItem
    /// returns true only when the given id equals it.
    /// </summary>
    private int _id;

    public static M_DrawShip Mark(int id)
    {
        M_DrawShip mark = new M_DrawShip(id);
        AddMark(mark);
        return mark;
    }

    private M_DrawShip(int id)
    {
        _id = id;
    }

    public bool CheckItem(int id)
    {
        if(id == _id)
        {
            return true;
        }

        return false;
    }
}
