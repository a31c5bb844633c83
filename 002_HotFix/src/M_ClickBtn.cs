/// <summary>
/// 点击按钮记号
/// </summary>
public class M_ClickBtn : SingletonMark<M_ClickBtn>
{
    /// <summary>
    /// Singleton mark holding a button tag id. Mark registers it, and for tags 1070 or 1071 it also
    /// broadcasts a compass effect update. CheckItem tells whether a given tag equals the stored
    /// one.
    /// </summary>
    public int _btnTagId { get; private set; }

    private M_ClickBtn(int btnTagId)
    {
        _btnTagId = btnTagId;
    }

    public static M_ClickBtn Mark(int btnTagId)
    {
        M_ClickBtn mark = new M_ClickBtn(btnTagId);
        AddMark(mark);
        if (btnTagId == 1070 || btnTagId == 1071)//布雷基指向改变
        {
            EventCenter.Instance.CompassEffectUpdate.Broadcast();
        }
        return mark;
    }

    public bool CheckItem(int btnTagId)
    {
        if(_btnTagId == btnTagId)
        {
            return true;
        }
        return false;
    }
}
