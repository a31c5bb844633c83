/*
 * Shows the garrison teams stationed on one world unit and lets the player send a fleet there or
 * retreat their own teams. OnShow stores the unit info, fills the header and asks SeasonBattle for
 * garrison data, which RefreshTeams turns into one MStationGrarrisonItem per team plus a total of
 * their hp. Two subscriptions set up in OnCreate reload the view: push 2626 reruns OnShow, and a
 * world-unit change for the same planet either closes the dialog or rechecks the station status.
 * Both handlers read _planetInfo, so OnShow must have run before they fire.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

class _D_MStationGarrison : Dialog
{
    private Button _btnClose;
    private Image _icon;
    private JDText _textName;
    private JDText _textCoord;
    private JDText _textSoldier;
    private Button _btnCommand;
    private ListView _fleetList;
    
    /// <summary>
    /// Set only by OnShow; read by the command button, both event handlers and each row's Refresh.
    /// </summary>
    private P_WorldUnitInfo _planetInfo;

    public override bool IsFullScreen()
    {
        return false;
    }

    protected override void InitRef()
    {
        _btnClose = transform.Find<Button>("CloseButton");
        _icon = transform.Find<Image>("Main/Main/Inf/Image/Image2");
        _textName = transform.Find<JDText>("Main/Main/Inf/TextLvAndName");
        _textCoord = transform.Find<JDText>("Main/Main/Inf/TextCoord");
        _textSoldier = transform.Find<JDText>("Main/Main/Inf/TextSoldier");
        _btnCommand = transform.Find<Button>("Main/Button/BtnCommand");
        _fleetList = ListView.Create<MStationGrarrisonItem>(transform.Find("Main/Main/ScrollView"));
    }

    protected override void OnCreate()
    {
        _btnClose.onClick.AddListener(Close);
        // Opens the fleet action dialog in garrison mode for the current unit, then closes this
        // one.
        _btnCommand.onClick.AddListener(() =>
        {
            DialogManager.Show<_D_FleetAction_base>().OnShowGarrison(_planetInfo);
            Close();
        });
        AddPushEvent(2626, (code, data) =>
        {
            if (IsShowing == false)
            {
                return;
            }

            // The push data must parse as an int, otherwise it throws with the raw data in the
            // message. The parsed value is only checked, never used; the handler just reloads
            // through OnShow.
            int status = 0;
            bool b = int.TryParse(data, out status);
            if (b == false)
            {
                throw new Exception("2626 push data format wrong " + data);
            }    
            OnShow(_planetInfo);
        });
        this.AddEvent<int, P_WorldUnitInfo>(EventCenter.Instance.WorldUnitInfoChange, (planetId, info) =>
        {
            if (IsShowing == false)
            {
                return;
            }
            if (planetId != _planetInfo.planet_id)
            {
                return;
            }

            // A null info for this planet closes the dialog instead of refreshing it.
            if (info == null)
            {
                Close();
                return;
            }
            
            RefreshMStationInfo(planetId);
        });
    }

    /// <summary>
    /// Requests the station state asynchronously. Status 6 leaves the dialog as it is; any other
    /// status shows an OK alert whose button closes both the alert and this dialog. The IsShowing
    /// check drops replies that arrive after the dialog was hidden.
    /// </summary>
    private void RefreshMStationInfo(int planetId)
    {
        Singleton<SeasonBattle>.Instance.GetMStationInfo(planetId, (P_MStation data) =>
        {
            if (IsShowing == false)
            {
                return;
            }
            if (data.status == 6)
            {
                return;
            }

            _AlertOk alert = Alert.Ok(Lang.Get("海盗入侵已结束"));
            alert.SetCallback(() =>
            {
                alert.Close();
                Close();
            });
        });
    }

    public void OnShow(P_WorldUnitInfo planetInfo)
    {
        _planetInfo = planetInfo;
        _textName.text = planetInfo.planet_name2;
        _textCoord.text = Lang.Get("坐标: {0}", WorldPositionCul.PlanetId_to_WorldPos_String(planetInfo.planet_id));
        _icon.sprite = WorldUtils.GetPlanetIcon(planetInfo.land_type, planetInfo.land_lv, planetInfo.league_id, planetInfo.planet_id);
        // The list is cleared at once so that rows from a previous unit do not linger while the
        // garrison request is pending.
        _fleetList.Clear();
        
        Singleton<SeasonBattle>.Instance.GetGarrisonInfo(planetInfo.planet_id, RefreshTeams);
    }

    /// <summary>
    /// Rebuilds the list from scratch and scrolls it to the top. The header total is the sum of
    /// each team's hp: teams with 120 and 300 show 420, and an empty list shows 0.
    /// </summary>
    private void RefreshTeams(List<P_GrrisonTeam> teams)
    {
        int totalSoldier = 0;
        
        _fleetList.ScrollRect.verticalNormalizedPosition = 1;
        _fleetList.Clear();
        for (int i = 0; i < teams.Count; i++)
        {
            P_GrrisonTeam info = teams[i];
            _fleetList.AddItem<MStationGrarrisonItem>().Refresh(_planetInfo, info);
            totalSoldier += info.hp;
        }
        _textSoldier.text = Lang.Get("当前总兵力：<Color={1}>{0}</Color>", totalSoldier, "#00ccffff");
    }
    
    /// <summary>
    /// Row for one garrison team. It keeps the unit and the team so that its retreat button can
    /// send both ids.
    /// </summary>
    public class MStationGrarrisonItem : ListItem
    {
        private Text _textFleetName;
        private Text _textSoldier;
        private Text _userName;
        private Button _btnBack;
        
        private P_GrrisonTeam _info;
        private P_WorldUnitInfo _planetInfo;

        public override void OnCreate()
        {
            _textFleetName = transform.Find<Text>("TextName");
            _textSoldier = transform.Find<Text>("TextRobot");
            _userName = transform.Find<Text>("Text_userName");
            _btnBack = transform.Find<Button>("BtnBack");
            _btnBack.onClick.AddListener(() =>
            {
                Singleton<SeasonBattle>.Instance.RetreatTeam(_planetInfo.planet_id, _info.team_id);
            });
        }

        public void Refresh(P_WorldUnitInfo planetInfo, P_GrrisonTeam info)
        {
            _info = info;
            _planetInfo = planetInfo;
            // The retreat button is shown only on teams whose uid matches the current user.
            _btnBack.gameObject.SetActive(_info.uid == User.Uid);
            // my fleet
            if (_info.uid == User.Uid)
            {
                // The player's own teams use the custom name from ShipYardInfo; other teams use a
                // default name built from the team id.
                _textFleetName.text = Singleton<ShipYardInfo>.Instance.GetTeamCustomName(info.team_id);
            }
            else
            {
                _textFleetName.text = GameText.GetFleetCustomDefaultName(_info.team_id);
            }
            _textSoldier.text = GLobal.NumFormat(info.hp);
            _userName.text = info.uname;
        }
    }
}
