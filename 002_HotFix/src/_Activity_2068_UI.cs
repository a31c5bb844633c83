using UnityEngine.UI;

/// <summary>
/// Panel for activity 2068, the black hole battle: its time and description, and the banquet whose draws its alliance
/// won (_D_BlackHoleBattle_Banquet). Shown before it starts too (ActivityManager.IsNoticeNormal).
/// </summary>
public class _Activity_2068_UI : ActivityUI
{
    private Text _tittleText;
    private Text _timeText;
    private Text _descText;
    private Button _btnBanquet;

    private const int _aid = ActivityID.BlackHoleBattle;
    private ActInfo_2068 _actInfo;

    public override bool CanBeDestroy {
        get {
            return true;
        }
    }

    public override void OnCreate() {
        base.OnCreate();
        InitData();
        InitListener();
    }

    private void InitListener() {
        _btnBanquet.onClick.SetListener(() =>
        {
            AudioManager.Instace.PlaySound(AudioType.UI, 9);
            DialogManager.Show<_D_BlackHoleBattle_Banquet>().OnShow();
        });
        EventRemover.AddTimePassSecondEvent(UpdateTime);
        EventRemover.AddEvent<int>(EventCenter.Instance.UpdateActivityUI, UpdateUI);
    }

    private void InitData() {
        _actInfo = GetInfo();

        _tittleText = transform.Find<JDText>("TittleText");
        _timeText = transform.Find<JDText>("LeftTime");
        _descText = transform.Find<JDText>("TextDesc");
        _btnBanquet = transform.Find<Button>("ButtonBanquet");
    }

    public override void OnShow()
    {
        UpdateUI(_aid);
        UpdateTime(TimeManager.ServerTimestamp);
    }

    private void UpdateUI(int aid) {
        if (aid != _aid) {
            return;
        }
        _actInfo = GetInfo();
        _tittleText.text = _actInfo._name;
        _descText.text = _actInfo._desc;
    }

    /// <summary>
    /// A coming 2068 shows its page as well, so its info may be among the coming ones.
    /// </summary>
    private ActInfo_2068 GetInfo()
    {
        return (ActInfo_2068.Inst ?? Singleton<ActivityManager>.Instance.GetFutureActivityInfo(_aid)) as ActInfo_2068;
    }

    private void UpdateTime(long stamp)
    {
        ShowCountdown(_timeText, _actInfo, stamp);
    }
}
