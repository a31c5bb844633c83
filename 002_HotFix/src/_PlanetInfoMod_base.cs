/*
 * Fills the common fields of a planet info panel: coordinates, protection countdown, travel time,
 * a power or reward line, and a clickable coordinate link. InitUI must run before RefreshInfoUI or
 * CleanInfo, because every widget field is null until then. The methods are virtual so derived
 * panels can extend each step. For radar-jam planets outside the player's league, the travel time
 * is first shown from the local estimate and then overwritten when an RPC reply adds the jammer
 * delay.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class _PlanetInfoMod_base
{
    /// <summary>
    /// Kept protected so derived panels can fetch their own widgets from the same group.
    /// </summary>
    protected ObjectGroup UI;
    private JDText _textPos = null;
    private Text _txtReachTime = null;
    private Text _txtPower = null;
    private Text _txtPowerDesc = null;
    private _TextCountTime _txt_time = null;

    public virtual void InitUI(ObjectGroup ui)
    {
        UI = ui;
        _textPos = ui.Get<JDText>("_textPos");
        _txtReachTime = ui.Get<Text>("_txtReachTime");
        _txtPower = ui.Get<Text>("_txtPower");
        _txtPowerDesc = ui.Get<Text>("_txtPowerDesc");

        _txt_time = ui.Get<_TextCountTime>("_txt_time");
    }

    public virtual void RefreshInfoUI(P_WorldUnitInfo _planetInfo)
    {
        _textPos.text = string.Format(Lang.Get("坐标: {0}"), WorldPositionCul.PlanetId_to_WorldPos_String(_planetInfo.planet_id));

        // Hands the countdown widget the protection time together with the protected-state format
        // and the plain 正常 label; which text appears is decided inside _TextCountTime.
        _txt_time.Set(_planetInfo.longProtectTime, Lang.Get("<color=#99FFFF>保护中:</color> <color=#00CCFF>{0}</color>"), 
            string.Format("<color=#99FFFF>{0}</color>", Lang.Get("正常")), null);
        var reachTime  =   WorldUtils.Inst.GetShortestBaseReachTime(_planetInfo.planet_id, _planetInfo.GetPlanetType(), GameRules.PlanetTypeToBattleType(_planetInfo.GetPlanetType()));
        // A reach time of zero or less means no fleet can get there, and the no-reachable-fleet
        // text is shown instead.
        if(reachTime >0)
        {
            _txtReachTime.text = string.Format(Lang.Get("航行时间: {0}"),WorldUtils.CountTime(reachTime));
            // The jammer delay is only looked up when the player has no league or the planet
            // belongs to a different league.
            if (!Singleton<LeagueInfo>.Instance.IsInLeague() || _planetInfo.league_id != Singleton<LeagueInfo>.Instance.Info.id)
            {
                //假如是电磁干扰检查
                var pType = _planetInfo.GetPlanetType();
                if (pType == PlanetType.RadarJam1 || pType == PlanetType.RadarJam2 || pType == PlanetType.RadarJam3)
                {
                    Rpc.Send<P_getTargetAroundJammer>("getTargetAroundJammer", Json.ToJsonString( new object[]{ _planetInfo.planet_id}),
                        (dataResult) =>
                        {
                            // The reply's count times 60 is added to the base time; with a base of
                            // 300 and a count of 2, the shown time is built from 420.
                            _txtReachTime.text = string.Format(Lang.Get("航行时间: {0}"), WorldUtils.CountTime(reachTime + dataResult.count * 60)); //最终传送时间=电磁干扰时间+路程时间
                        });    
                }
            }
        }
        else
        {
            _txtReachTime.text = Lang.Get("无舰队可达");
        }

        // _txtPower is optional. When present it is hidden first and only shown by the branches
        // that set it active again. This switch classifies by land_type, unlike the coordinate
        // switch below, which uses GetPlanetType().
        if (_txtPower != null)
        {
            _txtPower.gameObject.SetActive(false);
            switch (PlanetTypeID.GetPlanetType(_planetInfo.land_type))
            {
                
              case PlanetType.Res :
                  _txtPower.text = "";
                  _txtPowerDesc.text = "";
                    break;
                
               case PlanetType.Player:
                   if (_planetInfo.ai_npc_type == 5)
                   {
                       _txtPower.gameObject.SetActive(true);
                       _txtPower.text = Lang.Get("击败奖励：{0}*{1}", Cfg.Item.GetItemName(70060), 160);        
                       _txtPowerDesc.text = "";
                   }
                   else
                   {
                       _txtPower.text = "";
                       _txtPowerDesc.text = "";
                   }
                   
                   break;
               case PlanetType.Pirate:
               case PlanetType.WorldBossWeakServant: 
               case PlanetType.WorldBossNormalServant:
               case PlanetType.WorldBossGrandServant:
               case PlanetType.StarSpawn:
                   _txtPower.text = "";
                   _txtPowerDesc.text = "";
                   break;
               case PlanetType.WanderRobot:
                   _txtPower.gameObject.SetActive(true);
                   var drops = GlobalUtils.ParseItem(Cfg.Wild.GetWanderRobotDropItemStr(_planetInfo.land_lv));
                   // Only the first parsed drop is shown, with its own count.
                   _txtPower.text = Lang.Get("击败奖励：{0}*{1}", Cfg.Item.GetItemName(drops[0].id), drops[0].count);
                   _txtPowerDesc.text = "";
                   break;
              default :
                  // Recommended power is upower times 1.25, rounded up: 1000 gives 1250, and 999
                  // gives 1249 because 1248.75 rounds up.
                  _txtPower.text = string.Format(Lang.Get("推荐战力: {0}"), Mathf.CeilToInt(_planetInfo.upower * 1.25f));
                  _txtPowerDesc.text = "";
                 break;
            }
        }

        // For the listed planet types the coordinate text gets a hyperlink handler; for all other
        // types existing handlers are removed, so a reused panel does not keep a stale link.
        if (!string.IsNullOrEmpty(_textPos.text))
        {
            switch (_planetInfo.GetPlanetType())
            {
                case PlanetType.Player:
                case PlanetType.Pirate:
                case PlanetType.Res:
                case PlanetType.NPC:
                case PlanetType.PirateLegend:
                case PlanetType.Asteroid:
                case PlanetType.DeadStar:
                case PlanetType.Moon:
                case PlanetType.WorldBossWeakServant:
                case PlanetType.WorldBossNormalServant:
                case PlanetType.WorldBossGrandServant:
                case PlanetType.StarSpawn:
                case PlanetType.LimitTimeLocation:
                    SetCoordToTalk(true);
                    break;
                default:
                    SetCoordToTalk(false);
                    break;
            }
        }
    }

    private void SetCoordToTalk(bool openSwitch)
    {
        if (openSwitch)
        {
            _textPos.SetHyperlinkCallback((text, url) =>
           {
               // Expects a link split on '|' with at least five fields, where fields 3 and 4 parse
               // as integers; these become the coordinate passed to the talk dialog.
               var urls = url.Split('|');
               Vector2 pos = new Vector2(int.Parse(urls[3]), int.Parse(urls[4]));
               DialogManager.Show<_D_Talk>().OnShowWithCoord(pos);
           });
        }
        else
        {
            _textPos.RemoveAllHyperlinkCallback();
        }

    }
    
    public virtual void CleanInfo()
    {
        // Leaves the coordinate prefix with an empty value and pauses the protection countdown so
        // it stops updating.
        _textPos.text = string.Format(Lang.Get("坐标: {0}"), "");
        _txt_time.Pause();
    }

}
