/*
 * Shows activity 2051 from ActInfo_2051. After the nodes are found, the ship icon's Button opens
 * the ship card, and the usual per-second and update events refresh the countdown and the texts.
 * Each redraw fetches the info again and writes the name and icon of the ship that GetSetId
 * returns.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Panel for activity 2051, 时空漩涡定制造舰: its time and description and the ship it builds (ActInfo_2051's set id),
/// whose icon opens the ship's card (_D_2051ShipShow).
/// </summary>
public class _Activity_2051_UI : ActivityUI
{
    private Text _tittleText;
    private Text _timeText;
    private Text _descText;
    private Text _shipNameText;
    private Image _shipIcon;

    private const int _aid = 2051;
    private ActInfo_2051 _actInfo;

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
        // The Button sits on the same node as the icon Image, so it is taken with GetComponent
        // rather than found by path.
        _shipIcon.GetComponent<Button>().onClick.SetListener(() =>
        {
            AudioManager.Instace.PlaySound(AudioType.UI, 9);
            // The card is placed above the ship's icon.
            DialogManager.Show<_D_2051ShipShow>().OnShow(_actInfo.GetSetId(), _shipIcon.transform.position);
        });
        EventRemover.AddTimePassSecondEvent(UpdateTime);
        EventRemover.AddEvent<int>(EventCenter.Instance.UpdateActivityUI, UpdateUI);
    }

    private void InitData() {
        _actInfo = Singleton<ActivityManager>.Instance.GetActivityInfo(_aid) as ActInfo_2051;

        _tittleText = transform.Find<JDText>("TittleText");
        _timeText = transform.Find<JDText>("LeftTime");
        _descText = transform.Find<JDText>("TextDesc");
        _shipNameText = transform.Find<JDText>("TextShipName");
        _shipIcon = transform.Find<Image>("Ship/Icon");
    }

    public override void OnShow()
    {
        // OnShow draws everything at once instead of waiting for the next update event or tick.
        UpdateUI(_aid);
        UpdateTime(TimeManager.ServerTimestamp);
    }

    private void UpdateUI(int aid) {
        // The update event is shared by all activities, so any other id is ignored.
        if (aid != _aid) {
            return;
        }
        _actInfo = Singleton<ActivityManager>.Instance.GetActivityInfo(_aid) as ActInfo_2051;
        _tittleText.text = _actInfo._name;
        _descText.text = _actInfo._desc;
        // The name and the icon both come from GetSetId, so they always show the same ship.
        _shipNameText.text = Cfg.Ship.GetShipName(_actInfo.GetSetId());
        _shipIcon.sprite = Cfg.Ship.GetShipIcon(_actInfo.GetSetId());
    }

    private void UpdateTime(long stamp)
    {
        ShowCountdown(_timeText, _actInfo, stamp);
    }
}
