/// <summary>
/// 领取资源
/// </summary>
public class M_CollectResource : SingletonMark<M_CollectResource>
{
    /// <summary>
    /// Creates a resource-collection mark with no data and registers it, replacing any earlier mark
    /// of this type.
    /// </summary>
    public static M_CollectResource Mark()
    {
        M_CollectResource mark = new M_CollectResource();
        AddMark(mark);
        return mark;
    }

    private M_CollectResource()
    {
    }
}
