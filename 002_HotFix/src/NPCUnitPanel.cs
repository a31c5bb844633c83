/*
 * Drives the UI over NPC-type planets: a production widget, a large join-battle button and, by
 * planet type, a state flag, a contend situation view or a circle ruins view. Load creates the
 * production widget and the battle button once. RefreshInfo first hides every optional view, then
 * shows the one that matches npcPlanetType or planetType, and finally updates the battle button
 * and lays out the top buttons. Load must have run before RefreshInfo, since the branches use
 * _myNpcPlanetPrdc and _btnJoinBattleLarge without null checks.
 */
using UnityEngine;
using UnityEngine.UI;

public class NPCUnitPanel : UnitPanel
{
    private _NpcPlanetPrdc _myNpcPlanetPrdc;

    private Button _btnJoinBattleLarge;

    private _StateFlag _rottenPlanetFlag;

    private _PlanetContendWarSituation _contendSituation;

    private _2108CircleRuinsWarSituation _circleRuinsSituation;

    private Transform _circleRuinsRoot;

    /// <summary>
    /// CheckNPCtopButton fills only slots 0 and 1; slot 2 stays null and SetButtonPosition skips
    /// it.
    /// </summary>
    private readonly Button[] _btnList = new Button[3];

    /// <summary>
    /// Only active buttons take a slot. With both active, total is 2 and they land at x -9 and 9;
    /// with one, at x 0; y is always 12.
    /// </summary>
    private void CheckNPCtopButton()
    {
        _btnList[0] = ((_myNpcPlanetPrdc != null && _myNpcPlanetPrdc.TopButtonNormal.gameObject.activeSelf) ? _myNpcPlanetPrdc.TopButtonNormal : null);
        _btnList[1] = ((_btnJoinBattleLarge.gameObject.activeSelf) ? _btnJoinBattleLarge : null);
        SetButtonPosition(_btnList, delegate(int total, int index)
        {
            if (total == 3)
            {
                return new Vector3(-7f * (total - 1) + 14f * index, 12f, 0f);
            }
            return new Vector3(-9f * (total - 1) + 18f * index, 12f, 0f);
        });
    }

    private void LoadNpcUI()
    {
        if (_myNpcPlanetPrdc == null)
        {
            _myNpcPlanetPrdc = new _NpcPlanetPrdc();
            // CheckNPCtopButton is handed to the widget as a callback, and the widget is
            // registered for worldUnit's updates.
            _myNpcPlanetPrdc.InitUI(GetPlanetUIObj("NpcPlanetPrdc").GetComponent<ObjectGroup>(), GetPlanetUIObj("Button_NpcHarvest0").GetComponent<Button>(), CheckNPCtopButton);
            worldUnit.AddUpdateItem(_myNpcPlanetPrdc);
        }
        if (_btnJoinBattleLarge == null)
        {
            _btnJoinBattleLarge = GetPlanetUIObj("Button_UnderAttack").GetComponent<Button>();
            _btnJoinBattleLarge.transform.localScale = new Vector3(0.1f, 0.1f, 0.1f);
            _btnJoinBattleLarge.transform.localPosition = new Vector3(0f, 12f, 0f);
            _btnJoinBattleLarge.onClick.AddListener(delegate
            {
                // The join dialog opens only if the player's state equals the planet's state or
                // WorldUtils.CheckAtkLeague accepts the player's state against atk_league.
                if (_planetInfo.state == Uinfo.Instance.Player.Info.ustate || WorldUtils.CheckAtkLeague(_planetInfo.atk_league, Uinfo.Instance.Player.Info.ustate))
                {
                    JDDebug.Dump(_planetInfo);
                    DialogManager.Show<_D_JoinBattle>().OnShow(_planetInfo);
                }
            });
        }
    }

    public override void Load()
    {
        LoadNpcUI();
    }

    public override void RefreshInfo(P_WorldUnitInfo info, PlanetType planetType, PlanetType npcPlanetType)
    {
        base.RefreshInfo(info, planetType, npcPlanetType);
        // Every optional view is hidden first, so a panel refreshed with a different planet type
        // does not keep showing the previous one.
        if (_rottenPlanetFlag != null)
        {
            _rottenPlanetFlag.SetActive(active: false);
        }
        if (_contendSituation != null)
        {
            _contendSituation.Hide();
        }
        if (_circleRuinsRoot != null)
        {
            _circleRuinsRoot.gameObject.SetActive(false);
        }
        if (npcPlanetType == PlanetType.NPC_Huang)
        {
            // At BHB step 1 the production widget is hidden instead of filled.
            if (_BHB_STATUS.Inst.GetStep() == 1)
            {
                _myNpcPlanetPrdc.HideAll();
            }
            else
            {
                _myNpcPlanetPrdc.SetInfo(_planetInfo);
            }
        }
        else if (npcPlanetType == PlanetType.RottenPlanet)
        {
            _myNpcPlanetPrdc.HideAll();
            // The flag object is created the first time a rotten planet is shown and reused
            // afterwards.
            if (_rottenPlanetFlag == null)
            {
                GameObject planetUIObj = GetPlanetUIObj("IconFlag");
                _rottenPlanetFlag = new _StateFlag(planetUIObj.GetComponent<RectTransform>());
                planetUIObj.transform.localPosition = new Vector3(-11f, 18f, 0f);
            }
            _rottenPlanetFlag.SetActive(active: true);
            _rottenPlanetFlag.SetState(_planetInfo.corrosion_castle_state, showLeagueName: false, default(Color), 22);
        }
        else if (planetType == PlanetType.CircularRuins)
        {
            _myNpcPlanetPrdc.HideAll();
            if (_circleRuinsSituation == null)
            {
                _circleRuinsRoot = GetPlanetUIObj("CircleRuinsSituationRoot").transform;
                _circleRuinsSituation = new _2108CircleRuinsWarSituation(_circleRuinsRoot);
            }
            _circleRuinsRoot.gameObject.SetActive(true);
            _circleRuinsSituation.Refresh(_planetInfo);
        }
        else
        {
            _myNpcPlanetPrdc.SetInfo(_planetInfo);
            // The contend view is only refreshed while the contend battle is active; otherwise it
            // stays hidden from the reset above.
            if (Singleton<PlanetContendBattle>.Instance.IsPlanetContendActive())
            {
                if (_contendSituation == null)
                {
                    _contendSituation = new _PlanetContendWarSituation(GetPlanetUIObj("ContendSituationRoot").transform);
                }
                _contendSituation.Refresh(_planetInfo);
            }
        }
        // CheckAttack runs before CheckNPCtopButton because the layout reads the battle button's
        // activeSelf.
        CheckAttack(_btnJoinBattleLarge);
        CheckNPCtopButton();
    }
}
