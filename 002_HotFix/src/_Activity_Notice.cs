using UnityEngine.UI;

/// <summary>
/// Shared notice panel of the activity calendar: an activity that has not started shows its name,
/// description and start time here instead of its own page.
/// </summary>
public class _Activity_Notice : JDBehaviour
{
    private Text _tittleText;
    private Text _timeText;
    private Text _descText;

    public override void Awake()
    {
        base.Awake();
        _tittleText = transform.Find<JDText>("TittleText");
        _timeText = transform.Find<JDText>("LeftTime");
        _descText = transform.Find<JDText>("TextDesc");
    }

    public void Show(int actId)
    {
        gameObject.SetActive(true);
        ActivityInfo info = Singleton<ActivityManager>.Instance.GetActivityInfo(actId) ?? Singleton<ActivityManager>.Instance.GetFutureActivityInfo(actId);
        if (info == null)
            return;
        _tittleText.text = info._name;
        _descText.text = info._desc;
        _timeText.text = GlobalUtils.GetActivityStartTimeDesc(info._data.startts);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }
}
