/*
 * Fills the activity 2089 panel: title, description, the enemy forces spent, a countdown, and two
 * buttons that open the kill-count and reward dialogs. OnCreate finds the widgets and subscribes
 * to the per-second time event and the shared activity-update event. OnShow redraws the texts for
 * aid 2089 before the time, so the countdown gets the _actInfo just loaded.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Panel for activity 2089, the star formations: the enemy forces spent in planet battles, and the buttons to the
/// kill gauge and to the rewards of the spawns.
/// </summary>
public class _Activity_2089_UI : ActivityUI
{
    private Text _tittleText;
    private Text _timeText;
    private Text _descText;
    private Text _killText;
    private Button _btnKillNum;
    private Button _btnRewardReview;

    private const int _aid = 2089;
    private ActInfo_2089 _actInfo;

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
        _killText = transform.Find<JDText>("TextKillNum");
        _btnKillNum = transform.Find<Button>("ButtonKillNum");
        _btnRewardReview = transform.Find<Button>("ButtonRewardReview");
    }

    private void InitListener()
    {
        _btnKillNum.onClick.SetListener(() => { DialogManager.Show<_D_Top_2089KillNum>().OnShow(); });
        _btnRewardReview.onClick.SetListener(() => { DialogManager.Show<_D_Top_2089RewardReview>().OnShow(); });
        EventRemover.AddTimePassSecondEvent(UpdateTime);
        EventRemover.AddEvent<int>(EventCenter.Instance.UpdateActivityUI, UpdateUI);
    }

    public override void OnShow()
    {
        UpdateUI(_aid);
        UpdateTime(TimeManager.ServerTimestamp);
    }

    private void UpdateUI(int aid)
    {
        if (aid != _aid)
        {
            return;
        }
        // The info is fetched again on every update rather than kept from creation, so each redraw
        // shows the latest data.
        _actInfo = Singleton<ActivityManager>.Instance.GetActivityInfo(_aid) as ActInfo_2089;
        _tittleText.text = _actInfo._name;
        _descText.text = _actInfo._desc;
        // With no Info the kill text is left as it was, so it may still show an earlier count.
        if (_actInfo.Info != null)
        {
            _killText.text = Lang.Get("星球战中已消耗敌方兵力：{0}", GLobal.NumFormat(_actInfo.Info.kill_num));
        }
    }

    private void UpdateTime(long stamp)
    {
        ShowCountdown(_timeText, _actInfo, stamp);
    }
}
