/// <summary>
/// 使用充值足轨
/// </summary>
public class M_ChargeSoldiers : SingletonMark<M_ChargeSoldiers>
{
    /// <summary>
    /// The private constructor keeps the mark empty, so instances come only from the static Mark
    /// factory, which also registers them.
    /// </summary>
    private M_ChargeSoldiers()
    {
    }

    public static M_ChargeSoldiers Mark()
    {
        M_ChargeSoldiers mark = new M_ChargeSoldiers();
        AddMark(mark);
        return mark;
    }
}
