/*
 * Maintenance-notice dialog. It shows a countdown to an end timestamp, redrawn on every
 * TimePassSecond tick, and fetches the notice text over HTTP for the current battle server,
 * parsing it with LitJson. OnShow subscribes the tick and OnClose removes it, so each OnShow
 * should be followed by a close.
 */
using LitJson;
using System;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;


public class _D_ServerNotice : Dialog
{
    Text _countDown;

    Text _content;

    Button _btnYesClose;

    protected override void InitRef()
    {
        _countDown = transform.Find<Text>("Main/Images/Text", true);
        _content = transform.Find<Text>("Main/Text/Scroll View/Viewport/Text", true);
        _btnYesClose = transform.Find<Button>("Main/Button", true);
    }

    public override bool IsFullScreen()
    {
        return false;
    }

    protected override void OnCreate()
    {
        _btnYesClose.onClick.AddListener(Close);
    }

    long _endts;

    /// <summary>
    /// Blanks stale text and draws the countdown immediately instead of waiting for the first tick.
    /// The notice is requested only when a battle server with an index is set.
    /// </summary>
    public void OnShow(long endts)
    {
        _content.text = "";
        _endts = endts;
        TimeManager.Instance.TimePassSecond += UpdateTime;
        UpdateTime(TimeManager.ServerTimestamp);

        if (User.BattleServer != null && !string.IsNullOrEmpty(User.BattleServer.index))
        {
            string url = Config.GetServerNoticeUrl(Convert.ToInt32(User.BattleServer.index));
            _JDHttp.Instance.Send("", url, OnData);
        }
    }

    void OnData(string response, string errorMsg)
    {
        if (errorMsg != null)
        {
            Alert.Ok(Lang.Get("获取服务器公告失败:") + errorMsg);
            return;
        }

        P_ServerNotice data = JsonMapper.ToObject<P_ServerNotice>(response);
        if (data != null && data.news != null)
        {
            _content.text = data.news.news;
        }
    }

    void UpdateTime(long curtime)
    {
        // Remaining time is clamped at zero: with endts 1000 and curtime 1200 it shows zero
        // instead of a negative span.
        _countDown.text = string.Format(Lang.Get("服务器维护中，预计<Color=#ffcc00ff>{0}</Color> 后开放"), GLobal.TimeFormat(Math.Max(0, _endts - curtime), false, true));
    }

    protected override void OnClose()
    {
        TimeManager.Instance.TimePassSecond -= UpdateTime;
    }
}
