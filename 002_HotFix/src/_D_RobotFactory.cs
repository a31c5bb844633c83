/*
 * Full-screen building dialog for a soldier-producing building identified by its building
 * position. It has one registered tab, _RobotFactoryTab3, which receives that position and the
 * cancel flag on every switch. The dialog itself manages header buttons for extending production
 * time, a shop shortcut, one-click recruit and one-click speed-up. Which of these appear depends
 * on VIP gift ownership, a server soldier-limit buff, map progress and the number of free and busy
 * production teams. OnShow(pos) sets _curBuildingPos, which GetBuildingPos, the button handlers
 * and the refresh methods all read, so it should run before them. Events re-run RefreshBtn, or a
 * full OnShow, when gifts, soldier counts, buffs or team slots change.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class _D_RobotFactory : BuildingDialog
{
    private Button _btnTab2;
    private _RobotFactoryTab3 _tab2;
    private Button _btnAddTimeClose;
    private Button _btnAddTime;
    public GameObject Tip;
    private Button _btnToShop;
    private Button _btnOneClickRecruit;
    private Button _btnOneClickSpeedUp;
    /// <summary>
    /// These VIP gift levels decide whether the recruit buttons appear. The shop button hides when
    /// either gift is owned.
    /// </summary>
    private const int Viplv = 5;
    private const int VipHignlv = 8;
    /// <summary>
    /// Compared against WorldUtils.Inst.GetMapStep(); the shop button can appear only at or above
    /// this step.
    /// </summary>
    private const int AttackPassStar21 = 93;
    /// <summary>
    /// Passed to the tab on every SwitchTab; OnShow stores it before switching.
    /// </summary>
    private bool _isCancel = false;
    /// <summary>
    /// Replaced with the tab's _endPos after each tab switch.
    /// </summary>
    public Transform _endTrans;
    private int _curBuildingPos;

    public override bool IsFullScreen()
    {
        return true;
    }

    protected override void InitRef()
    {
        _btnTab2 = cuh.Button("Btn_Tab2");
        _btnAddTimeClose = transform.Find<Button>("CloseBtn/Button_02Free");
        _btnAddTime = transform.Find<Button>("CloseBtn/ButtonAddTime");
        Tip = transform.Find<Image>("CloseBtn/ButtonAddTime/ImageTip").gameObject;
        _btnToShop = transform.Find<Button>("CloseBtn/ButtonToShop");
        _btnOneClickRecruit = transform.Find<Button>("Tab_2/Menu/BtnRecruit");
        _btnOneClickSpeedUp = transform.Find<Button>("Tab_2/Menu/BtnSpeedUp");
    }

    protected override void OnCreate()
    {
        base.OnCreate();
        _isCancel = false;
        _tab2 = cuh.Transform("Tab_2").gameObject.AddBehaviour<_RobotFactoryTab3>();
        RegisterTab(_tab2, _btnTab2);
        helpType = HelpType.Camp;
        EventCenter.Instance.UpdateAllGifts.AddListener(RefreshBtn);
        EventCenter.Instance.UpdateSoldierNum.AddListener(RefreshBtn);
        EventCenter.Instance.PlayerLvUp.AddListener(ShowTip);
        EventCenter.Instance.ServerBuffStateChange.AddListener(RefreshBtn);
        // A barracks buff change refreshes soldier data first. It then redraws the whole dialog
        // for the current building once that refresh completes.
        EventCenter.Instance.BarracksBuff.AddListener(() =>
        {
            Singleton<ProduceManager>.Instance.RefreshSoldier(() =>
            {
                OnShow(_curBuildingPos);
            });
        });
        // Reacts only when the extended building is the one on display. The tab is notified of the
        // new team before the full redraw.
        EventCenter.Instance.ProduceTeamExtend.AddListener(buildingPos =>
        {
            if (buildingPos == _curBuildingPos)
            {
                OnTeamIncreased();
                OnShow(_curBuildingPos);
            }
        });
        _btnAddTimeClose.onClick.AddListener(() =>
        {
            MessageManager.Show(Lang.Get("指挥官等级{0}级开启", Cfg.RobotFactoryUpgrade.GetData(1).ulv));
        });

        // Acts only when the player holds neither recruit speed-up item and does not own the VIP 5
        // gift. In every other case a click does nothing. The alert's button opens the gift dialog
        // at the id that GetMaxGiftVipId returns for the VIP 5 gift.
        _btnToShop.onClick.AddListener(() =>
        {
            if (Singleton<BagInfo>.Instance.GetItemCount(ItemId.RecruitSpeedUp) <= 0 && Singleton<BagInfo>.Instance.GetItemCount(ItemId.SeniorRecruitSpeedUp) <= 0)
            {
                var giftid = Singleton<GiftManager>.Instance.GetGiftByVipLevel(Viplv);
                if (!Singleton<GiftManager>.Instance.HasVipGiftByLv(Viplv))
                {
                    var alert = Alert.Ok(Lang.Get("前往礼包界面购买VIP{0}礼包，开启多倍征兵功能", Viplv));
                    alert.SetCallback(() =>
                    {
                        var id = Singleton<GiftManager>.Instance.GetMaxGiftVipId(giftid);
                        DialogManager.Show<_D_Gift>().OnShowById(id);
                        alert.Close();
                    });
                    alert.SetButtonText(Lang.Get("前往购买"));
                }
            }
        });
        // With no soldier-limit buff running (end_ts <= 0), the player is offered a purchase. The
        // senior buff item is preferred, then the normal one, and if neither is on sale a message
        // is shown. The handler returns in all of these cases.
        _btnOneClickRecruit.onClick.AddListener(() =>
        {
            var buff = Singleton<ServerBuffInfo>.Instance.GetBuffInfo((int)BuffType.SoldierLimit);
            var produce = Singleton<ProduceManager>.Instance.GetProduceTeam(GetBuildingPos()) as SoldierProduceInfo;
            if (buff.end_ts <= 0)
            {
                var confirmDialog = Alert.YesNo(Lang.Get("商店购买任意档次征兵动员后，可使用一键募兵功能！"));
                confirmDialog.SetYesButonText(Lang.Get("前往购买"));
                confirmDialog.SetYesCallback(() =>
                {
                    if (Singleton<VipShopInfo>.Instance.GetSellInfo(ItemId.ServBuff_SeniorRecruitSpeedUp, 0) != null)
                    {
                        DialogManager.Show<_D_Mall>().OnShow(_D_Mall.Id_Shop, ItemId.ServBuff_SeniorRecruitSpeedUp);
                    }
                    else if (Singleton<VipShopInfo>.Instance.GetSellInfo(ItemId.ServBuff_RecruitSpeedUp, 0) != null)
                    {
                        DialogManager.Show<_D_Mall>().OnShow(_D_Mall.Id_Shop, ItemId.ServBuff_RecruitSpeedUp);
                    }
                    else
                    {
                        Alert.Ok(Lang.Get("暂无征兵动员出售"));
                    }
                    confirmDialog.Close();
                });
                return;
            }

            // The as-cast yields null when the team is not a SoldierProduceInfo. The button then
            // does nothing.
            if (produce == null) return;
            if (produce.GetFreeTeamNum() > 0 && Singleton<SoldierInfo>.Instance.CanEmploySoilder(GetBuildingPos()))
            {

                // The maximum produce time for Soldier1's time level, divided by 60, is passed to
                // OneClickProduce.
                int time = Cfg.RobotFactoryUpgrade.GetMaxProduceTime(Singleton<ProduceManager>.Instance.Soldier1.barr_time_lv) / 60;
                var SingCost = Singleton<SoldierInfo>.Instance.GetSingTeamEnergyCost(GetBuildingPos());
                if (Singleton<ResInfo>.Instance.GetResNumWithWell(ResType.Energy) < SingCost)
                {
                    var freeTeamNum = produce.GetFreeTeamNum();
                    // When energy, counting the well, cannot cover even one team, the player is
                    // sent to top up. The amount asked for is one team's cost times the free
                    // teams. Example: cost 1000 with 3 free teams asks for 3000.
                    DialogManager.Show<_D_JumpConfirm>().DoRes(ResType.Energy, Mathf.CeilToInt(SingCost * freeTeamNum));
                    return;
                }
                // After producing, the dialog redraws. If some teams are still free, the top-up
                // prompt appears for just those remaining teams.
                produce.OneClickProduce(time, GetBuildingPos(), () =>
                {
                    OnShow(GetBuildingPos());
                    int freeTeamNum = produce.GetFreeTeamNum();
                    if (freeTeamNum > 0)
                    {
                        long jumpCost = Mathf.CeilToInt(SingCost * freeTeamNum);
                        DialogManager.Show<_D_JumpConfirm>().DoRes(ResType.Energy, jumpCost);
                    }
                });
            }
            else
            {
                MessageManager.Show(Lang.Get("兵营兵力已满"));
            }
        });
        _btnOneClickSpeedUp.onClick.AddListener(() =>
        {
            DialogManager.Show<_D_SoilderSpeedUp>().OnShow(GetBuildingPos());
        });
    }

    private void RefreshBtn()
    {
        RefreshToShopButton();
        RefreshRecruitButton();
    }

    /// <summary>
    /// The shop button hides while the soldier-limit buff runs. It also hides when the gift list is
    /// loaded and the VIP 5 or VIP 8 gift is owned. Otherwise it is visible only once map progress
    /// reaches AttackPassStar21.
    /// </summary>
    private void RefreshToShopButton()
    {
        if (Singleton<ServerBuffInfo>.Instance.GetBuffInfo((int)BuffType.SoldierLimit).end_ts > 0)
        {
            _btnToShop.gameObject.SetActive(false);
            return;
        }
        if (Singleton<GiftManager>.Instance.BuyVipGiftList != null)
        {
            if (Singleton<GiftManager>.Instance.HasVipGiftByLv(Viplv) ||
                Singleton<GiftManager>.Instance.HasVipGiftByLv(VipHignlv))
            {
                _btnToShop.gameObject.SetActive(false);
                return;
            }
        }
        _btnToShop.gameObject.SetActive(WorldUtils.Inst.GetMapStep() >= AttackPassStar21);
    }

    /// <summary>
    /// Without the VIP 5 or VIP 8 gift, both buttons are hidden. Otherwise recruit is shown dimmed
    /// while no buff runs. When a team is free and soldiers can be employed, recruit is shown
    /// normally. When all teams are busy, speed-up replaces recruit. Failing all of these, recruit
    /// is shown normally.
    /// </summary>
    private void RefreshRecruitButton()
    {
        if (!Singleton<GiftManager>.Instance.HasVipGiftByLv(Viplv) &&
            !Singleton<GiftManager>.Instance.HasVipGiftByLv(VipHignlv))
        {
            _btnOneClickRecruit.gameObject.SetActive(false);
            _btnOneClickSpeedUp.gameObject.SetActive(false);
        }
        else
        {
            var buff = Singleton<ServerBuffInfo>.Instance.GetBuffInfo((int)BuffType.SoldierLimit);
            var produce = Singleton<ProduceManager>.Instance.GetProduceTeam(GetBuildingPos());
            if (buff.end_ts <= 0)
            {
                _btnOneClickRecruit.gameObject.SetActive(true);
                _btnOneClickSpeedUp.gameObject.SetActive(false);
                // The same orange as the enabled state, but at about half alpha to mark recruit as
                // waiting for a buff.
                _btnOneClickRecruit.image.color = new Color(1f, 0.6666667f, 0f, 0.498039216f);
                return;
            }
            if (produce.GetFreeTeamNum() > 0 && Singleton<SoldierInfo>.Instance.CanEmploySoilder(GetBuildingPos()))
            {
                _btnOneClickRecruit.gameObject.SetActive(true);
                _btnOneClickRecruit.image.color = new Color(1f, 0.6666667f, 0f, 1f);
                _btnOneClickSpeedUp.gameObject.SetActive(false);
            }
            else
            {
                if (produce.GetBusyTeamNum() > 0)
                {
                    _btnOneClickRecruit.gameObject.SetActive(false);
                    _btnOneClickSpeedUp.gameObject.SetActive(true);
                }
                else
                {
                    _btnOneClickRecruit.gameObject.SetActive(true);
                    _btnOneClickRecruit.image.color = new Color(1f, 0.6666667f, 0f, 1f);
                    _btnOneClickSpeedUp.gameObject.SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// The unlock level is the ulv of RobotFactoryUpgrade level 1, the same value named by the
    /// locked button's message. When unlocked, the click plays a sound and opens the barracks buff
    /// dialog.
    /// </summary>
    private void RefreshAddTimeBtn()
    {
        if (Singleton<PlayerInfo>.Instance.Info.ulevel < Cfg.RobotFactoryUpgrade.GetData(1).ulv)
        {
            _btnAddTimeClose.gameObject.SetActive(true);
            _btnAddTime.gameObject.SetActive(false);
        }
        else
        {
            _btnAddTimeClose.gameObject.SetActive(false);
            _btnAddTime.gameObject.SetActive(true);
            _btnAddTime.onClick.SetListener(() =>
            {
                Game.Instance.AudioManager.PlaySound(AudioType.SE, 106);
                DialogManager.Show<_D_BarracksBuff>().OnShow();
            });
        }
    }

    public override int GetBuildingType()
    {
        return Singleton<BuildingInfo>.Instance.GetBuildingInfo(GetBuildingPos()).building_type;
    }
    public override int GetBuildingPos()
    {
        return _curBuildingPos;
    }
    /// <summary>
    /// Position 3022 uses the season help type. If the season is not active, the dialog alerts and
    /// closes before any tab or button refresh.
    /// </summary>
    public void OnShow(int buildingPos, bool isCancel = false)
    {
        _curBuildingPos = buildingPos;
        helpType = buildingPos == 3022 ? HelpType.SeasonCamp : HelpType.Camp;
        if (buildingPos == 3022 && !Singleton<ServerStateList>.Instance.SeasonActive)
        {
            Alert.Ok(Lang.Get("{0}参与赛季匹配后开放", Cfg.Building.GetBuildingName(buildingPos)));
            Close();
            return;
        }
        UpdateBuildingTitleLv();
        this._isCancel = isCancel;
        SwitchTab(0);
        RefreshBtn();
        RefreshAddTimeBtn();
        ShowTip();
    }
    /// <summary>
    /// Casts the selected tab to _RobotFactoryTab3 and passes it the current position and cancel
    /// flag.
    /// </summary>
    public override void SwitchTab(int tabIndex)
    {
        var tab = TabHelper.SwitchTab(tabIndex) as _RobotFactoryTab3;
        tab.OnShow(GetBuildingPos(), _isCancel);
        _endTrans = tab._endPos;
    }
    /// <summary>
    /// The tip shows when the player level reaches the tip level for Soldier1's current time level
    /// and a next level exists. At the top level it stays hidden.
    /// </summary>
    public void ShowTip()
    {
        int playerLv = Uinfo.Instance.Player.Info.ulevel;
        int lv = Uinfo.Instance.Produce.Soldier1.barr_time_lv;
        if (playerLv >= Cfg.RobotFactoryUpgrade.GetTipLv(lv) && Cfg.RobotFactoryUpgrade.GetNextLvData(lv) != null)
        {
            Tip.SetActive(true);
        }
        else
        {
            Tip.SetActive(false);
        }
    }
    public void OnTeamIncreased()
    {
        _tab2.OnTeamIncreased();
    }
}
