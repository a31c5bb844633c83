/// <summary>
/// Singleton mark for tech research that stores the tid passed to Mark and registers itself as the
/// current mark of its type.
/// </summary>
public class M_TechResearch : SingletonMark<M_TechResearch>
{
    public int _tid { get; private set; }

    private M_TechResearch(int tid)
    {
        _tid = tid;
    }

    public static M_TechResearch Mark(int tid)
    {
        M_TechResearch mark = new M_TechResearch(tid);
        AddMark(mark);
        return mark;
    }
}
