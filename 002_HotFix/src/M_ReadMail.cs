/// <summary>
/// Singleton mark holding the mail type given to Mark, which registers it and replaces any earlier
/// mail mark.
/// </summary>
public class M_ReadMail : SingletonMark<M_ReadMail>
{
    public int _mailType { get; private set; }

    private M_ReadMail(int type)
    {
        _mailType = type;
    }

    public static M_ReadMail Mark(int type)
    {
        M_ReadMail mark = new M_ReadMail(type);
        AddMark(mark);
        return mark;
    }
}
