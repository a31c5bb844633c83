/// <summary>
/// 雇佣机器人
/// </summary>
public class M_HireRobot : SingletonMark<M_HireRobot>
{
    /// <summary>
    /// Singleton mark storing a robot type as an int. CheckItem casts the given BuffBotType to int
    /// and returns true only when it equals the stored value.
    /// </summary>
    private int _type;

    public static M_HireRobot Mark(int type)
    {
        M_HireRobot mark = new M_HireRobot(type);
        AddMark(mark);
        return mark;
    }

    private M_HireRobot(int type)
    {
        _type = type;
    }

    public bool CheckItem(BuffBotType type)
    {
        if ((int)type == _type)
        {
            return true;
        }
        return false;
    }
}
