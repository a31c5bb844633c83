/// <summary>
/// 活动日历中单个活动页的基类：_D_ActCalendar 创建后调用 SetAid、OnCreate，
/// 每次切到该页调用 OnShow，切走时调用 OnClose；TryClose 返回 false 时日历不关闭
/// </summary>
public abstract class ActivityUI : JDBehaviour
{
    /// <summary>
    /// Written only through SetAid, which the calendar calls before OnCreate; until then it reads
    /// 0.
    /// </summary>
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
        // Created on first access, so a page that never registers a listener allocates no remover
        // and OnDestroy skips it.
        get
        {
            if (_eventRemover == null)
            {
                _eventRemover = new JDEventRemover();
            }
            return _eventRemover;
        }
    }

    /// <summary>
    /// Unsubscribes only when EventRemover was ever read; RemoveAllEvents also empties its list, so
    /// a repeat call removes nothing more.
    /// </summary>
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

    /// <summary>
    /// 活动倒计时：开启前显示开启时间，进行中显示剩余时间，结束后显示已结束；页面未显示或活动信息未到时不变
    /// </summary>
    protected void ShowCountdown(UnityEngine.UI.Text timeText, ActivityInfo actInfo, long stamp)
    {
        // Returns before touching timeText when the page is hidden or the activity info is null,
        // leaving the previous text.
        if (gameObject == null || !gameObject.activeInHierarchy || actInfo == null)
        {
            return;
        }
        // Example: startts 1000 and stamp 900 gives -100, so the start time is shown; at stamp
        // 1000 or later LeftTime decides between time left and ended.
        if (stamp - actInfo._data.startts < 0)
        {
            timeText.text = GlobalUtils.GetActivityStartTimeDesc(actInfo._data.startts);
        }
        else if (actInfo.LeftTime >= 0)
        {
            timeText.text = TimeDateShow.ActivityLeftTime(actInfo.LeftTime, true);
        }
        else
        {
            timeText.text = Lang.Get("活动已经结束");
        }
    }
}
