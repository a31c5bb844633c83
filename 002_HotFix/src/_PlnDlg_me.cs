/*
 * Drives the info panel for one of the player's own bases. Init looks up the widgets and wires the
 * base-summon button, SetButtonClick wires the other buttons, and SetFunction picks which buttons
 * show for the planet type and then lays them out with SortButtonPos. ShowCallTeleport fetches
 * summon data asynchronously, so its reply handler rewrites the count text and runs SortButtonPos
 * again after SetFunction has finished. Update, the IUpdate member, replaces the office text with
 * the remaining broadcast time while sms_ets is later than server time. Every handler reads the
 * planet through GetPlanetInfo when it runs instead of keeping a copy.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

// 我的星球
public class _PlnDlg_me : _PlanetPage_player, IUpdate
{
    private Button _btnCallAllies;   //基地召唤
    private Button _btnBroadCall;    //广播召唤
    private Button _btnGoin;
    private Button _btnDefense;      //增援
    private Button _btnTeleportTo;   //传送/迁移
    private Text _textOffice;        //官职名字
    private Text _textCallCount;    //现在基地召唤次数

    public override void Init(GameObject obj, _D_Top_Star a)
    {
        base.Init(obj, a);
        _btnGoin = UI.Get<Button>("_btnGoin");
        _btnDefense = UI.Get<Button>("_btnDefense");

        _btnCallAllies = UI.Get<Button>("_btnCallAllies");
        _btnBroadCall = UI.Get<Button>("_btnBroadCall");

        // The teleport button is inside the _infoMod group rather than directly under the panel,
        // so it is fetched through that group.
        _btnTeleportTo = UI.Get<ObjectGroup>("_infoMod").Get<Button>("_btnTeleportTo");

        // With the summon button hidden, defense at -84 and enter at 84 give a two-slot layout
        // until SortButtonPos recomputes positions.
        _btnCallAllies.gameObject.SetActive(false);
        _btnDefense.transform.localPosition = new Vector3(-84, 0, 0);
        _btnGoin.transform.localPosition = new Vector3(84, 0, 0);

        _textOffice = UI.Get<Text>("_textOffice");
        _textCallCount = UI.Get<Text>("_textCallCount");

        _btnCallAllies.onClick.AddListener(() =>
        {
            // Players outside a league get an alert and no dialog.
            if (!Singleton<LeagueInfo>.Instance.IsInLeague())
            {
                Alert.Ok(Lang.Get("当前功能需先加入联盟方可使用"));
                return;
            }

            // Player-type bases always open the summon dialog; other base types also need remain
            // 30001 to be usable, the same check SetFunction uses to show this button on a
            // DeadStar.
            if (GetPlanetInfo().GetPlanetType() == PlanetType.Player)
            {
                Close();
                DialogManager.Show<_D_CallAllies>().OnShow(GetPlanetInfo());
            }
            else
            {
                if (Singleton<RemainsInfo>.Instance.IsRemainCanUse(30001))
                {
                    Close();
                    DialogManager.Show<_D_CallAllies>().OnShow(GetPlanetInfo());
                }
                else
                {
                    Alert.Ok(Lang.Get("星海奇观，分基地召唤功能暂不可用"));
                }
            }
        });
    }

    /// <summary>
    /// Maps the planet type to a scene name. Asteroid, Moon and DeadStar have their own scenes, and
    /// every other type, Player included, falls back to "City". The panel closes after the switch
    /// is requested.
    /// </summary>
    private void GotoBase()
    {
        switch (GetPlanetInfo().GetPlanetType())
        {
            case PlanetType.Asteroid:
                _GameSceneManager.Instance.SwitchScene("Asteroid");
                break;
            case PlanetType.Moon:
                _GameSceneManager.Instance.SwitchScene("Moon");
                break;
            case PlanetType.DeadStar:
                _GameSceneManager.Instance.SwitchScene("DeadStar");
                break;
            default:
                _GameSceneManager.Instance.SwitchScene("City");
                break;
        }

        Close();
    }

    public override void SetButtonClick()
    {
        base.SetButtonClick();

        _btnGoin.onClick.AddListener(GotoBase);

        _btnDefense.onClick.AddListener(() =>
        {
            DialogManager.Show<_D_Reinforce>().OnShow(GetPlanetInfo());
            Close();
        });

        _btnBroadCall.onClick.AddListener(() =>
        {
            MessageManager.Show(Lang.Get("信息已发送"));
            // Only land_type is sent and the reply is ignored; the "sent" message appears before
            // the RPC completes.
            Rpc.Send<P_None>("sendSummonsToChat",
                       Json.ToJsonString(GetPlanetInfo().land_type), data => { });
        });
        _btnTeleportTo.onClick.AddListener(() =>
        {
            // The move costs 5 of item 11000. The bag count is cast to int before the comparison;
            // with 3 in the bag the alert reads 3/5 and nothing is sent.
            P_Item needItem = new P_Item();
            needItem.id = 11000;
            needItem.count = 5;
            int number = (int)Uinfo.Instance.Bag.GetItemCount(needItem.id);
            if (number >= needItem.count)
            {
                _AlertYesNo diae = Alert.YesNo(string.Format(Lang.Get("将{0}迁移到当前位置附近，消耗{1}"), GameText.GetBaseName(BaseType.MainBase), string.Format("{0}x{1}", Cfg.Item.GetItemName(needItem.id), needItem.count)));
                // The move runs only on yes and receives the item along with the planet id.
                diae.SetYesCallback(() =>
                {
                    diae.Close();
                    WorldUtils.Inst.MoveMainBaseToMoonBase(GetPlanetInfo().planet_id, needItem);
                    Close();
                });
            }
            else
            {
                Alert.Ok(string.Format(Lang.Get("{0}数量不足{1}/{2}"), Cfg.Item.GetItemName(needItem.id), number, needItem.count));
            }
        });
    }

    public override void SetFunction()
    {
        base.SetFunction();

        // Both summon buttons start hidden. The cases below can show CallAllies again; BroadCall
        // is shown only by the ShowCallTeleport reply.
        _btnCallAllies.gameObject.SetActive(false);
        _btnBroadCall.gameObject.SetActive(false);

        switch (GetPlanetInfo().GetPlanetType())
        {
            // Asteroid and Moon only get the teleport check. DeadStar also fetches summon data and
            // shows CallAllies when remain 30001 is usable. Player hides teleport and shows
            // CallAllies at map step 50 or more when uchief is above 0. Any other type leaves the
            // buttons hidden.
            case PlanetType.Asteroid:
            case PlanetType.Moon:
                ShowBtnTeleport();
                break;
            case PlanetType.DeadStar:
                ShowBtnTeleport();
                ShowCallTeleport();
                {
                    bool is_open = Singleton<RemainsInfo>.Instance.IsRemainCanUse(30001);
                    _btnCallAllies.gameObject.SetActive(is_open);
                }
                break;
            case PlanetType.Player:
                ShowCallTeleport();
                _btnTeleportTo.gameObject.SetActive(false);
                if (WorldUtils.Inst.GetMapStep() >= 50 && Uinfo.Instance.Player.Info.uchief > 0)
                {
                    _btnCallAllies.gameObject.SetActive(true);
                }
                break;
        }

        // Reinforce shows for any planet other than the main castle. For the castle it shows when
        // the wormhole check for the player's area passes with argument 2, or when an owned moon
        // base lies in the same area.
        _btnDefense.gameObject.SetActive(false);
        if (GetPlanetInfo().planet_id != Uinfo.Instance.Player.Info.castle_id)
        {
            _btnDefense.gameObject.SetActive(true);
        }
        else
        {
            var my_area = WorldPosition.GetPlayerAreaIndex();
            if (Singleton<WormHoleInfo>.Instance.CheckExistWormHoleThisArea(my_area, 2))
            {
                _btnDefense.gameObject.SetActive(true);
            }
            else
            {
                foreach (KeyValuePair<BaseType, int> item in Uinfo.Instance.Moon.MoonList)
                {
                    // Moon entries of 0 or less are not owned; the first match in the player's
                    // area is enough, so the loop stops there.
                    if(item.Value > 0)
                    {
                        if(WorldPositionCul.GetAreaIndex(item.Value) == my_area)
                        {
                            _btnDefense.gameObject.SetActive(true);
                            break;
                        }
                    }
                }
            }
        }

        // Layout uses the current visibility; the summon reply sorts again if BroadCall appears
        // later.
        SortButtonPos();
        _textCallCount.text = " ";
        _textOffice.text = "";
        _btnBroadCall.gameObject.SetActive(false);
        // uchief indexes ChiefName, so it must lie within that array. Update overwrites this text
        // while a broadcast is active.
        _textOffice.text = string.Format(Lang.Get("{0}: <Color={2}>{1}</Color>"),
                               Lang.Get("我的官职"),
                               Constans.ChiefName[Uinfo.Instance.Player.Info.uchief],
                               "#ffcc00ff");
    }

    /// <summary>
    /// The enter button is centred at 0 when CallAllies and defense are both hidden. When a summon
    /// button and defense are both visible, the three buttons sit at -142, 0 and 142; otherwise two
    /// slots at -84 and 84 are used. For example, CallAllies visible and defense hidden puts
    /// CallAllies at -84 and enter at 84. BroadCall always copies CallAllies' position, so the two
    /// share a slot.
    /// </summary>
    void SortButtonPos()
    {
        if (!_btnCallAllies.gameObject.activeSelf && !_btnDefense.gameObject.activeSelf)
        {
            _btnGoin.transform.localPosition = new Vector3(0, 0, 0);
        }
        else if (_btnCallAllies.gameObject.activeSelf || _btnBroadCall.gameObject.activeSelf)
        {
            if (_btnDefense.gameObject.activeSelf)
            {
                _btnDefense.transform.localPosition = new Vector3(0, 0, 0);
                _btnGoin.transform.localPosition = new Vector3(142, 0, 0);
                _btnCallAllies.transform.localPosition = new Vector3(-142, 0, 0);
            }
            else
            {
                _btnDefense.transform.localPosition = new Vector3(-84, 0, 0);
                _btnCallAllies.transform.localPosition = new Vector3(-84, 0, 0);
                _btnGoin.transform.localPosition = new Vector3(84, 0, 0);
            }
        }
        else
        {
            _btnDefense.transform.localPosition = new Vector3(-84, 0, 0);
            _btnCallAllies.transform.localPosition = new Vector3(-84, 0, 0);
            _btnGoin.transform.localPosition = new Vector3(84, 0, 0);
        }

        _btnBroadCall.transform.localPosition = _btnCallAllies.transform.localPosition;
    }

    private void ShowBtnTeleport()
    {
        // The planet id maps to a base type, which selects the teleport tech. A tech id of 0 or
        // less hides the button; otherwise the button shows only after that tech is finished.
        BaseType base_type = Uinfo.Instance.Moon.PlanetIDtoBaseType(GetPlanetInfo().planet_id);
        int tech_id = GameRules.TechID_TeleportToMoonBase[base_type];

        if (tech_id > 0)
        {
            _btnTeleportTo.gameObject.SetActive(Uinfo.Instance.Tech.HasFinished(tech_id));
        }
        else
        {
            _btnTeleportTo.gameObject.SetActive(false);
        }
    }

    private void ShowCallTeleport()
    {
        // Sends the uid and base index. While a broadcast is active, the text shows the remaining
        // slots: with max_players 10 and sms_count 3 it reads 7/10, and non-Player bases use
        // remain_max_count instead. With no active broadcast, a Player base shows
        // do_count/max_times for the day and other bases show nothing.
        Rpc.Send<P_SummonsInfo>("getSummonsInfo", Json.ToJsonString(User.Uid, GetPlanetInfo().GetBaseIndex()), SumData =>
        {
            if (GetPlanetInfo().sms_ets > TimeManager.ServerTimestamp)
            {
                _btnBroadCall.gameObject.SetActive(true);
                if (GetPlanetInfo().GetPlanetType() == PlanetType.Player)
                {
                    _textCallCount.text = string.Format(Lang.Get("{0}: <Color={3}>{1}/{2}</Color>"), new object[]
                    {
                            Lang.Get("本次召唤人数"),
                            SumData.max_players - GetPlanetInfo().sms_count,
                            SumData.max_players,
                            "#ffff66ff"
                    });
                }
                else
                {
                    _textCallCount.text = string.Format(Lang.Get("{0}: <Color={3}>{1}/{2}</Color>"), new object[]
                    {
                            Lang.Get("本次召唤人数"),
                            SumData.remain_max_count - GetPlanetInfo().sms_count,
                            SumData.remain_max_count,
                            "#ffff66ff"
                    });
                }
            }
            else
            {
                if (GetPlanetInfo().GetPlanetType() == PlanetType.Player)
                {
                    _textCallCount.text = string.Format(Lang.Get("{0}: <Color={3}>{1}/{2}</Color>"), new object[]
                    {
                            Lang.Get("每日召唤次数"),
                            SumData.do_count,
                            SumData.max_times,
                            "#00ff33ff"
                    });
                }
                else
                {
                    _textCallCount.text = "";
                }
            }

            // BroadCall may have just become visible, so the layout set by SetFunction is redone.
            SortButtonPos();
        });
    }

    // 广播持续时间
    public void Update()
    {
        // Writes nothing once the broadcast ends, so the last countdown text stays until
        // SetFunction runs again.
        if (GetPlanetInfo().sms_ets > TimeManager.ServerTimestamp)
        {
            _textOffice.text =
                    string.Format(Lang.Get("{0}: <Color={2}>{1}</Color>"), new object[]{
                            Lang.Get("本次召唤持续时间"),
                            WorldUtils.getLastTime(GetPlanetInfo().sms_ets),
                            "#00ff00ff" });
        }
    }
}
