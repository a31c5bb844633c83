/*
 * Lists captains who have left prison in a non-fullscreen dialog; each row shows portrait, quality
 * colour, owner with league name, state and time elapsed. OnShow rebuilds the rows from the given
 * list. Closing the dialog clears the prison data held by CaptPrisonInfo.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class _D_BreakPrisonCapts : Dialog
{
    private ListView _list;
    private Transform _scroll;
    protected override void InitRef()
    {
        _scroll = transform.Find("Content/Scroll View");
        _list = ListView.Create<EscapePrisonItem>(_scroll);
    }

    public override bool IsFullScreen()
    {
        return false;
    }

    protected override void OnCreate()
    {
    }

    /// <summary>
    /// The prison records are cleared once the dialog is closed.
    /// </summary>
    protected override void OnClose()
    {
        Singleton<CaptPrisonInfo>.Instance.ClearPrisonInfo(null);
        Singleton<CaptPrisonInfo>.Instance.ClearPrison();
    }

    public void OnShow(List<P_CaptPrison> infos)
    {
        _list.Clear();

        for (int i = 0; i < infos.Count; i++)
        {
            _list.AddItem<EscapePrisonItem>().Refresh(infos[i]);
        }

    }
}

class EscapePrisonItem : ListItem
{
    private Image _qua;
    private Image _icon;
    private Text _name;
    private Text _ownerName;
    private Image _stateImg;
    private Text _stateText;
    private Text _time;
    public override void OnCreate()
    {
        _qua = transform.Find<Image>("HeadImg/Img_qua",true);
        _icon = transform.Find<Image>("HeadImg/Img_icon", true);
        _stateImg = transform.Find<Image>("Img_state",true);
        _stateText = transform.Find<Text>("Img_state/Text_state",true);
        _name = transform.Find<Text>("Text_name", true);
        _ownerName = transform.Find<Text>("Text_ownerName",true);
        _time = transform.Find<Text>("Text_time",true);
    }

    public void Refresh(P_CaptPrison prison)
    {
        var capt = Cfg.Captain.GetCaptainData(prison.captain_id);
        _icon.sprite = Cfg.Captain.GetCaptainPhoto(prison.captain_id);
        _qua.color = _ColorConfig.GetQuaColorHSV(prison.qua);
        _name.text = capt.name;
        _name.color = _ColorConfig.GetQuaColor(prison.qua);
        _ownerName.text = string.Format(Lang.Get("所属:[{0}]{1}"),Singleton<ServerLeagueList>.Instance.GetLeagueName(prison.owner_state),
            prison.owner_name);
        _time.text = EscapeTime(prison);
        SetState(prison);
    }

    /// <summary>
    /// Only status 3, shown green as executed, and status 4, shown red as escaped, change the
    /// badge; any other status leaves the badge as it was.
    /// </summary>
    private void SetState(P_CaptPrison prison)
    {
        switch (prison.status)
        {
            case 3:
                _stateImg.color = Color.green;
                _stateText.text = Lang.Get("已处决");
                break;
            case 4:
                _stateImg.color = Color.red;
                _stateText.text = Lang.Get("逃逸");
                break;
        }
    }

    /// <summary>
    /// Elapsed seconds are counted from execute_ts for status 3 and from refresh_ts for status 4;
    /// any other status gives 0. The largest whole unit is reported, so 7300 seconds is 0 days but
    /// 2 hours and returns the hours format.
    /// </summary>
    private string EscapeTime(P_CaptPrison prison)
    {
        int ts = 0;
        if (prison.status == 3)
        {
            ts = (int)TimeManager.ServerTimestamp - prison.execute_ts;
        }

        if (prison.status == 4)
        {
            ts = (int)TimeManager.ServerTimestamp - prison.refresh_ts;
        }

        int day = ts / (86400);
        if (day > 0)
        {
            return string.Format(Lang.Get("{0}天前"),day);
        }
        int hour = ts / (3600);
        if (hour > 0)
        {
            return string.Format(Lang.Get("{0}小时前"),hour);
        }
        int minute = ts / (60);
        if (minute>0)
        {
            return string.Format(Lang.Get("{0}分钟前"),minute);
        }
        return string.Format(Lang.Get("{0}秒前"),ts);
    }
}
