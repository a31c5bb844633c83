/*
 * Shows the next-season preview tab: the maintenance window, the season start, end and settlement
 * times, and a sign-up area whose button and texts follow the sign-up window. InitData calls
 * GetNextSeasonInfo, and CheckMenuShow lists the tab only once NextSeasonInfo is set. The
 * NextSeasonInfoEvent handler and OnShow both rebuild the tab through UpdateContent. UpdateJoinTs
 * is also given a timestamp by the time-pass hook, so countdowns and the button state update with
 * no user action. Both methods read the shared NextSeasonInfo and change nothing further while it
 * is null.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 服务器赛季预告界面
/// </summary>
public class CSW_SeasonForeshow : CrossServerWarView
{
    public override string MenuButtonName
    {
        get { return Lang.Get("赛季预告"); }
    }

    private JDText _stopServertTimeTxt;
    private JDText _seasonTimeTxt;
    private Button _join;
    private Text _joinedTip;
    private Text _joinedTsTip;

    protected override void OnCreate()
    {
        _stopServertTimeTxt = UI.Get<JDText>("TimeText");
        _seasonTimeTxt = UI.Get<JDText>("SeasonTimeText");
        _join = UI.Get<Button>("BtnJoin");
        _joinedTip = UI.Get<JDText>("JoinedTip");
        _joinedTsTip = UI.Get<JDText>("JoinedTsTip");

        // The joined tip is made visible from the start, and only its text changes later. The
        // empty string keeps it blank until UpdateJoinTs decides what it should say.
        _joinedTip.gameObject.SetActive(true);
        _joinedTip.text = string.Empty;

        InitEvent();

        _join.onClick.AddListener(() =>
        {
            // Sign-up is gated on the client. Below the rank that IsBigerEqualGeneral checks, an
            // alert is shown and ApplyToJoinSeason is not called.
            if (Singleton<PlayerInfo>.Instance.IsBigerEqualGeneral())
            {
                Singleton<ServerStateList>.Instance.ApplyToJoinSeason();
            }
            else
            {
                Alert.Ok(Lang.Get("需要军神及以上级别才可报名"), null);
            }
        });
    }

    public override bool CheckMenuShow()
    {
        return Singleton<ServerStateList>.Instance.NextSeasonInfo != null;
    }

    public override void InitData()
    {
        Singleton<ServerStateList>.Instance.GetNextSeasonInfo();
    }

    protected override void OnShow()
    {
        UpdateContent();
    }

    private void InitEvent()
    {
        EventRemover.AddEvent(Singleton<ServerStateList>.Instance.NextSeasonInfoEvent, UpdateContent);
        EventRemover.AddTimePassSecondEvent(UpdateJoinTs);
    }

    private void UpdateContent()
    {
        var info = Singleton<ServerStateList>.Instance.NextSeasonInfo;

        if (info != null)
        {
            var seasonInfo = info.SeasonData;

            _stopServertTimeTxt.text =
                string.Format(Lang.Get("停服维护时间: {0}"),
                    TimeDateShow.TimeFromTo(seasonInfo.stop_ts_from, seasonInfo.stop_ts_to));

            string customStr1 = string.Format(Lang.Get("本国将于{0}进入新赛季"),
                string.Format("<Color=#ffcc00ff>{0}</Color>", TimeDateShow.Time_mdHHmm(seasonInfo.start_ts)));
            string customStr2 = string.Format(Lang.Get("开始时间：{0}"), TimeDateShow.Time_mdHHmm(seasonInfo.start_ts));
            string customStr3 = string.Format(Lang.Get("结束时间：{0}"), TimeDateShow.Time_mdHHmm(seasonInfo.end_ts));
            string customStr4 = string.Format(Lang.Get("结算时间：{0}"), TimeDateShow.Time_mdHHmm(seasonInfo.reward_ts));

            _seasonTimeTxt.text = string.Format("{0}\n{1}\n{2}\n{3}", customStr1, customStr2, customStr3, customStr4);

            // Runs the sign-up logic once straight away with the server time, so the button and
            // countdown are correct on first show rather than only after the next time-pass
            // callback.
            UpdateJoinTs(TimeManager.ServerTimestamp);
        }
    }

    private void UpdateJoinTs(long nowTs)
    {
        var info = Singleton<ServerStateList>.Instance.NextSeasonInfo;

        _joinedTsTip.text = string.Empty;

        if (info == null)
        {
            return;
        }

        int joinTs = info.SeasonData.join_season_start_ts;
        int endTs = info.SeasonData.join_season_end_ts;

        // The checks run in this order. An existing sign-up wins over any time window. Otherwise,
        // nowTs < joinTs shows the opening countdown, joinTs <= nowTs < endTs shows the button
        // with a closing countdown, and nowTs >= endTs shows the closed text. For example, joinTs
        // 1000, endTs 4600 and nowTs 1200 take the open branch and pass 3400 to GLobal.TimeFormat.
        if (info.JoinedSeason)
        {
            _join.gameObject.SetActive(false);
            _joinedTsTip.text = string.Empty;

            TwoServerName changeInfo = info.changeInfo;
            // A null changeInfo or an empty old_server gets the plain success text. Otherwise both
            // server names are filled into the server-move notice.
            if (changeInfo == null || string.IsNullOrEmpty(changeInfo.old_server))
            {
                _joinedTip.text = Lang.Get("报名成功");
            }
            else
            {
                _joinedTip.text = Lang
                    .Get("因<color=#ffcc00ff>{0}</color>本账号已有角色，此角色在下赛季将会前往<color=#ffcc00ff>{1}</color>",
                        changeInfo.old_server, changeInfo.new_server);
            }
        }
        else
        {
            if (nowTs < joinTs)
            {
                _joinedTsTip.text = Lang.Get("报名倒计时:{0}", GLobal.TimeFormat(joinTs - nowTs, true, true));
                _join.gameObject.SetActive(false);
                _joinedTip.text = string.Empty;
            }
            else
            {
                if (nowTs < endTs)
                {
                    _join.gameObject.SetActive(true);
                    _joinedTsTip.text = Lang.Get("报名截止倒计时:{0}", GLobal.TimeFormat(endTs - nowTs, true, true));
                    _joinedTip.text = string.Empty;
                }
                else
                {
                    _join.gameObject.SetActive(false);
                    _joinedTsTip.text = string.Empty;
                    _joinedTip.text = Lang.Get("报名已结束");
                }
            }
        }
    }
}
