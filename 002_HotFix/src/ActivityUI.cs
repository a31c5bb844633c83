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

    private JDEventRemover _eventRemover;
    /// <summary>
    /// 在这里登记的监听在页面销毁时移除
    /// </summary>
    public JDEventRemover EventRemover
    {
        get
        {
            if (_eventRemover == null)
            {
                _eventRemover = new JDEventRemover();
            }
            return _eventRemover;
        }
    }

    public override void OnDestroy()
    {
        if (_eventRemover != null)
        {
            _eventRemover.RemoveAllEvents();
        }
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
