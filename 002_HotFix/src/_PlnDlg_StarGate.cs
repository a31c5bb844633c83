/*
 * Drives the planet page for star gate planets in the 2108 activity, building on the NPC planet
 * page it extends. Init looks up the extra buttons and texts. Each RefreshUI call first lets the
 * base page fill in defense and ownership text, then resets the buttons with CleanUI. It then
 * shows either the own-alliance set (link, move, defence, check links) or the enemy set (attack or
 * join attack). SetButtonClick wires each button to a dialog or activity request, and most
 * handlers close the page afterwards.
 */
using System;
using UnityEngine;
using UnityEngine.UI;


public class _PlnDlg_StarGate:_PlnDlg_npc_mod
{
    private Button _btnAttack;
    private Button _btnJoinAttack;

    private GameObject ButtonList;
    /// <summary>
    /// Label in the info group that shows the remaining link count on star gate planets; CleanUI
    /// empties it.
    /// </summary>
    private JDText _textLeftTimes;

    private Button _btnLink;
    private Button _btnMoveTo;
    private Button _btnDefence;
    private Button _btnCheckLink;

    public override void Init(GameObject obj, _D_Top_Star a)
    {
        base.Init(obj, a);
        ButtonList = UI.Get<Transform>("ButtonList").gameObject;
        _btnAttack = UI.Get<Button>("_btnAttack");
        _btnJoinAttack = UI.Get<Button>("_btnJoinAttack");
        _textLeftTimes = UI.Get<ObjectGroup>("_infoMod").Get<JDText>("_txtConst");
        _btnLink = UI.Get<Button>("_btnTeleportTo");
        _btnMoveTo = UI.Get<Button>("_btnMoveTo");
        _btnDefence = UI.Get<Button>("_btnDefense");
        _btnCheckLink = UI.Get<ObjectGroup>("_infoMod").Get<Button>("_btnCheckLink");
    }

    /// <summary>
    /// Resets the state-dependent widgets. Only attack, join attack and check link are hidden here,
    /// so the link, move and defence buttons keep whatever the caller last set.
    /// </summary>
    void CleanUI()
    {
        ButtonList.SetActive(true);
        _btnAttack.gameObject.SetActive(false);
        _btnJoinAttack.gameObject.SetActive(false);
        _btnCheckLink.gameObject.SetActive(false);
        _textLeftTimes.text = string.Empty;
    }

    public override void RefreshUI()
    {
        base.RefreshUI();
        CleanUI();
        P_WorldUnitInfo info = GetPlanetInfo();
        // The move button is shown only on Act2108StarGate planets, and neither branch below
        // changes its visibility.
        _btnMoveTo.gameObject.SetActive(info.GetPlanetType() == PlanetType.Act2108StarGate);

        // The planet is held by the player's own alliance when its state equals the player's
        // ustate.
        if (info.state == Singleton<PlayerInfo>.Instance.Info.ustate)
        {
            _btnAttack.gameObject.SetActive(false);
            _btnLink.gameObject.SetActive(info.GetPlanetType() == PlanetType.Act2108StarGate);
            int range = 4;
            Vector2 starGatePos = WorldPosition.PlanetId_to_WorldPos_V2(GetPlanetInfo().planet_id);
            Vector2 castlePos = WorldPosition.PlanetId_to_WorldPos_V2(ActInfo_2108.Instance.BaseInfo.castle_id);
            _btnMoveTo.interactable = true;
            // Link is allowed when the gate lies within 4 cells of the castle on both axes. For
            // example, gate (10,10) and castle (13,14) give distances 3 and 4, so link is enabled;
            // castle (15,10) gives 5, so it is disabled.
            _btnLink.interactable = Math.Abs(starGatePos.x - castlePos.x) <= range && Math.Abs(starGatePos.y - castlePos.y) <= range;
            // If this gate's link set already contains the player's castle, both linking and
            // moving are turned off.
            if (ActInfo_2108.Instance.DicStarGateLink.ContainsKey(GetPlanetInfo().planet_id) && ActInfo_2108.Instance.DicStarGateLink[GetPlanetInfo().planet_id].Contains(ActInfo_2108.Instance.BaseInfo.castle_id))
            {
                _btnLink.interactable = false;
                _btnMoveTo.interactable = false;
            }
            _textLeftTimes.gameObject.SetActive(info.GetPlanetType() == PlanetType.Act2108StarGate);
            _btnDefence.gameObject.SetActive(true);
            _textLeftTimes.text = info.GetPlanetType() == PlanetType.Act2108StarGate ? Lang.Get("剩余可链接次数: {0}次", _planetParams.move_times) : string.Empty;
            int officer = Singleton<PlayerInfo>.Instance.Info.uchief;
            // Only the two listed offices get the button that views the gate's links.
            if (officer == (int)OfficeType.PRESIDENT || officer == (int)OfficeType.BUSINESS_MINISTER)
                _btnCheckLink.gameObject.SetActive(true);
        }
        else
        {
            _btnLink.gameObject.SetActive(false);
            _btnDefence.gameObject.SetActive(false);

            _btnAttack.gameObject.SetActive(true);
            _btnJoinAttack.gameObject.SetActive(false);
            _btnCheckLink.gameObject.SetActive(false);
            _textLeftTimes.text = string.Empty;
            WorldUtils.SetAtkButtonSprite(_btnJoinAttack, Singleton<WorldFleetInfo>.Instance.CheckFleetFree());
            // atk_league is a comma-separated list of attacking league ids. When the player's
            // league is among them, attack is hidden while the server is asked whether a war on
            // this planet already belongs to that league.
            if (!string.IsNullOrEmpty(info.atk_league))
            {
                foreach (var s in info.atk_league.Split(','))
                {
                    if (int.Parse(s) == Uinfo.Instance.Player.Info.ustate)
                    {
                        _btnAttack.gameObject.SetActive(false);
                        // The reply arrives after RefreshUI has returned. A war row for the
                        // player's league shows join attack; no match, or a failed request, shows
                        // attack instead.
                        WorldWar.GetPlanetWarInfoBase(GetPlanetInfo().planet_id,
                            data =>
                            {
                                for (int i = 0, count = data.Count; i < count; i++)
                                {
                                    if (data[i].league_id == Singleton<PlayerInfo>.Instance.Info.ustate)
                                    {
                                        _btnJoinAttack.gameObject.SetActive(true);
                                        _btnAttack.gameObject.SetActive(false);
                                        return;
                                    }
                                }
                                _btnJoinAttack.gameObject.SetActive(false);
                                _btnAttack.gameObject.SetActive(true);
                            }, ()=>
                            {
                                _btnJoinAttack.gameObject.SetActive(false);
                                _btnAttack.gameObject.SetActive(true);
                            });
                        break;
                    }
                }
            }
            // Both attack buttons keep their visibility but cannot be pressed while the activity
            // is in its end step.
            _btnAttack.interactable = !ActInfo_2108.Instance.IsInEndStep;
            _btnJoinAttack.interactable = !ActInfo_2108.Instance.IsInEndStep;
        }
        // On circular ruins, CleanUI runs again after the branches above and hides the attack,
        // join and check-link buttons.
        if (GetPlanetInfo().GetPlanetType() == PlanetType.CircularRuins)
        {
            CleanUI();
        }
    }

    public override void SetButtonClick()
    {
        base.SetButtonClick();
        _btnAttack.onClick.AddListener(ShowAttack);
        _btnDefence.onClick.SetListener(Support);
        _btnLink.onClick.AddListener(delegate ()
        {
            // Asks the activity to link this gate. The top star dialog is closed and a
            // confirmation is shown only in the success callback.
            ActInfo_2108.Instance.LinkWithStarGate(GetPlanetInfo().planet_id, () =>
            {
                DialogManager.CloseDialog<_D_Top_Star>();
                MessageManager.Show(Lang.Get("远征哨站已链接到星门"));
            });
        });
        _btnJoinAttack.onClick.AddListener(JoinAttack);
        _btnCheckLink.onClick.AddListener(()=>
        {
            DialogManager.Show<_D_Top_2108StarGateLink>().OnShow(GetPlanetInfo());
        });
        _btnMoveTo.onClick.AddListener(delegate()
        {
            // The teleport cost item comes from config for this planet. The bag count then decides
            // between a plain confirmation and an offer to buy the shortfall.
            P_Item needItem = Cfg.Activity2108.GetStarGateTeleportCost(_planetParams.planet_id);
            int own = (int)Uinfo.Instance.Bag.GetItemCount(needItem.id);
            if (own >= needItem.count)
            {
                _AlertYesNo alert = Alert.YesNo(Lang.Get("将其他区域的基地迁移到当前位置附近，消耗{0}", string.Format("{0}x{1}", Cfg.Item.GetItemName(needItem.id), needItem.count)));
                alert.SetYesCallback(delegate (){
                    alert.Close();
                    ActInfo_2108.Instance.StarGateMove(GetPlanetInfo().planet_id, needItem, delegate()
                    {
                        Close();
                    });
                });
            }
            else
            {
                // The shortfall is priced per missing item. Needing 3 while owning 1 at a price of
                // 50 gives needCount 2 and a total of 100.
                int price = Cfg.ShopItem.GetItemGoldPrice(needItem.id);
                int needCount = needItem.count - own;
                _AlertYesNo alert = Alert.YesNo(Lang.Get("道具数量不足，确定花费{0}氪晶购买{1}×{2}进行迁移吗？", price * needCount, Cfg.Item.GetItemName(needItem.id), needCount));
                alert.SetYesCallback(delegate (){
                    alert.Close();
                    // The move request is sent only if this check on the total price returns true.
                    if (ItemHelper.IsCountEnoughWithFalseHandle(10, price * needCount, null))
                    {
                        ActInfo_2108.Instance.StarGateMove(GetPlanetInfo().planet_id, needItem, delegate()
                        {
                            Close();
                        });
                    }
                });
            }

        });
    }

    /// <summary>
    /// Opens the create-attack dialog for this planet and closes the page; does nothing when there
    /// is no planet info.
    /// </summary>
    void ShowAttack()
    {
        var info = GetPlanetInfo();
        if (info==null) return;
        DialogManager.Show<_D_CreateAttackPlayer>().OnShow(info);
        Close();
    }

    void JoinAttack()
    {
        DialogManager.Show<_D_JoinBattle>().OnShow(GetPlanetInfo());
        Close();
    }

    void Support()
    {
        DialogManager.Show<_D_Reinforce>().OnShow(GetPlanetInfo());
        Close();
    }

}
