/// <summary>
/// 活动日历中单个活动页的基类：_D_ActCalendar 创建后调用 SetAid、OnCreate，
/// 每次切到该页调用 OnShow，切走时调用 OnClose；TryClose 返回 false 时日历不关闭
/// </summary>
public abstract class ActivityUI : JDBehaviour
{
    public int Aid { get; private set; }

    public virtual bool CanBeDestroy
    {
        get { return false; }
    }

    public void SetAid(int aid)
    {
        Aid = aid;
    }

    public virtual void OnCreate()
    {
    }

    public virtual void OnShow()
    {
    }

    public virtual void OnClose()
    {
    }

    public virtual bool TryClose()
    {
        return true;
    }
}
