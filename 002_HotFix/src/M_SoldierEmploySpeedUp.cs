/// <summary>
/// 点击佣兵雇佣加速按钮
/// </summary>
public class M_SoldierEmploySpeedUp : SingletonMark<M_SoldierEmploySpeedUp>
{
    /// <summary>
    /// The empty private constructor means the speed-up mark is created and registered only through
    /// the static Mark factory, which replaces any earlier one.
    /// </summary>
    private M_SoldierEmploySpeedUp()
    {
    }

    public static M_SoldierEmploySpeedUp Mark()
    {
        M_SoldierEmploySpeedUp mark = new M_SoldierEmploySpeedUp();
        AddMark(mark);
        return mark;
    }
}
