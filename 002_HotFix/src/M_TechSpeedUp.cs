/// <summary>
/// Stateless singleton mark, and Mark registers a fresh instance over any earlier one.
/// </summary>
public class M_TechSpeedUp : SingletonMark<M_TechSpeedUp>
{
    private M_TechSpeedUp()
    {
    }

    public static M_TechSpeedUp Mark()
    {
        M_TechSpeedUp mark = new M_TechSpeedUp();
        AddMark(mark);
        return mark;
    }
}
