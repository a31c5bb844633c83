/*
 * Shows activity 2046 from ActInfo_2046. OnCreate finds the nodes first and then wires the buttons
 * and two events, because the listeners use the buttons it found. OnShow fills everything at once.
 * After that the per-second event keeps the countdown going, and the activity update event redraws
 * the texts and the missions. Opening the box is left to ActInfo_2046 once CanOpenBox passes;
 * otherwise a message shows the experience against what is needed.
 */
using UnityEngine.UI;

/// <summary>
/// Panel for activity 2046, 新春百宝箱: its missions, whose rewards fill the box with experience, and the box of its
/// level, which opens once its experience is reached; the box's rewards by level are previewed (ActRewardList).
/// </summary>
public class _Activity_2046_UI : ActivityUI
{
    private Text _tittleText;
    private Text _timeText;
    private Text _descText;
    private Text _boxText;
    private Text _boxExpText;
    private Button _btnOpen;
    private Button _btnPreview;
    private ListView _missionList;

    private const int _aid = 2046;
    private ActInfo_2046 _actInfo;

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
        _btnOpen.onClick.SetListener(() =>
        {
            AudioManager.Instace.PlaySound(AudioType.UI, 9);
            if (!_actInfo.CanOpenBox())
            {
                MessageManager.Show(Lang.Get("{0}数量不足{1}/{2}", Cfg.Item.GetItemName(41), _actInfo.BoxExp, _actInfo.NeedExp));
                return;
            }
            _actInfo.OpenBox();
        });
        _btnPreview.onClick.SetListener(() =>
        {
            // Previews the rewards for the current Step, titled with the activity's name.
            DialogManager.Show<ActRewardList>().OnShow(Cfg.Activity2046Box.GetMissionAllReward(_actInfo.Step), _actInfo._name);
        });
        EventRemover.AddTimePassSecondEvent(UpdateTime);
        EventRemover.AddEvent<int>(EventCenter.Instance.UpdateActivityUI, UpdateUI);
    }

    private void InitData() {
        _actInfo = Singleton<ActivityManager>.Instance.GetActivityInfo(_aid) as ActInfo_2046;

        _tittleText = transform.Find<JDText>("TittleText");
        _timeText = transform.Find<JDText>("LeftTime");
        _descText = transform.Find<JDText>("TextDesc");
        _boxText = transform.Find<JDText>("Box/TextName");
        _boxExpText = transform.Find<JDText>("Box/TextExp");
        _btnOpen = transform.Find<Button>("Box/ButtonOpen");
        _btnPreview = transform.Find<Button>("Box/ButtonPreview");
        _missionList = ListView.Create<_Act2046MissionItem>(transform.Find("Missions"));
    }

    public override void OnShow()
    {
        UpdateUI(_aid);
        // Runs right away so the countdown shows before the first per-second tick.
        UpdateTime(TimeManager.ServerTimestamp);
    }

    private void UpdateUI(int aid) {
        // The update event carries any activity's id, so only this activity's id leads to a
        // redraw.
        if (aid != _aid) {
            return;
        }
        // Fetched again on each redraw so the texts follow the latest activity data.
        _actInfo = Singleton<ActivityManager>.Instance.GetActivityInfo(_aid) as ActInfo_2046;
        _tittleText.text = _actInfo._name;
        _descText.text = _actInfo._desc;
        _boxText.text = string.Format(Lang.Get("Lv.{0}新春百宝箱"), _actInfo.BoxLevel);
        _boxExpText.text = string.Format("{0}/{1}", _actInfo.BoxExp, _actInfo.NeedExp);
        // The list is emptied and rebuilt with one item per mission, in MissionList order.
        _missionList.Clear();
        foreach (var mission in _actInfo.MissionList)
        {
            _missionList.AddItem<_Act2046MissionItem>().Refresh(mission);
        }
    }

    private void UpdateTime(long stamp)
    {
        ShowCountdown(_timeText, _actInfo, stamp);
    }
}
