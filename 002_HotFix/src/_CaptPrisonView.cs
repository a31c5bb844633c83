/*
 * Shows the captains held in a building's prison and the prison's history. PrisonItem binds one
 * held captain: owner, an execution countdown, and a release button that asks for confirmation
 * before calling CaptPrisonInfo. _CaptPrisonAcc builds one row per building level from level 1 to
 * the maximum level, showing capture rate and capacity, and marks the current level.
 * _CaptPrisonLog lists finished cases through PrisonLogItem and rebuilds when
 * CaptPrisonStatusChange fires. Both tabs read the building position from the open _D_CaptPrison
 * dialog, so they show nothing unless that dialog exists.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

internal class PrisonItem : ListItem
{
    /// <summary>
    /// Quality frame, tinted with the HSV quality colour, while the name text uses the plain
    /// quality colour.
    /// </summary>
    private Image _qua;
    private Image _icon;
    private Text _name;
    private Text _ownerName;
    private Text _time;
    private Slider _slider;
    private Button _release;
    private P_CaptPrison _prison;

    public override void OnCreate()
    {
        _qua = transform.Find<Image>("Busy/Icon/Img_qua");
        _icon = transform.Find<Image>("Busy/Icon/Img_icon");
        _name = transform.Find<Text>("Busy/Text_name");
        _ownerName = transform.Find<Text>("Busy/Text_ownerName");
        _time = transform.Find<Text>("Busy/Slider/Text_time");
        _slider = transform.Find<Slider>("Busy/Slider");
        _release = transform.Find<Button>("Busy/Btn");
        // The listener is added once, in OnCreate. It reads _prison when clicked and keeps it for the
        // confirmation, so the captain named in the prompt is the one released.
        _release.onClick.AddListener(() =>
        {
            P_CaptPrison prison = _prison;
            cfg_captain capt = Cfg.Captain.GetCaptainData(prison.captain_id);
            var yesno = Alert.YesNo(Lang.Get("确定释放{0}的{1}舰长？", prison.owner_name, capt.name));
            yesno.SetYesCallback(() =>
            {
                CaptPrisonInfo.Instance.ReleaseCaptain(prison);
                yesno.Close();
            });
        });
    }

    /// <summary>
    /// Binds a row to one prisoner and fills every field, then draws the countdown once from the
    /// current server time so the row is complete before any later SetTime tick.
    /// </summary>
    public void Refresh(P_CaptPrison prison)
    {
        _prison = prison;
        cfg_captain capt = Cfg.Captain.GetCaptainData(prison.captain_id);
        _icon.sprite = Cfg.Captain.GetCaptainPhoto(prison.captain_id);
        _qua.color = _ColorConfig.GetQuaColorHSV(prison.qua);
        _name.text = capt.name;
        _name.color = _ColorConfig.GetQuaColor(prison.qua);
        _ownerName.text = string.Format(Lang.Get("所属:[{0}]{1}"), ServerLeagueList.Instance.GetLeagueName(prison.owner_state),prison.owner_name);
        SetTime(TimeManager.ServerTimestamp);
    }

    /// <summary>
    /// Redraws only the countdown and progress bar from a timestamp in the same units as capture_ts
    /// and execute_ts. It can be called before Refresh, because a row with no prisoner returns at
    /// once.
    /// </summary>
    public void SetTime(long ts)
    {
        if (_prison == null)
        {
            return;
        }
        // The remaining time is clamped at zero, so once the execution time has passed the
        // countdown stays at 0 instead of going negative.
        float seconds = Mathf.Max(0,_prison.execute_ts-ts);
        _time.text = string.Format(Lang.Get("处决倒计时:{0}"), GLobal.TimeFormat(seconds, true, true));
        // Shows progress as the share of the capture-to-execution span already elapsed. For
        // capture_ts 1000, execute_ts 4600 and ts 2800 that is 1800/3600, or 0.5. Unity's Slider
        // clamps the value to its range, so late ticks stay full.
        _slider.value = (ts - _prison.capture_ts)/(float)(_prison.execute_ts-_prison.capture_ts);
    }
}

public class _CaptPrisonAcc : TabViewBase
{
    private RectTransform _content;
    private ListView _listView;
    private Text _note;
    private SwichContentVertical _scrollView;
    public override void OnCreate()
    {
        _content = transform.Find<RectTransform>("EffectList/Viewport/Content");
        _note = transform.Find<Text>("Text/Text_note");
        _listView = ListView.Create<_CaptPrisonAccItem>(transform.Find<Transform>("EffectList"));
        _scrollView = new SwichContentVertical(_content);
    }

    /// <summary>
    /// Rebuilds the whole level table every time the tab is shown, using the position and type of
    /// the building the prison dialog was opened on.
    /// </summary>
    public override void OnShow()
    {
        _D_CaptPrison dialog = DialogManager.GetInstanceOfDialog<_D_CaptPrison>();
        if (dialog == null)
        {
            return;
        }
        int pos = dialog.GetBuildingPos();
        int buildingType = dialog.GetBuildingType();
        // The place from the building position is needed because the maximum level is looked up
        // per building type and place.
        int place = Cfg.Building.GetBuildingPlaceByPos(pos);
        _listView.Clear();
        int lvMax = Cfg.Building.GetMaxBuildingLv(buildingType,place);
        int nowLv = BuildingInfo.Instance.GetBuildingLv(pos);
        // Row i shows level i+1, so levels run from 1 to lvMax. Each row gets the current level so
        // it can mark itself.
        for (int i = 0; i < lvMax; i++)
        {
            var item = _listView.AddItem<_CaptPrisonAccItem>();
            item.OnShow(i+1, nowLv, pos);
        }
        // List indices are zero-based, so the current level's row is nowLv-1. For level 3 that is
        // row 2, which is scrolled to the middle.
        _scrollView.ShowIndexToMiddle(nowLv-1, true);
        _note.text = string.Format(Lang.Get("{0}等级及加成效果对照表"), Cfg.Building.GetBuildingName(pos));
        
    }
}

public class _CaptPrisonAccItem : ListItem
{
    private GameObject _objImg1;
    private GameObject _objImg2;
    private GameObject _objImg3;
    
    private Text _txtLv;
    private Text _txtValue;
    public override void OnCreate()
    {
        _objImg1 = transform.Find("Image_01").gameObject;
        _objImg2 = transform.Find("Image_02").gameObject;
        _objImg3 = transform.Find("Image_03").gameObject;
        _txtLv = transform.Find<Text>("Lv");
        _txtValue = transform.Find<Text>("value");

    }

    

    /// <summary>
    /// Fills one level row with the capture rate and capacity that the building function config
    /// gives for this level and for the building's base type.
    /// </summary>
    public void OnShow(int blv, int nowLv, int pos)
    {
        BaseType type = Cfg.Building.GetBaseTypeByPos(pos);
        int rate = Cfg.BuildingFunc.GetCaptureRate(blv, (int)type);
        int capacity = Cfg.BuildingFunc.GetCaptureNum(blv, (int)type);
        // The current level's row shows only the highlight image, Image_03. Other rows alternate
        // Image_01 on odd levels and Image_02 on even levels, giving striped rows.
        if (blv == nowLv)
        {
            _objImg1.SetActive(false);
            _objImg2.SetActive(false);
            _objImg3.SetActive(true);
        }

        else
        {
            _objImg1.SetActive(blv%2 != 0);
            _objImg2.SetActive(blv%2 == 0);
            _objImg3.SetActive(false);
        }
        _txtLv.text = blv.ToString();
        // The capture rate is held in hundredths of a percent. A rate of 1500 becomes 15 and is
        // shown before the percent sign.
        _txtValue.text = string.Format(Lang.Get("抓捕概率基数增至{0}%,星狱容量增至{1}"), rate/100f, capacity);

    }
}


public class _CaptPrisonLog : TabViewBase
{
    private ListView _list;
    private ScrollRect _scroll;
    private GameObject _noPrision;
    private Text _note;
    /// <summary>
    /// Looks up the list parts and subscribes once to prison status changes for the tab's whole
    /// lifetime.
    /// </summary>
    public override void OnCreate()
    {
        base.OnCreate();
        _scroll = transform.Find<ScrollRect>("List");
        _noPrision = transform.Find("Obj_finish").gameObject;
        _note = transform.Find<Text>("Obj_finish/Text");
        _list = ListView.Create<PrisonLogItem>(_scroll.transform);
        // The handler checks only that the prison dialog is showing, not which tab is active, so
        // the log is rebuilt on every status change while the dialog is open.
        EventCenter.Instance.CaptPrisonStatusChange.AddListener(delegate
        {
            _D_CaptPrison dialog = DialogManager.GetInstanceOfDialog<_D_CaptPrison>();
            if (dialog != null && dialog.IsShowing)
            {
                OnShow(dialog.GetBuildingPos());
            }
        });
    }

    public override void OnShow()
    {
        base.OnShow();
        _D_CaptPrison dialog = DialogManager.GetInstanceOfDialog<_D_CaptPrison>();
        if (dialog != null && dialog.IsShowing)
        {
            OnShow(dialog.GetBuildingPos());
        }
    }
    
    /// <summary>
    /// Resets the scroll to the top (normalized position 1) and rebuilds the log for the building
    /// at pos, one row per entry, in the order CaptPrisonInfo returns them.
    /// </summary>
    public void OnShow(int pos)
    {
        _scroll.verticalNormalizedPosition = 1;
        _list.Clear();
        List<P_CaptPrison> prisons = CaptPrisonInfo.Instance.GetPrisonLogByPos(pos);
        for (int i = 0; i < prisons.Count; i++)
        {
            var item = _list.AddItem<PrisonLogItem>();
            item.Refresh(prisons[i]);
        }

        // The placeholder object and its text appear only when there are no log entries. The text
        // is set on every call either way.
        _noPrision.SetActive(prisons.Count == 0);
        _note.text = Lang.Get("星狱暂无日志");
    }
}

internal class PrisonLogItem : ListItem
{
    /// <summary>
    /// Server status codes for ended prison cases. Codes 5 and 7 are both shown as rescued.
    /// </summary>
    private const int STATUS_EXECUTED = 3;
    private const int STATUS_ESCAPED = 4;
    private const int STATUS_HELPED_ESCAPED = 5;
    private const int STATUS_RELEASED = 6;
    private const int STATUS_HELPED_ESCAPED2 = 7;
    private const int STATUS_SOP_RELEASED = 8;

    private const int SECONDS_OF_DAY = 86400;
    private const int SECONDS_OF_HOUR = 3600;
    private const int SECONDS_OF_MINUTE = 60;

    private Image _qua;
    private Image _icon;
    private Text _name;
    private Text _ownerName;
    private GameObject _excuted;
    private GameObject _escape;
    private Text _stateText;
    private Text _time;

    public override void OnCreate()
    {
        _qua = transform.Find<Image>("Busy/Icon/Img_qua");
        _icon = transform.Find<Image>("Busy/Icon/Img_icon");
        _name = transform.Find<Text>("Busy/Text_name");
        _excuted = transform.Find("Busy/Tips_01").gameObject;
        _escape = transform.Find("Busy/Tips_02").gameObject;
        _ownerName = transform.Find<Text>("Busy/Text_ownerName");
        _time = transform.Find<Text>("Busy/Text_time");
        _stateText = transform.Find<Text>("Busy/Tips_02/Text");
    }

    /// <summary>
    /// Binds a log row with the same captain, quality and owner fields as PrisonItem, then shows
    /// its outcome.
    /// </summary>
    public void Refresh(P_CaptPrison prison)
    {
        cfg_captain capt = Cfg.Captain.GetCaptainData(prison.captain_id);
        _icon.sprite = Cfg.Captain.GetCaptainPhoto(prison.captain_id);
        _qua.color = _ColorConfig.GetQuaColorHSV(prison.qua);
        _name.text = capt.name;
        _name.color = _ColorConfig.GetQuaColor(prison.qua);
        _ownerName.text = string.Format(Lang.Get("所属:[{0}]{1}"),ServerLeagueList.Instance.GetLeagueName(prison.owner_state), prison.owner_name);
        SetState(prison);
    }

    /// <summary>
    /// Chooses which tip object to show and the outcome texts from the status. Execution shows
    /// Tips_01 and every other handled outcome shows Tips_02. A status that no case matches leaves
    /// the tips and texts unchanged.
    /// </summary>
    private void SetState(P_CaptPrison prison)
    {
        string escapeTimeStr = EscapeTime(prison);
        switch (prison.status)
        {
            case STATUS_RELEASED:
                _excuted.SetActive(false);
                _escape.SetActive(true);
                _time.text = string.Format(Lang.Get("状态:{0}前被释放"), escapeTimeStr);
                _stateText.text = Lang.Get("已释放");
                break;
            case STATUS_ESCAPED:
                _excuted.SetActive(false);
                _escape.SetActive(true);
                _time.text = string.Format(Lang.Get("状态:{0}前逃跑"), escapeTimeStr);
                _stateText.text = Lang.Get("已逃跑");
                break;
            case STATUS_HELPED_ESCAPED:
            case STATUS_HELPED_ESCAPED2:
                _excuted.SetActive(false);
                _escape.SetActive(true);
                _time.text = string.Format(Lang.Get("状态:{0}前被救援"), escapeTimeStr);
                _stateText.text = Lang.Get("被救援");
                break;
            case STATUS_EXECUTED:
                _time.text = string.Format(Lang.Get("状态:{0}前被处决"), escapeTimeStr);
                _excuted.SetActive(true);
                _escape.SetActive(false);
                _stateText.text = Lang.Get("已处决");
                break;
            case STATUS_SOP_RELEASED:
                _excuted.SetActive(false);
                _escape.SetActive(true);
                _time.text = string.Format(Lang.Get("状态:{0}前被保释"), escapeTimeStr);
                _stateText.text = Lang.Get("已保释");
                break;
                
        }
    }

    /// <summary>
    /// Turns the time since the case ended into the largest whole unit, truncating. 90000 s gives 1
    /// day, 7200 s gives 2 hours, 150 s gives 2 minutes and 45 s gives 45 seconds.
    /// </summary>
    private string EscapeTime(P_CaptPrison prison)
    {
        int secondsAgo = 0;
        if (prison.status == STATUS_EXECUTED)
        {
            // Executed cases count from the execution time. The other ended statuses count from
            // refresh_ts, the time the record last changed.
            secondsAgo = (int)TimeManager.ServerTimestamp - prison.execute_ts;
        }

        if (prison.status == STATUS_ESCAPED
            || prison.status == STATUS_RELEASED
            || prison.status == STATUS_HELPED_ESCAPED
            || prison.status == STATUS_HELPED_ESCAPED2
            || prison.status == STATUS_SOP_RELEASED)
        {
            secondsAgo = (int)TimeManager.ServerTimestamp - prison.refresh_ts;
        }

        // A status outside the handled codes leaves secondsAgo at 0, which falls through to a
        // zero-seconds text.
        int days = secondsAgo/SECONDS_OF_DAY;
        if (days > 0)
        {
            return string.Format(Lang.Get("{0}天"), days);
        }

        int hours = secondsAgo / SECONDS_OF_HOUR;
        if (hours > 0)
        {
            return string.Format(Lang.Get("{0}小时"), hours);
        }

        int minutes = secondsAgo/SECONDS_OF_MINUTE;
        if (minutes > 0)
        {
            return string.Format(Lang.Get("{0}分钟"), minutes);
        }

        return string.Format(Lang.Get("{0}秒"), secondsAgo);
    }
}
