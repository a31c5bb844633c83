/// <summary>
/// Parameterless singleton mark, and Mark registers a new instance that replaces any earlier one.
/// </summary>
public class M_BranchMision : SingletonMark<M_BranchMision>
{
    private M_BranchMision()
    {
    }

    public static M_BranchMision Mark()
    {
        M_BranchMision mark = new M_BranchMision();
        AddMark(mark);
        return mark;
    }
}
