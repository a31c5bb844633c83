/*
 * A list row for one fleet in a planet-contend battle, showing its name, soldiers against maximum,
 * and supply and recall buttons. Refresh stores the planet and fleet data that both buttons and
 * the timer tick read, so it must run before either. Both buttons send DoContendFleetCommand with
 * the fleet's team id, using code 3 for supply and 4 for recall; after supply, soldier info is
 * refreshed. A per-second tick replaces the supply button with a countdown while the fleet is
 * cooling.
 */
using UnityEngine.UI;
using UnityEngine;

public class _StellarFleetItem : ListItem
{
    private JDText _textFleetName;
    private JDText _textSoldier;
    private Button _btnSupply;
    private Button _btnBack;
    private JDText _textCoolingTime;

    private P_WorldUnitInfo _planetInfo;
    private P_PlanetContendTeam _contendFleetInfo;

    public override void OnCreate()
    {
        _textFleetName = transform.Find<JDText>("TextName");
        _textSoldier = transform.Find<JDText>("TextRobot");
        _btnSupply = transform.Find<Button>("BtnApply");
        _btnBack = transform.Find<Button>("BtnBack");
        _textCoolingTime = transform.Find<JDText>("TextCoolingTime");

        _btnSupply.onClick.AddListener(() =>
        {
            Singleton<PlanetContendBattle>.Instance.DoContendFleetCommand(_planetInfo.planet_id, _contendFleetInfo.castle_id, 3, _planetInfo.land_type, _contendFleetInfo.team_id.ToString(),
                () =>
                {
                    Singleton<SoldierInfo>.Instance.Refresh(null);
                });
        });

        _btnBack.onClick.AddListener(() =>
        {
            Singleton<PlanetContendBattle>.Instance.DoContendFleetCommand(_planetInfo.planet_id, _contendFleetInfo.castle_id, 4, _planetInfo.land_type, _contendFleetInfo.team_id.ToString(),
                () =>
                {
                });
        });

        // The subscription is removed once the row is destroyed (OnDestroy).
        // The dialog check below limits the work.
        TimeManager.Instance.TimePassSecond += UpdateCoolingTime;
    }

    public override void OnDestroy()
    {
        base.OnDestroy();
        TimeManager.Instance.TimePassSecond -= UpdateCoolingTime;
    }

    public void Refresh(P_WorldUnitInfo planetInfo, P_PlanetContendTeam contendFleetInfo)
    {
        _planetInfo = planetInfo;
        _contendFleetInfo = contendFleetInfo;

        _textFleetName.text = Singleton<ShipYardInfo>.Instance.GetTeamCustomName(contendFleetInfo.team_id);
        int maxSoldier = contendFleetInfo.hp_max;
        // The count is green when soldiers reach the maximum and orange otherwise; for 800 of 1000
        // the text is orange.
        _textSoldier.text = string.Format("<color={2}>{0}</color>/{1}", GLobal.NumFormat(contendFleetInfo.soldier), GLobal.NumFormat(maxSoldier), contendFleetInfo.soldier >= maxSoldier ? "#00FF33" : "#ec5e01");
        // Supply is clickable only below maximum, e.g. at 800 of 1000 but not at 1000 of 1000.
        _btnSupply.interactable = maxSoldier > contendFleetInfo.soldier;
    }

    private void UpdateCoolingTime(long ts)
    {
        if (!DialogManager.IsDialogShown<_D_Top_StellarFleet>())
        {
            return;
        }
        // A cooling time at or before server time shows the supply button; a later one hides it
        // and shows the remaining time in brackets.
        if (_contendFleetInfo.cooling_ts <= TimeManager.ServerTimestamp)
        {
            _btnSupply.gameObject.SetActive(true);
            _textCoolingTime.gameObject.SetActive(false);
        }
        else
        {
            _btnSupply.gameObject.SetActive(false);
            _textCoolingTime.gameObject.SetActive(true);
            _textCoolingTime.text = string.Format("[{0}]", GLobal.TimeFormat(_contendFleetInfo.cooling_ts - TimeManager.ServerTimestamp, false));
        }
    }
}
