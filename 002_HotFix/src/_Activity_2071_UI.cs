/*
 * Shows activity 2071 from ActInfo_2071.Instance rather than from the activity manager. Only the
 * title, the description and the countdown change here, and the shop button opens
 * _D_RebelBattle_Shop3.
 */
using UnityEngine.UI;

/// <summary>
/// Panel for activity 2071, the rebels: its time and description, and its shop (_D_RebelBattle_Shop3, the riot shop
/// open up to the activity's step).
/// </summary>
public class _Activity_2071_UI : ActivityUI
{
    private Text _tittleText;
    private Text _timeText;
    private Text _descText;
    private Button _btnShop;

    private const int _aid = 2071;
    private ActInfo_2071 _actInfo;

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
        _btnShop.onClick.SetListener(() =>
        {
            AudioManager.Instace.PlaySound(AudioType.UI, 9);
            DialogManager.Show<_D_RebelBattle_Shop3>().OnShow();
        });
        EventRemover.AddTimePassSecondEvent(UpdateTime);
        EventRemover.AddEvent<int>(EventCenter.Instance.UpdateActivityUI, UpdateUI);
    }

    private void InitData() {
        // The shared instance is read again in UpdateUI, so the texts follow whatever it holds at
        // that time.
        _actInfo = ActInfo_2071.Instance;

        _tittleText = transform.Find<JDText>("TittleText");
        _timeText = transform.Find<JDText>("LeftTime");
        _descText = transform.Find<JDText>("TextDesc");
        _btnShop = transform.Find<Button>("ButtonShop");
    }

    public override void OnShow()
    {
        UpdateUI(_aid);
        // The countdown is drawn at once from the server time instead of waiting for the next
        // tick.
        UpdateTime(TimeManager.ServerTimestamp);
    }

    private void UpdateUI(int aid) {
        // The update event carries every activity's id, and only 2071's id redraws this panel.
        if (aid != _aid) {
            return;
        }
        _actInfo = ActInfo_2071.Instance;
        _tittleText.text = _actInfo._name;
        _descText.text = _actInfo._desc;
    }

    private void UpdateTime(long stamp)
    {
        ShowCountdown(_timeText, _actInfo, stamp);
    }
}
