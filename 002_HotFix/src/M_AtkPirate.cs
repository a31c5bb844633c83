/// <summary>
/// Singleton mark for an attack-pirate step that holds the level passed to Mark and a land type the
/// constructor sets to 201.
/// </summary>
public class M_AtkPirate : SingletonMark<M_AtkPirate>
{
    public int _landType { get; private set; }
    public int _lv { get; private set; }

    private M_AtkPirate(int lv)
    {
        _lv = lv;
        _landType = 201;
    }

    public static M_AtkPirate Mark(int lv)
    {
        M_AtkPirate mark = new M_AtkPirate(lv);
        AddMark(mark);
        return mark;
    }
}
