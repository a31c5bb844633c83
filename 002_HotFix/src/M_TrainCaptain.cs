/// <summary>
/// Singleton mark for training one captain. Mark stores the captain id and registers the mark, and
/// CheckItem returns true only for that same captain id.
/// </summary>
public class M_TrainCaptain : SingletonMark<M_TrainCaptain>
{
    private int _captainId;

    public static M_TrainCaptain Mark(int captainId)
    {
        M_TrainCaptain mark = new M_TrainCaptain(captainId);
        AddMark(mark);
        return mark;
    }

    private M_TrainCaptain(int captainId)
    {
        _captainId = captainId;
    }

    public bool CheckItem(int captainId)
    {
        if (captainId == _captainId)
        {
            return true;
        }
        return false;
    }
}
