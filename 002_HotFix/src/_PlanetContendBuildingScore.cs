/*
 * Shows the player's faction score for the planet contend activity as a slider and label, and
 * fills a tips popup with the current top ranks. Init must run first: it looks up the widgets and
 * then subscribes Refresh to activity reminder, expiry, full-refresh and loading-finish events, so
 * the bar is re-evaluated whenever activity state may have changed. The tips button reads the same
 * activity info that Refresh uses.
 */
using System;
using System.Text;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;


/// <summary>
/// 星球争夺战内建筑物积分
/// </summary>
public class _PlanetContendBuildingScore
{
    private Slider _sliderPoint;
    private JDText _textPoint;
    private Button _btnTips;
    private ObjectGroup UI;
    

    public void Init(ObjectGroup ui)
    {
        UI = ui;
        _sliderPoint = UI.Get<Slider>("SliderContendBuildingScore");
        // The label and tips button are searched for under the slider's transform, so the slider
        // must resolve from the group before either can be found.
        _textPoint = UguiExtension.Find<JDText>(_sliderPoint.transform, "Text", true);
        _btnTips = UguiExtension.Find<Button>(_sliderPoint.transform, "_btnManual", true);
        InitEvents();
    }
    private void InitEvents()
    {
        //活动提醒
        EventCenter.Instance.RemindActivity.AddListener((aid, remind) =>
        {
            // Reminders for other activities are ignored; only the planet contend activity
            // triggers a refresh.
            if (aid == ActivityID.PlanetContend)
            {
                Refresh();
            }
        });
        //活动结束
        EventCenter.Instance.ActivityOverdue.AddListener((aid) =>
        {
            if (aid == ActivityID.PlanetContend)
            {
                Refresh();
            }
        });
        //活动强刷
        EventCenter.Instance.UpdateAllActivity.AddListener(() =>
        {
            Refresh();
        });
        EventCenter.Instance.LoadingFinish.AddListener(Refresh);
        
        _btnTips.onClick.AddListener(() =>
        {
            // Builds one coloured line per rank entry, up to three, joined by newlines. With two
            // entries only the first two lines appear, and an empty list leaves the popup body
            // empty.
            var info = (ActInfo_2087) Singleton<ActivityManager>.Instance.GetActivityInfo(ActivityID.PlanetContend);
            var s = new StringBuilder();
            if (info.RankList.Count > 0)
            {
                var rank = info.RankList[0];
                s.Append(string.Format("<color=#cc33ff>{0}</color>",
                    Lang.Get("{0}：{1}", Lang.Get(rank.state_name), rank.score)));
            }

            if (info.RankList.Count > 1)
            {
                s.Append("\n");
                var rank = info.RankList[1];
                s.Append(string.Format("<color=#ff3333>{0}</color>",
                    Lang.Get("{0}：{1}", Lang.Get(rank.state_name), rank.score)));
            }

            if (info.RankList.Count > 2)
            {
                s.Append("\n");
                var rank = info.RankList[2];
                s.Append(string.Format("<color=#ffcc00>{0}</color>",
                    Lang.Get("{0}：{1}", Lang.Get(rank.state_name), rank.score)));
            }
            
            // The popup is anchored at the tips button's position and opens toward the lower
            // right.
            DialogManager.Show<_D_Tips_HelpDesc>().OnShow(Lang.Get("当前积分排名"), s.ToString(),
                _btnTips.transform.position, Direction.RightDown, 230, new Vector2(-25, -25));
        });
    }

    public void Refresh()
    {
        // While the activity is inactive the whole slider, with its child label and button, is
        // hidden.
        if (Singleton<PlanetContendBattle>.Instance.IsPlanetContendActive())
        {
            _sliderPoint.gameObject.SetActive(true);
            var score = ((ActInfo_2087)Singleton<ActivityManager>.Instance.GetActivityInfo(ActivityID.PlanetContend)).Score;
            // The fill is score over the maximum state score, capped at 1. Casting to float keeps
            // the division fractional: score 500 with maximum 2000 gives 0.25, and score 2500
            // gives 1.
            _sliderPoint.value = Math.Min(score / (float) Cfg.SupremacyReward.MaxStateScore, 1f);
            _textPoint.text = Lang.Get("本势力获得积分:{0}", score);
            return;
        }
        else
        {
            _sliderPoint.gameObject.SetActive(false);
        }
        
    }

    
}
