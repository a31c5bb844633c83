/// <summary>
/// 进入雇佣兵界面
/// </summary>
public class M_SoldierEmploy : SingletonMark<M_SoldierEmploy>
{
    /// <summary>
    /// The private constructor holds no state, so the soldier-employ mark comes only from the
    /// static Mark factory, which registers it.
    /// </summary>
    private M_SoldierEmploy()
    {
    }

    public static M_SoldierEmploy Mark()
    {
        M_SoldierEmploy mark = new M_SoldierEmploy();
        AddMark(mark);
        return mark;
    }
}
