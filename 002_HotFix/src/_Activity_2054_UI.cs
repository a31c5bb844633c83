/*
 * Shows activity 2054: its title, description, mission text, progress count, reward icon and
 * countdown, plus a claim button or a tip line explaining why claiming is not possible. OnCreate
 * finds the UI nodes and the activity info, then registers the click handler and the per-second,
 * activity-update and league-promotion events through EventRemover. OnShow, and any
 * UpdateActivityUI event carrying id 2054, fetch the activity info again and rewrite the texts.
 * UpdateAwardUI then picks between the button and the tip from league level, chief status and the
 * activity's IsGet and Finished flags.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class _Activity_2054_UI : ActivityUI
{
    private Text _tittleText;
    private Text _timeText;
    private Text _descText;
    private Text _missionText;
    private Text _proText;
    private Image _iconImg;
    private Button _getBtn;
    private Text _tipText;

    private const int _aid = 2054;
    private ActInfo_2054 _actInfo;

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
        // The click plays UI sound 9, then asks the activity info for the reward only while the
        // league level is 0; a missing activity info returns without a message, and a promoted
        // league gets an alert instead.
        _getBtn.onClick.SetListener(() => {
            AudioManager.Instace.PlaySound(AudioType.UI, 9);
            if (Singleton<LeagueInfo>.Instance.Info.lv == 0)
            {
                if (_actInfo == null)
                {
                    return;
                }
                _actInfo.GetReward();
            }
            else
            {
                Alert.Ok(Lang.Get("联盟已晋升，无需领取"));
            }
        });

        // UpdateTime receives the current timestamp every second, and LeaguePromotion re-runs only
        // UpdateAwardUI, so the button turns into the promoted tip without a full refresh.
        EventRemover.AddTimePassSecondEvent(UpdateTime);
        EventRemover.AddEvent<int>(EventCenter.Instance.UpdateActivityUI, UpdateUI);
        EventRemover.AddEvent(EventCenter.Instance.LeaguePromotion, UpdateAwardUI);
    }

    private void InitData() {
        // The `as` cast gives null if the activity is absent or of another type; the click handler
        // and UpdateTime both check for that.
        _actInfo = Singleton<ActivityManager>.Instance.GetActivityInfo(_aid) as ActInfo_2054;

        _tittleText = transform.Find<JDText>("TittleText");
        _timeText = transform.Find<JDText>("LeftTime");
        _descText = transform.Find<JDText>("TextDesc");
        _missionText = transform.Find<JDText>("TextMission");
        _proText = transform.Find<JDText>("TextPro");
        _iconImg = transform.Find<Image>("Image/Icon");
        _getBtn = transform.Find<Button>("ButtonGet");
        _tipText = transform.Find<JDText>("TextTip");
    }

    private void UpdateUI(int aid) {
        if (aid != _aid) {
            return;
        }
        // The activity info is fetched again on each refresh, so the texts and award state use the
        // latest instance.
        _actInfo = Singleton<ActivityManager>.Instance.GetActivityInfo(_aid) as ActInfo_2054;
        _tittleText.text = _actInfo._name;
        _descText.text = _actInfo._desc;
        _missionText.text = Cfg.Activity2054.GetDesc(_actInfo.Tid);
        // Progress reads done/needed, e.g. DoNumber 3 against a configured count of 10 gives
        // "3/10".
        _proText.text = string.Format("{0}/{1}", _actInfo.DoNumber, Cfg.Activity2054.GetNeedCount(_actInfo.Tid));
        _iconImg.sprite = Cfg.Item.GetItemIcon(Cfg.Activity2054.GetReward(_actInfo.Tid).id);
        // Tapping the reward icon plays a sound and opens an item tip for the reward id with count
        // 1, placed 25 units above the icon.
        _iconImg.GetComponent<Button>().onClick.SetListener(() =>
        {
            AudioManager.Instace.PlaySound(AudioType.UI, 9);
            DialogManager.Show<_D_ItemTip>().OnShow(Cfg.Activity2054.GetReward(_actInfo.Tid).id,
                1, _iconImg.transform.position + new Vector3(0, 25, 0), true);
        });
        UpdateAwardUI();
    }

    private void UpdateAwardUI() {
        // Checks run in order: a nonzero league level shows the promoted tip, a non-chief gets the
        // chief-only tip, then a chief sees claimed, the claim button if finished, or unfinished.
        // Exactly one of the button and the tip is left active.
        if (Singleton<LeagueInfo>.Instance.Info.lv == 0)
        {
            if (Singleton<PlayerInfo>.Instance.Info.uchief == 1)
            {
                if (_actInfo.IsGet)
                {
                    _getBtn.gameObject.SetActive(false);
                    _tipText.gameObject.SetActive(true);
                    _tipText.text = Lang.Get("司令已领取");
                }
                else if (_actInfo.Finished)
                {
                    _getBtn.gameObject.SetActive(true);
                    _tipText.gameObject.SetActive(false);
                }
                else
                {
                    _getBtn.gameObject.SetActive(false);
                    _tipText.gameObject.SetActive(true);
                    _tipText.text = Lang.Get("未完成任务");
                }

            }
            else
            {
                _getBtn.gameObject.SetActive(false);
                _tipText.gameObject.SetActive(true);
                _tipText.text = Lang.Get("仅司令可领取");
            }
        }
        else
        {
            _getBtn.gameObject.SetActive(false);
            _tipText.gameObject.SetActive(true);
            _tipText.text = Lang.Get("联盟已晋升，无需领取");
        }
    }

    /// <summary>
    /// Skips work while the panel is inactive or has no activity info.
    /// </summary>
    private void UpdateTime(long stamp) {
        if (gameObject == null || (!gameObject.activeInHierarchy))
        {
            return;
        }
        if (_actInfo == null)
        {
            return;
        }

        if (_timeText != null)
        {
            // Before the start timestamp the label shows the start description and stops there.
            if (stamp - _actInfo._data.startts < 0)
            {
                _timeText.text = GlobalUtils.GetActivityStartTimeDesc(_actInfo._data.startts);
                return;
            }
            if (_actInfo.LeftTime >= 0)
            {
                // LeftTime is read as whole seconds, e.g. 93784 gives 1 day 2 hours 3 minutes 4
                // seconds.
                TimeSpan tt = new TimeSpan(0, 0, (int)_actInfo.LeftTime);
                _timeText.text = string.Format(Lang.Get("活动倒计时 {0}天{1}小时{2}分{3}秒"), tt.Days, tt.Hours, tt.Minutes, tt.Seconds);
            }
            else
            {
                _timeText.text = Lang.Get("活动已经结束");
            }
        }
    }

    public override void OnShow()
    {
        // Only the content is refreshed here; the countdown label is filled by the next per-second
        // event.
        UpdateUI(_aid);
    }
}
