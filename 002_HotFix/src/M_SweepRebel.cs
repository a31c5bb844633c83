/// <summary>
/// Singleton mark holding the Mid set by Mark, which registers it and replaces any earlier one.
/// </summary>
public class M_SweepRebel : SingletonMark<M_SweepRebel>
{
    public int Mid { get; private set; }

    private M_SweepRebel(int mid)
    {
        Mid = mid;
    }

    public static M_SweepRebel Mark(int mid)
    {
        M_SweepRebel mark = new M_SweepRebel(mid);
        AddMark(mark);
        return mark;
    }
}
