/// <summary>
/// 讨伐叛军(BOSS)
/// </summary>
public class M_AtkRebel : SingletonMark<M_AtkRebel>
{
    /// <summary>
    /// Singleton mark for a rebel-boss attack step that holds the mid passed to Mark, which
    /// registers it on creation.
    /// </summary>
    public int _mid { get; private set; }



    private M_AtkRebel(int mid)
    {
        _mid = mid;
    }

    public static M_AtkRebel Mark(int mid)
    {
        M_AtkRebel mark = new M_AtkRebel(mid);
        AddMark(mark);
        return mark;
    }
}
