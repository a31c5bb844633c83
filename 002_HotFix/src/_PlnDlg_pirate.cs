/*
 * Planet page for pirates and other wild targets. It labels and places the attack button by land
 * type and league, and loads the drop list for wild types from the server. It routes the attack
 * click to the fleet dialog entry point that matches the target. If the drop request fails, the
 * page closes and an alert offers to steer the map to the next pirate.
 */
using UnityEngine.UI;
using UnityEngine;

public class _PlnDlg_pirate : _PlanetPage
{
    private Button _btnAtk;
    private _PlnItemMod _itemMod;
    private Button _btnQuit;

    public override void Init(GameObject obj, _D_Top_Star a)
    {
        base.Init(obj, a);
        _btnAtk = UI.Get<Button>("_btnAtk");
        // The item module is attached at runtime and initialised with 5 before any production is
        // shown.
        _itemMod = UI.GetGO("_itemMod").AddBehaviour<_PlnItemMod>();
        _itemMod.Init(5);
        _btnQuit = UI.Get<Button>("_btnQuit");
        _btnQuit.onClick.AddListener(delegate ()
        {
            Close();
        });
    }

    public override void SetFunction()
    {
        // Land type 602 uses a different button label from every other type.
        if (GetPlanetInfo().land_type == 602)
        {
            _btnAtk.GetComponentInChildren<Text>().text = Lang.Get("救援");
        }
        else
        {
            _btnAtk.GetComponentInChildren<Text>().text = Lang.Get("进攻");
        }
        _itemMod.ShowProduction("", 0);

        // For land type 601 held by the player's league, the attack button is hidden and quit
        // moves to the centre. Otherwise quit sits 84 units to the left, beside attack.
        if (GetPlanetInfo().land_type == 601 && Singleton<PlayerInfo>.Instance.IsMyLeague(GetPlanetInfo().league_id, false))
        {
            _btnAtk.gameObject.SetActive(false);
            _btnQuit.transform.localPosition = new Vector3(0f, 0f, 0f);
        }
        else
        {
            _btnAtk.gameObject.SetActive(true);
            _btnQuit.transform.localPosition = new Vector3(-84f, 0f, 0f);
        }
        ExposedUI.Expose(new S_WorldAtkBtn(_btnAtk, GetPlanetInfo().land_type, GetPlanetInfo().land_lv));


        int _type = GetPlanetInfo().land_type;
        // Types below 600, plus the remnant, fission and wander robot kinds, ask the server for
        // their drop list before the detail panel appears.
        if (_type < 600 ||
            PlanetTypeID.IsRemnant(_type) ||
            PlanetTypeID.IsFission(_type) ||
            PlanetTypeID.IsWanderRobot(_type))
        {
            Rpc.Send<string>("getWildDropInfo",
                Json.ToJsonString(GetPlanetInfo().land_type, GetPlanetInfo().land_lv, GetPlanetInfo().planet_id),
                delegate (string data)
                {
                    _itemMod.ShowProduction(data, 0);
                    ShowDetail(true);
                },
                delegate (string errorMsg)
                {
                    // On failure the page broadcasts the planet id, shows an alert whose button
                    // searches for the next pirate, and closes itself at once; the alert outlives
                    // the page.
                    EventCenter.Instance.GetWildDropInfoFailire.Broadcast(GetPlanetInfo().planet_id);
                    Alert.Ok(Lang.Get("报告指挥官,狡猾的海盗刚刚逃离,请立即追击"))
                        .SetButtonText(Lang.Get("追击海盗")).SetCallback(delegate ()
                        {
                            Uinfo.Instance.MapSearch.GetNextPiratePos(delegate (P_WorldUnitInfo_sim pdata)
                            {
                                // A null result means no pirate was found. The message names the
                                // target level when one is set.
                                if (pdata == null)
                                {
                                    int lv = Uinfo.Instance.MapSearch.TargetPariteLevel;
                                    if (lv > 0)
                                    {
                                        Alert.Ok(Lang.Get("当前区域没有{0}级海盗", lv));
                                    }
                                    else
                                    {
                                        Alert.Ok(Lang.Get("附近没有海盗"));
                                    }
                                    return;
                                }
                                if (pdata.planet_id != 0)
                                    WorldTrigger.Inst.SetNextTargetPos(pdata.planet_id);
                            }, false);
                        });
                    Close();
                }, true, false, 0);
        }
        else if (GetPlanetInfo().ai_npc_type == 5)
        {
            ShowDetail(true);
        }
        else
        {
            // Other types show a fixed production string without a server call.
            _itemMod.ShowProduction("301|1", 0);
            ShowDetail(true);
        }
        // The attack sprite reflects whether a fleet is free and no long protection is still
        // running past the current server time.
        WorldUtils.SetAtkButtonSprite(_btnAtk, Singleton<WorldFleetInfo>.Instance.CheckFleetFree() && !(GetPlanetInfo().longProtectTime > TimeManager.ServerTimestamp));
    }

    public override void SetButtonClick()
    {
        base.SetButtonClick();
        this._btnAtk.onClick.AddListener(delegate ()
        {
            if (GetPlanetInfo().GetPlanetType() == PlanetType.Pirate)
            {
                // Regular pirates are checked against the highest level the player may attack and
                // against the daily kill cap before the fleet dialog opens.
                if (GetPlanetInfo().land_lv > WorldUtils.Inst.GetEnableAttackPritateLv())
                {
                    Alert.Ok(Lang.Get("不可冒进,先击败{0}级海盗吧。", WorldUtils.Inst.GetEnableAttackPritateLv()));
                    return;
                }
                if (Uinfo.Instance.DailyAction.Info.daily_pirate_count >= Uinfo.Instance.DailyAction.Info.daily_priates_max)
                {
                    Alert.Ok(Lang.Get("今日击杀海盗数量已到上限"));
                    return;
                }
                else
                {
                    DialogManager.Show<_D_FleetAction_base>().OnShow(GetPlanetInfo());
                    Close();
                }
            }
            else if (GetPlanetInfo().ai_npc_type == 5)
            {
                // NPC type 5 opens the fleet dialog through its own aurora pirate entry point.
                DialogManager.Show<_D_FleetAction_base>().OnShowAttackAuroraPirate(GetPlanetInfo());
                Close();
            }
            else
            {
                DialogManager.Show<_D_FleetAction_base>().OnShow(GetPlanetInfo());
                Close();
            }
        }
        );
    }
}
