/*
 * Shows activity 2072 from ActInfo_2072, which is looked up only in UpdateUI. The buttons open the
 * daily mission and challenge target dialogs. The panel redraws on the activity update event and
 * on Act2072MissionUpdate, and the boss line and progress bar come from BossInfo.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Panel for activity 2072, the world boss: which boss corrodes the planets, the challenge progress, and the
/// buttons to the daily missions and the challenge targets.
/// </summary>
public class _Activity_2072_UI : ActivityUI
{
    private Text _tittleText;
    private Text _timeText;
    private Text _descText;
    private Text _bossText;
    private Slider _sliderExp;
    private Text _expText;
    private Button _btnDailyMission;
    private Button _btnChallengeTarget;

    private const int _aid = 2072;
    private ActInfo_2072 _actInfo;

    public override void OnCreate()
    {
        base.OnCreate();
        InitData();
        InitListener();
    }

    private void InitData()
    {
        _tittleText = transform.Find<JDText>("TittleText");
        _timeText = transform.Find<JDText>("LeftTime");
        _descText = transform.Find<JDText>("TextDesc");
        _bossText = transform.Find<JDText>("TextBoss");
        _sliderExp = transform.Find<Slider>("Slider");
        _expText = transform.Find<JDText>("Slider/Text");
        _btnDailyMission = transform.Find<Button>("ButtonDailyMission");
        _btnChallengeTarget = transform.Find<Button>("ButtonChallengeTarget");
    }

    private void InitListener()
    {
        _btnDailyMission.onClick.SetListener(() => { DialogManager.Show<_D_Top_2072DailyMission>().OnShow(); });
        _btnChallengeTarget.onClick.SetListener(() => { DialogManager.Show<_D_Top_2072ChallengeTarget>().OnShow(); });
        EventRemover.AddTimePassSecondEvent(UpdateTime);
        EventRemover.AddEvent<int>(EventCenter.Instance.UpdateActivityUI, UpdateUI);
        // This event has no id argument, so the handler redraws with this activity's id.
        EventRemover.AddEvent(EventCenter.Instance.Act2072MissionUpdate, () => UpdateUI(_aid));
    }

    public override void OnShow()
    {
        // UpdateUI runs before UpdateTime because UpdateUI is what sets _actInfo for the
        // countdown.
        UpdateUI(_aid);
        UpdateTime(TimeManager.ServerTimestamp);
    }

    private void UpdateUI(int aid)
    {
        if (aid != _aid)
        {
            return;
        }
        // Fetched on every redraw, since InitData leaves _actInfo unset.
        _actInfo = Singleton<ActivityManager>.Instance.GetActivityInfo(_aid) as ActInfo_2072;
        _tittleText.text = _actInfo._name;
        _descText.text = _actInfo._desc;
        // Without BossInfo the title and description are still written, but the boss text and the
        // bar keep what they showed before.
        if (_actInfo.BossInfo == null)
        {
            return;
        }
        // Boss 1 corrodes the level 2 planets, any other the level 12 ones.
        _bossText.text = Lang.Get("世界Boss正在侵蚀{0}级星球", _actInfo.BossInfo.boss == 1 ? 2 : 12);
        int curExp = _actInfo.BossInfo.challenge_exp;
        int maxExp = _actInfo.BossInfo.max_challenge_exp;
        // The cast makes the division fractional. Example: 300 of 1200 gives 0.25, a quarter-full
        // bar.
        _sliderExp.normalizedValue = (float)curExp / maxExp;
        _expText.text = $"{curExp}/{maxExp}";
    }

    private void UpdateTime(long stamp)
    {
        ShowCountdown(_timeText, _actInfo, stamp);
    }
}
