/*
 * Shows activity 2056, whose button moves the player's base to the league commander's area. A
 * click while in a league asks the activity info for the league world position. The activity then
 * raises Activity2056GetLeagueWorldPos with an area id, and the handler asks for confirmation
 * naming that area. On yes it closes the calendar dialog, switches to the World scene and requests
 * the move for the current user. Once the activity reports Finished, the button is disabled and
 * relabelled as migrated.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class _Activity_2056_UI : ActivityUI
{
    private Text _tittleText;
    private Text _timeText;
    private Text _descText;
    private Button _btnBaseMigration;
    private JDText _txtBaseMigration;

    private const int _aid = 2056;
    private ActInfo_2056 _actInfo;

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
        _btnBaseMigration.onClick.SetListener(btnOnClick);
        EventRemover.AddTimePassSecondEvent(UpdateTime);
        EventRemover.AddEvent<int>(EventCenter.Instance.UpdateActivityUI, UpdateUI);
        // This event lives on the activity info itself, so InitData must have set _actInfo before
        // InitListener runs, as OnCreate orders them.
        EventRemover.AddEvent<int>(_actInfo.Activity2056GetLeagueWorldPos,OnGetLeagueWorldPosEvent);
    }

    private void OnGetLeagueWorldPosEvent(int data)
    {
        // The int from the event is an area id, turned into a display name for the confirmation
        // text.
        _AlertYesNo alert=Alert.YesNo(Lang.Get("即将迁移基地至联盟司令所在的{0}区域，请确定", Cfg.CastleName.GetAreaName(data)));
        alert.SetYesCallback(delegate()
        {
            // The calendar dialog closes and the World scene loads before the migration request is
            // sent; the alert is closed last.
            DialogManager.CloseDialog<_D_ActCalendar>();
            _GameSceneManager.Instance.SwitchScene("World");
            _actInfo.BaseMainToCommonder(User.Uid);
            alert.Close();
        });
    }

    private void InitData() {
        _actInfo = Singleton<ActivityManager>.Instance.GetActivityInfo(_aid) as ActInfo_2056;

        _tittleText = transform.Find<JDText>("TittleText");
        _timeText = transform.Find<JDText>("LeftTime");
        _descText = transform.Find<JDText>("TextDesc");
        _btnBaseMigration= transform.Find<Button>("ButtonBaseMigration");
        _txtBaseMigration = transform.Find<JDText>("ButtonBaseMigration/Text");
    }

    public override void OnShow()
    {
        UpdateUI(_aid);
        // The countdown is written at once from the server timestamp rather than waiting for the
        // first per-second event.
        UpdateTime(TimeManager.ServerTimestamp);
    }

    private void UpdateUI(int aid) {
        if (aid != _aid) {
            return;
        }
        _actInfo = Singleton<ActivityManager>.Instance.GetActivityInfo(_aid) as ActInfo_2056;
        _tittleText.text = _actInfo._name;
        _descText.text = _actInfo._desc;
        // Only the finished case touches the button; no branch here makes it interactable again.
        if (_actInfo.Finished)
        {
            _btnBaseMigration.interactable = false;
            _txtBaseMigration.text = Lang.Get("已迁移");
        }
    }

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
            // Before the start timestamp the label shows the start description instead of a
            // countdown.
            if (stamp - _actInfo._data.startts < 0)
            {
                _timeText.text = GlobalUtils.GetActivityStartTimeDesc(_actInfo._data.startts);
                return;
            }
            if (_actInfo.LeftTime >= 0)
            {
                TimeSpan tt = new TimeSpan(0, 0, (int)_actInfo.LeftTime);
                _timeText.text = string.Format(Lang.Get("活动倒计时 {0}天{1}小时{2}分{3}秒"), tt.Days, tt.Hours, tt.Minutes, tt.Seconds);
            }
            else
            {
                _timeText.text = Lang.Get("活动已经结束");
            }
        }
    }
    private void btnOnClick()
    {
        // Without a league the player only sees an alert, whose OK callback closes it; no position
        // request is sent.
        if (Singleton<LeagueInfo>.Instance.IsInLeague())
        {
            _actInfo.GetLeagueWorldPos();
        }
        else
        {
           _AlertOk alert = Alert.Ok(Lang.Get("您未加入任何联盟，联盟迁移暂不可用"));
            alert.SetCallback(delegate()
            {
                alert.Close();
            });
        }
    }
}
