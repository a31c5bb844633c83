/*
 * Shows a planet panel for a focus star, with the same layout and refresh flow as the ordinary
 * planet panel but without a move button. OnShow fills the fields and stores the data. The
 * world-unit-change event re-renders it or closes it when the unit disappears, and a per-second
 * timer updates the protection countdown. It differs in using planet_name2 for the title and
 * league_id for the owner, and the effects text starts as unknown. Clicking the coordinate link
 * opens the talk dialog at that position.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System;

/// <summary>
/// 焦点星：星球数据面板
/// </summary>
public class _D_StellarStarPanel : Dialog
{
    private Text _name;
    private Text _belong;
    private JDText _pos;
    private Text _time;
    private Text _protectTs;
    private Text _defence;
    private Text _sbEff;
    private ScrollRect _scroll;
    
    /// <summary>
    /// Set by OnShow and dereferenced by the refreshes and the event handler, so OnShow is expected
    /// to run first.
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
        AddEvent<int,P_WorldUnitInfo>( EventCenter.Instance.WorldUnitInfoChange,(planetId, info) =>
        {
            // Ignores updates while hidden or for any other planet.
            if (!IsShowing) return;
            if (planetId != _planetInfo.planet_id) return;
            // A null info means the unit is gone, so the panel closes.
            if (info == null)
            {
                Close();
            }
            else
            {
                OnShow(info);
            }


        });

        AddTimePassSecondEvent(RefreshProtectTs);
        SetCoordToTalk();
    }


    public void OnShow(P_WorldUnitInfo planetInfo)
    {
        _planetInfo = planetInfo;//更新。 

        // If RefreshEff returns early because the panel is hidden, this placeholder stays.
        _sbEff.text = Lang.Get("未知");
        RefreshEff(Singleton<StellarBuildingInfo>.Instance.GetStellarBuildingByCastleId(_planetInfo.planet_id));

        _name.text = string.Format(Lang.Get("焦点星({0})"),planetInfo.planet_name2);
        _belong.text = string.Format(Lang.Get("所属: {0}"),
             Singleton<ServerLeagueList>.Instance.GetLeagueName(planetInfo.league_id));
        _pos.text = string.Format(Lang.Get("坐标: {0}"), WorldPositionCul.PlanetId_to_WorldPos_String(planetInfo.planet_id));
        var pos = Singleton<PlanetContendBattle>.Instance.GetWarSituation(_planetInfo.planet_id);
        // No war-situation entry leaves the defence shown as unknown.
        if (pos != null)
        {
            _defence.text =  Lang.Get("防御兵力：{0}",GLobal.NumFormat(pos.def_soldier) );
        }
        else
        {
            _defence.text =  Lang.Get("未知");
        }

        _scroll.verticalNormalizedPosition = 1;
        
        RefreshArriveNeedTs();
        // Refreshes the countdown at once with the current server time instead of waiting a
        // second.
        RefreshProtectTs(TimeManager.ServerTimestamp);
       
      

    }

    /// <summary>
    /// 行军最短到达时间。 
    /// </summary>
    private void RefreshArriveNeedTs()
    {
        var ts = WorldUtils.Inst.GetPlanetContendShortestTime(_planetInfo.planet_id);
        // A non-positive shortest time is shown as "no fleet can reach".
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
        // The countdown shows only while the protection end is later than nowTs; otherwise the
        // line is blank.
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
        var mySt = Singleton<PlayerInfo>.Instance.Info.ustate;
        string txt = string.Empty;
        // Only entries whose state equals the player's ustate are added, one line each.
        for (int i = 0; i < effList.Count; i++)
        {
            var eff = effList[i];
            if (eff.state == mySt)
            {
                var name = Cfg.Stellar.GetSBuildingName(eff.id);
                var desc = Cfg.Stellar.GetSBuildingDesc(eff.id);
                    
                txt += Lang.Get("<Color=#00ccff>[{0}]</Color>：{1}\n",name,desc);
               
            }
            
        }
        
        if (string.IsNullOrEmpty(txt))
        {
            _sbEff.text = Lang.Get("暂无生效建筑");
        }
        else
        {
            _sbEff.text = Lang.Get("己方建筑效果：\n{0}", txt);
            // Height grows to the preferred height plus 2 so the whole list scrolls.
            _sbEff.rectTransform.sizeDelta = new UnityEngine.Vector2( _sbEff.rectTransform.sizeDelta.x, _sbEff.preferredHeight + 2);
        }
      
    }
    
    private void SetCoordToTalk()
    {
        _pos.SetHyperlinkCallback((text, url) =>
        {
            string[] strs = url.Split('|');

            // Fields 3 and 4 of the '|'-separated link are parsed as integer coordinates, so the
            // link needs at least five fields.
            Vector2 pos = new Vector2(int.Parse(strs[3]), int.Parse(strs[4]));
            DialogManager.Show<_D_Talk>().OnShowWithCoord(pos);

        });
    }
    
   

}
