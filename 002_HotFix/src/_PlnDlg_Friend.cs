/*
 * Drives the action panel for a friendly planet: reinforcement, adding troops, and moving the
 * player's DeadStar base next to this planet. Init binds controls and subscribes to the global
 * AdditionalTroops event, which refetches the planet and calls OnShow again so the troop count and
 * buttons refresh. SetFunction picks the visible buttons and their slots from npc_status,
 * ai_npc_type and league membership. SetButtonClick wires the troop and teleport dialogs, while
 * the reinforce handler is bound in SetFunction.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class _PlnDlg_Friend : _PlanetPage_player
{
    private Text _txt_Desc;
    private Button _btnReinForce;
    private Button _btnAdditionalTroops;
    private Text _textDef;
    private Button _btnTeleportTo;

    public override void Init(GameObject obj, _D_Top_Star a)
    {
        base.Init(obj, a);
        _txt_Desc = UI.Get<Text>("_txt_Desc");

        // The reinforce and add-troops buttons are looked up under names that differ from their
        // fields.
        _btnReinForce = UI.Get<Button>("Button");
        _btnAdditionalTroops = UI.Get<Button>("_btnLvUp");
        _textDef = UI.Get<Text>("_text_Def");
        _btnTeleportTo = UI.Get<Button>("_btnTeleportTo");

        EventCenter.Instance.AdditionalTroops.AddListener(() =>
        {
            var info = GetPlanetInfo();
            // The refetch runs only for a non-idle planet, or for a Helper AI planet whose
            // league_id equals the player's ustate. A null detail reply leaves the page as it was.
            if(info.npc_status != (int)NpcStatus.Idle || (info.ai_npc_type == (int)NpcType.Helper && info.league_id == Uinfo.Instance.Player.Info.ustate))
            {
                WorldNetwork.Inst.GetPlanetDetail(info.planet_id,
                    (newPlanetInfo)=>
                    {
                        if (newPlanetInfo != null)
                            OnShow(newPlanetInfo);
                    });
            }
        });
    }

    public override void SetFunction()
    {
        base.SetFunction();
        _txt_Desc.text = "  ";
        // Reinforce is bound through SetListener on every SetFunction call, not once in
        // SetButtonClick.
        _btnReinForce.SetListener(Support);

        _textDef.gameObject.SetActive(false);
        var info = GetPlanetInfo();

        _btnCollection.gameObject.SetActive(false);
        _btnTeleportTo.gameObject.SetActive(false);

        // Troop details show for any non-idle planet, or for a Helper AI planet in the player's
        // own league when the player is in a league.
        if(info.npc_status != (int)NpcStatus.Idle || (info.ai_npc_type == (int)NpcType.Helper && Singleton<LeagueInfo>.Instance.IsInLeague() && info.league_id == Uinfo.Instance.Player.Info.league_id))
        {
            _textDef.gameObject.SetActive(true);
            // Add troops is offered only while troops are missing. With nowleft 300 of allleft 500
            // the text is orange and the button shows; at 500/500 the text is green and the button
            // is hidden.
            bool bShowAdditionalTroop = info.nowleft < info.allleft;
            if(bShowAdditionalTroop)
                _textDef.text = string.Format("{0} <Color=#ff6600ff>{1}</Color>/{2}", Lang.Get("兵力"), GLobal.NumFormat(info.nowleft), GLobal.NumFormat(info.allleft));
            else
                _textDef.text = string.Format("{0} <Color=#00FF33FF>{1}</Color>/{2}", Lang.Get("兵力"), GLobal.NumFormat(info.nowleft), GLobal.NumFormat(info.allleft));
            _btnAdditionalTroops.gameObject.SetActive(bShowAdditionalTroop);

            if(info.npc_status != (int)NpcStatus.Idle)
            {
                // Teleport shows only for non-idle planets, when the player owns a DeadStar moon
                // (id above 0) and has finished that base's teleport tech.
                if(Uinfo.Instance.Moon.GetMoonPlanetID(BaseType.DeadStar) > 0)
                {
                    var isActiveTeleportTo = Uinfo.Instance.Tech.HasFinished(GameRules.TechID_TeleportMoonToLv25[BaseType.DeadStar]);
                    _btnTeleportTo.gameObject.SetActive(isActiveTeleportTo);
                }

                _btnCollection.gameObject.SetActive(false);
                // CenterOfTheWildSpirits hides reinforce, so add troops takes the single slot
                // there; otherwise the two share the double slots.
                _btnAdditionalTroops.transform.localPosition = info.ai_npc_type != (int)NpcType.CenterOfTheWildSpirits ? _PlanetPage.BUTTON_POSITION_DOUBLE[0] : _PlanetPage.BUTTON_POSITION_SINGLE[0] ;
                _btnReinForce.gameObject.SetActive(info.ai_npc_type != (int)NpcType.CenterOfTheWildSpirits);
                _btnReinForce.transform.localPosition = _PlanetPage.BUTTON_POSITION_DOUBLE[1] ;
            }
            else
            {
                if(info.ai_npc_type != (int)NpcType.CenterOfTheWildSpirits)
                {
                    _btnReinForce.gameObject.SetActive(true);
                    // Reinforce sits beside add troops in the double slots when troops are
                    // missing, or alone in the single slot when they are not.
                    if(bShowAdditionalTroop)
                    {
                        _btnReinForce.transform.localPosition = _PlanetPage.BUTTON_POSITION_DOUBLE[0];
                        _btnAdditionalTroops.transform.localPosition = _PlanetPage.BUTTON_POSITION_DOUBLE[1];
                    }
                    else
                    {
                        _btnReinForce.transform.localPosition = _PlanetPage.BUTTON_POSITION_SINGLE[0];
                    }
                }
                else
                {
                    _btnReinForce.gameObject.SetActive(false);
                    _btnAdditionalTroops.transform.localPosition = _PlanetPage.BUTTON_POSITION_SINGLE[0];
                }
            }
        }
        else
        {
            // Any other friendly planet offers only reinforce, and CenterOfTheWildSpirits shows
            // neither button.
            _btnAdditionalTroops.gameObject.SetActive(false);
            _btnReinForce.gameObject.SetActive(info.ai_npc_type != (int)NpcType.CenterOfTheWildSpirits);
            _btnReinForce.transform.localPosition = _PlanetPage.BUTTON_POSITION_SINGLE[0];
        }
    }

    public override void SetButtonClick()
    {
        base.SetButtonClick();
        _btnAdditionalTroops.onClick.AddListener(() =>
        {
            var dialog = DialogManager.Show<_D_AdditionalTroops>();
            dialog.OnShow(GetPlanetInfo());
        });

        _btnTeleportTo.onClick.AddListener(() => {
            
            P_Item needItem = new P_Item();
            needItem.id = 11000;
            needItem.count = 10;
            // The move costs 10 of item 11000. The bag is checked before any confirmation, and a
            // shortfall shows an alert with the held and needed counts, such as 4/10.
            int count = (int) Uinfo.Instance.Bag.GetItemCount(needItem.id);
            if (count >= needItem.count) {
                var info = GetPlanetInfo();
                var dialog = Alert.YesNo(string.Format(Lang.Get("将{0}迁移到当前位置附近，消耗{1}"), GameText.GetBaseName(BaseType.DeadStar), string.Format("{0}x{1}", Cfg.Item.GetItemName(needItem.id), needItem.count)));
                dialog.SetYesCallback(() => {
                    dialog.Close();

                    // If a wormhole exists, a second confirmation warns that moving the DeadStar
                    // invalidates it. On either path, the move request goes out with the item cost
                    // and the page closes.
                    if(Singleton<WormHoleInfo>.Instance.CheckExistWormHoleNow())
                    {
                        var dlg = Alert.YesNo(Lang.Get("虫洞存在时，死星迁移或被攻破将导致虫洞失效，是否继续迁移？"));
                        dlg.SetYesCallback(()=>
                            {
                                dlg.Close();

                                WorldUtils.Inst.MoveMoonBaseToLv25(info.planet_id, needItem);
                                Close();
                            });
                    }
                    else
                    {
                        WorldUtils.Inst.MoveMoonBaseToLv25(info.planet_id, needItem);
                        Close();
                    }
                });
            }
            else
            {
                Alert.Ok(string.Format(Lang.Get("{0}数量不足{1}/{2}"), Cfg.Item.GetItemName(needItem.id), count, needItem.count));
            }
        });
    }

    void Support()
    {
        var dialog = DialogManager.Show<_D_Reinforce>();
        dialog.OnShow(GetPlanetInfo());
        // This page closes once the reinforce dialog is shown.
        this.Close();
    }

}
