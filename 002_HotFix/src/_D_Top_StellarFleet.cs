/*
 * Shows a non-fullscreen panel for one contested planet with its defending fleets, its level, name
 * and coordinates, and its total defending soldiers. OnShow must run first because it stores the
 * planet that the command button and both event listeners read. The team-refresh event rebuilds
 * the whole list, while the war-situation event only rewrites the soldier total.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

class _D_Top_StellarFleet : Dialog
{
    Button _btnClose;
    Image _icon;
    JDText _textName;
    JDText _textCoord;
    JDText _textSoldier;

    Button _btnCommand;

    ListView _fleetList;

    P_WorldUnitInfo _planetInfo;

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

        _fleetList = ListView.Create<_StellarFleetItem>(transform.Find("Main/Main/ScrollView"));
    }

    protected override void OnCreate()
    {
        _btnClose.onClick.AddListener(Close);

        // Opens the fleet action dialog for the stored planet, then closes the stellar panel and
        // this dialog itself.
        _btnCommand.onClick.AddListener(() =>
        {
            DialogManager.Show<_D_FleetAction_PlanetContend>().OnShow(_planetInfo, 2);
            DialogManager.CloseDialog<_D_StellarPanel>();
            DialogManager.CloseDialog<_D_Top_StellarFleet>();
        });

        // The IsShowing guard stops a hidden dialog from redrawing; re-running OnShow with the
        // stored planet rebuilds both the list and the texts.
        EventCenter.Instance.PlanetContendTeamRefresh.AddListener(() =>
        {
            if (IsShowing)
            {
                OnShow(_planetInfo);
            }
        });

        // The total is updated whatever planet id the event carries, because UpdateTotalHp always
        // reads the stored planet.
        EventCenter.Instance.PlanetContendWarSituationUpdate.AddListener(planetId =>
        {
            if (IsShowing)
            {
                UpdateTotalHp();
            }
        });
    }

    public void OnShow(P_WorldUnitInfo planetInfo)
    {
        _planetInfo = planetInfo;

        var datas = Singleton<PlanetContendBattle>.Instance.GetContendFleets(_planetInfo.planet_id);

        // The list is cleared before refilling so that repeated calls from the refresh event do
        // not stack old items.
        _fleetList.Clear();

        var fleetCount = 0;
        for (int i = 0; i < datas.Count; i++)
        {
            P_PlanetContendTeam info = datas[i];

            // Only teams whose b_status equals DefendTeam are listed, and every other contend
            // fleet is skipped.
            if (info.b_status != (int)BelongType.DefendTeam) continue;
            fleetCount++;
            _fleetList.AddItem<_StellarFleetItem>()
                .Refresh(_planetInfo, info);
        }

        _textName.text = Lang.Get("Lv.{0} {1}", planetInfo.land_lv, planetInfo.planet_name2);
        _textCoord.text = Lang.Get("坐标: {0}", WorldPositionCul.PlanetId_to_WorldPos_String(planetInfo.planet_id));
        UpdateTotalHp();
    }

    void UpdateTotalHp()
    {
        var ws = Singleton<PlanetContendBattle>.Instance.GetWarSituation(_planetInfo.planet_id);
        // The shown total is the war situation's def_soldier, not a sum over the listed fleets.
        long totalHp = ws.def_soldier;
        _textSoldier.text = Lang.Get("当前总兵力：<Color={1}>{0}</Color>", GLobal.NumFormat(totalHp), "#00ccffff");
    }
}
