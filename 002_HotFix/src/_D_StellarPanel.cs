/*
 * Shows a small, non-fullscreen dialog about one planet in the planet-contest activity. It
 * displays the level and name, owning league, coordinates, defence, shortest travel time,
 * protection countdown and the effects of buildings that belong to the player's own side. OnShow
 * fills everything and stores the data that the other handlers read. The world-unit-change event
 * re-runs OnShow with fresh data, or closes the dialog when the unit is gone, and a per-second
 * timer keeps the protection text current. The move button warps the player's base here, and a
 * coordinate link opens the talk dialog.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System;

/// <summary>
/// 星球数据面板
/// </summary>
public class _D_StellarPanel : Dialog
{
    private Text _name;
    private Text _belong;
    private JDText _pos;
    private Text _time;
    private Text _protectTs;
    private Text _defence;
    private Text _sbEff;
    private ScrollRect _scroll;
    private Button _btnMoveTo;//迁城

    /// <summary>
    /// Set by OnShow and dereferenced by every refresh, the event handler and the move button, so
    /// OnShow is expected to run before any of them.
    /// </summary>
    private P_WorldUnitInfo _planetInfo;


    protected override void InitRef()
    {
        _name = Find<Text>("New_01/_infoMod/Text_name");
        _belong = Find<Text>("New_01/_infoMod/Text_belong");
        _pos = Find<JDText>("New_01/_infoMod/Text_pos");
        _time = Find<Text>("New_01/_infoMod/Text_time");
        _protectTs = Find<Text>("New_01/_infoMod/Text_protectTs");
        _defence = Find<Text>("New_01/_infoMod/Text_defence");
        _scroll = Find<ScrollRect>("New_01/_infoMod/Scroll View");
        _sbEff = Find<Text>("New_01/_infoMod/Scroll View/Viewport/Text_sbEff");
        _btnMoveTo = transform.Find<Button>("New_01/_btnMoveTo",true);
    }

    public override bool IsFullScreen()
    {
        return false;
    }

    public override bool NeedBlurBackground()
    {
        return false;
    }

    protected override void OnCreate()
    {
        _btnMoveTo.onClick.AddListener(() =>
        {
            // Outside the activity window the click does nothing, without any message.
            if (!Singleton<ActivityManager>.Instance.IsActDuration(ActivityID.PlanetContend))
            {
                return ;
            }
            
            // The cast assumes the planet-contest activity info is an ActInfo_2087.
            var act = (ActInfo_2087)Singleton<ActivityManager>.Instance.GetActivityInfo(ActivityID.PlanetContend);

            if (!act.CheckMoveToStellarCD())
            {
                var ts = act.MoveCastleEndTs;
                // Remaining cooldown split into minutes and seconds with whole-second timestamps.
                // For example, 125 s left gives m = 2, s = 5 and the minutes form; 45 s left gives
                // m = 0, so only the seconds form is shown.
                var m = (ts - TimeManager.ServerTimestamp) / 60;
                var s =  (ts - TimeManager.ServerTimestamp) % 60;
                if (m > 0)
                {
                    Alert.Ok(Lang.Get("迁移功能冷却中，{0}分钟{1}秒后可用",m,s));
                }
                else
                {
                    Alert.Ok(Lang.Get("迁移功能冷却中，{0}秒后可用", s));
                }
                return;
            }
            // Warps to the planet currently shown and then closes the panel.
            WorldUtils.Inst.DoBaseWarpToStellar(_planetInfo.planet_id);

            Close();
        });

        AddEvent<int, P_WorldUnitInfo>(EventCenter.Instance.WorldUnitInfoChange, (planetId, info) =>
        {
            // Only the planet on display reacts; updates for other planets or a hidden panel are
            // ignored.
            if (!IsShowing) return;
            if (planetId != _planetInfo.planet_id) return;
            // A null info means the unit no longer exists, so the panel closes instead of
            // rendering stale data.
            if (info == null)
            {
                Close();
            }
            else
            {
                OnShow(info);
            }
        });

        // Runs every second; RefreshProtectTs returns early while the panel is hidden.
        AddTimePassSecondEvent(RefreshProtectTs);
        SetCoordToTalk();
        
    }




    public void OnShow(P_WorldUnitInfo planetInfo)
    {
        _planetInfo = planetInfo;//更新。 

        // Cleared first because RefreshEff returns without writing when the panel is not showing.
        _sbEff.text = string.Empty;
        RefreshEff(Singleton<StellarBuildingInfo>.Instance.GetStellarBuildingByCastleId(_planetInfo.planet_id));

        _name.text = string.Format(Lang.Get("Lv.{0} {1}"), planetInfo.land_lv, Lang.Get(planetInfo.planet_name));
        _belong.text = string.Format(Lang.Get("所属: {0}"),
             Singleton<ServerLeagueList>.Instance.GetLeagueName(planetInfo.state));
        _pos.text = string.Format(Lang.Get("坐标: {0}"), WorldPositionCul.PlanetId_to_WorldPos_String(planetInfo.planet_id));
        // The move button shows only when the planet's state equals the player's ustate.
        _btnMoveTo.gameObject.SetActive(_planetInfo.state == Singleton<PlayerInfo>.Instance.Info.ustate);


        // No war-situation entry for this planet leaves the defence shown as unknown.
        var pos = Singleton<PlanetContendBattle>.Instance.GetWarSituation(_planetInfo.planet_id);
        if (pos != null)
        {
            _defence.text =  Lang.Get("防御兵力：{0}",GLobal.NumFormat(pos.def_soldier) );
        }
        else
        {
            _defence.text =  Lang.Get("未知");
        }
      

        // A value of 1 scrolls the effects list back to the top for each newly shown planet.
        _scroll.verticalNormalizedPosition = 1;
        
        RefreshArriveNeedTs();
        // Called once with the current server time so the countdown appears at once instead of on
        // the next tick.
        RefreshProtectTs(TimeManager.ServerTimestamp);
       
      

    }

    /// <summary>
    /// 行军最短到达时间。 
    /// </summary>
    private void RefreshArriveNeedTs()
    {
        var ts = WorldUtils.Inst.GetPlanetContendShortestTime(_planetInfo.planet_id);
        // A non-positive time is treated as "no fleet can reach".
        if (ts <= 0)
        {
            _time.text = Lang.Get("无舰队可达");
        }
        else
        {
            _time.text = string.Format(Lang.Get("航行时间: {0}"),
                WorldUtils.CountTime(ts));
        }
    }


    private void RefreshProtectTs(long nowTs)
    {
        if (!IsShowing)
        {
            return;
        }

        var timeStamp = _planetInfo.longProtectTime;
        // Shows the time left while the protection end timestamp is still ahead of nowTs. Once it
        // has passed, the line is blanked.
        if (timeStamp > nowTs)
        {
            _protectTs.text = Lang.Get("<color=#99FFFF>保护中:</color> <color=#00CCFF>{0}</color>",
                WorldUtils.getLastTime_DHMS(timeStamp));
        }
        else
        {
            _protectTs.text = string.Empty;
        }
    }

    private void RefreshEff(List<P_StellarBInfo> effList)
    {
        if (!IsShowing)
        {
            return;
        }

        // Only buildings whose state matches the player's ustate are listed; the others are
        // skipped.
        var mySt = Singleton<PlayerInfo>.Instance.Info.ustate;
        string txt = string.Empty;
        // An empty list, or one with no matching entries, leaves txt empty and falls through to
        // the "no active building" text.
        for (int i = 0; i < effList.Count; i++)
        {
            var eff = effList[i];
            if (eff.state == mySt)
            {
                var name = Cfg.Stellar.GetSBuildingName(eff.id);
                var desc = Cfg.Stellar.GetSBuildingDesc(eff.id);

                txt += Lang.Get("<Color=#00ccff>[{0}]</Color>：{1}\n", name, desc);
            }

        }

        if (string.IsNullOrEmpty(txt))
        {
            _sbEff.text = Lang.Get("暂无生效建筑");
        }
        else
        {
            _sbEff.text = Lang.Get("己方建筑效果：\n{0}", txt);
            // The text's height is set to its preferred height plus 2 so the scroll view can
            // scroll the whole list. This is only done when there are entries.
            _sbEff.rectTransform.sizeDelta = new UnityEngine.Vector2( _sbEff.rectTransform.sizeDelta.x, _sbEff.preferredHeight + 2);
        }
      
    }
    
    private void SetCoordToTalk()
    {
        _pos.SetHyperlinkCallback((text, url) =>
        {
            // The link payload is split on '|'. Fields 3 and 4 are parsed as integer x and y, so
            // it must have at least five fields.
            string[] strs = url.Split('|');

            Vector2 pos = new Vector2(int.Parse(strs[3]), int.Parse(strs[4]));
            DialogManager.Show<_D_Talk>().OnShowWithCoord(pos);

        });
    }
    
   

}
