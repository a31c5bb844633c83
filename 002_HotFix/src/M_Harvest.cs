/// <summary>
/// 生产收获
/// </summary>
public class M_Harvest : SingletonMark<M_Harvest>
{
    /// <summary>
    /// Singleton mark for harvesting at one building position. CheckItem accepts a produce item
    /// only when its building_pos equals that position and its used state is ProduceState.Finish.
    /// </summary>
    private int _pos;

    public static M_Harvest Mark(int pos)
    {
        M_Harvest mark = new M_Harvest(pos);
        AddMark(mark);
        return mark;
    }

    private M_Harvest(int pos)
    {
        _pos = pos;
    }

    public bool CheckItem(P_ProduceItem item)
    {
        if(item.building_pos == _pos && item.used == ProduceState.Finish)
        {
            return true;
        }
        return false;
    }
}
