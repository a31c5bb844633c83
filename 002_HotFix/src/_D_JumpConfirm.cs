/*
 * Shows a small prompt when the player lacks something such as action points, crystals, resources
 * or items. It turns on one of four info panels and binds that panel's buttons to a route that
 * opens another dialog, switches scene or buys, then closes itself. OnCreate relies on the
 * references InitRef finds: it binds the fixed close and recharge handlers and loads the captain
 * figure, which OnDestroy releases. Each entry point (OnShow with a JumpType, DoRes,
 * DoShipSection, DoGetNewShip, DoCombatCrystal) sets panel visibility and labels itself, so a
 * reused dialog keeps earlier labels and handlers unless a case overwrites them.
 */
using System;
using DG.Tweening;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;

public class _D_JumpConfirm : Dialog
{
    /// <summary>
    /// Parent of the captain stand; TurnOffHeroRaycastTarget searches the children of its first
    /// child for SkeletonGraphic components.
    /// </summary>
    private Transform _Img_Captain;

    /// <summary>
    /// The four panels; each entry point and each handled JumpType activates one of them and hides
    /// the other three.
    /// </summary>
    private GameObject   _Inf1;
    private GameObject   _Inf2;
    private GameObject   _Inf3;
    private GameObject   _Inf4;
     
    /// <summary>
    /// Inf_01 holds a message with a get button and a buy button inside a scroll view.
    /// </summary>
    private Text   _txtInfo1;
    private Button _btnGet;
    private Button _btnBuy;
    private Text   _txtGet;
    private Text   _txtBuy;

    /// <summary>
    /// Inf_02 holds a message with a buy button and a cancel button; the AF and CheckRadar cases
    /// relabel and rebind both.
    /// </summary>
    private Text   _txtInfo2;
    private Button _btnSpiritBox;
    private Button _btnCancel;
    private Text   _txtCancel;
    private Button _btnBuyTili;
    private Text   _txtBuyTili;
    private Text   _txtSpiritBox;

    /// <summary>
    /// Inf_03 and Inf_04 each have a single button; _btn3 only closes, while _btn4 is rebound by
    /// several routes.
    /// </summary>
    private Button _btn3;
    private Button _btn4;
    private Text   _txtInfo3;
    private Text   _txtInfo4;
    private Text   _txtBtn1, _txtBtn4;

    /// <summary>
    /// _type keeps the last JumpType passed to OnShow; _callback keeps its callback, which Exploit
    /// and Soldier run at show time.
    /// </summary>
    private JumpType _type;
    private System.Action _callback;

    /// <summary>
    /// Reference-counted captain resource, loaded in OnCreate and unloaded in OnDestroy.
    /// </summary>
    private readonly CaptainSpineRes _captainRes = new CaptainSpineRes (CaptainSpineCacheType.RefCount);

    protected override void InitRef()
    {
        _Img_Captain = transform.Find<Transform>("Bg/Img_Captain");

        _Inf1 = transform.Find("Inf_01").gameObject;
        _Inf2 = transform.Find("Inf_02").gameObject;
        _Inf3 = transform.Find("Inf_03").gameObject;
        _Inf4 = transform.Find("Inf_04").gameObject;

        _txtInfo1     = transform.Find<Text>("Inf_01/Text");
        _btnGet       = transform.Find<Button>("Inf_01/Buttons/Scroll View/Viewport/Content/Button");
        _btnBuy       = transform.Find<Button>("Inf_01/Buttons/Scroll View/Viewport/Content/ButtonBuy");
        _txtGet       = transform.Find<Text>("Inf_01/Buttons/Scroll View/Viewport/Content/Button/Text");
        _txtBuy       = transform.Find<Text>("Inf_01/Buttons/Scroll View/Viewport/Content/ButtonBuy/Text");

        _txtInfo2     = transform.Find<Text>("Inf_02/Text");
        _btnCancel    = transform.Find<Button>("Inf_02/Buttons/Scroll View/Viewport/Content/Button");
        _btnBuyTili   = transform.Find<Button>("Inf_02/Buttons/Scroll View/Viewport/Content/ButtonBuy");
        _txtBuyTili   = transform.Find<Text>("Inf_02/Buttons/Scroll View/Viewport/Content/ButtonBuy/Text");
        _txtCancel    = transform.Find<JDText>("Inf_02/Buttons/Scroll View/Viewport/Content/Button/Text");

        _txtInfo3 = transform.Find<Text>("Inf_03/Text");
        _txtInfo4 = transform.Find<Text>("Inf_04/Text");
        _txtBtn4 = transform.Find<Text>("Inf_04/Button/Text");

        _btn3     = transform.Find<Button>("Inf_03/Button");
        _btn4     = transform.Find<Button>("Inf_04/Button");
    }

    public override bool IsFullScreen()
    {
        return false;
    }

    protected override void OnCreate()
    {
        // The fixed handlers are bound first; the captain stand is then placed under _Img_Captain,
        // and only after that are its graphics made non-clickable.
        InitButton ();
        _captainRes.SetCaptainStand (CAPTAIN_STAND.S2, _Img_Captain);
        TurnOffHeroRaycastTarget();
    }

    public override void OnDestroy ()
    {
        // Releases the captain stand before the base teardown runs.
        _captainRes.DoUnload ();
        base.OnDestroy ();
    }

    //作爲人物模型的遮罩
    private void TurnOffHeroRaycastTarget()
    {
        // Looks only at the direct children of the first child under _Img_Captain and turns off
        // raycasts on each SkeletonGraphic found, so the figure does not receive pointer hits.
        var _hero = _Img_Captain.transform.GetChild(0);
        if (_hero == null)
            return;

        for (int i = 0; i < _hero.childCount; ++i)
        {
            var _skeletonGraphic = _hero.GetChild(i).GetComponent<SkeletonGraphic>();
            if (_skeletonGraphic != null)
                _skeletonGraphic.raycastTarget = false;
        }
    }

    public override bool NeedBlurBackground()
    {
        return false;
    }

    private void InitButton()
    {
        // Bound once at creation: the cancel button and Inf_03's button close the dialog; Inf_04's
        // button opens recharge, though Bodao, Line and DoCombatCrystal bind it again with
        // SetListener.
        _btnCancel.onClick.AddListener (Close);
        _btn3.onClick.AddListener(Close);
        _btn4.onClick.SetListener(() =>
        {
            DialogManager.Show<_D_Recharge>().OnShow(-1);
            Close();
        });
    }
    private void RefreshButton(int itemId = 0)
    {
        // Shared buy handler: when IsBuildingUnlock(7) is true it opens the mall shop tab at
        // itemId and closes _D_TechCenter and _D_CommandCenter if they are shown, otherwise it
        // shows an alert; in both branches this dialog closes. Exploit passes 18, ResRobot 40017,
        // TechRobot 40018 and Soldier 301.
        _btnBuy.onClick.SetListener(() =>
        {
            if (Uinfo.Instance.Building.IsBuildingUnlock(7))
            {
                DialogManager.Show<_D_Mall>().OnShow(_D_Mall.Id_Shop, itemId);
                if (DialogManager.IsDialogShown("_D_TechCenter"))
                    DialogManager.CloseDialog<_D_TechCenter>();
                if (DialogManager.IsDialogShown("_D_CommandCenter"))
                    DialogManager.CloseDialog<_D_CommandCenter>();
            }
            else
            {
                Alert.Ok(Lang.Get("可在商城中购买此功能礼包开启，指挥中心5级解锁商城。"));
            }
            Close();
        });
    }

    /// <summary>
    /// needCount is shown in the text or passed on to the follow-up dialog; callback runs at show
    /// time for Exploit and Soldier and on the continue button for CheckRadar; baseType matters
    /// only to Soldier; newDesc replaces Soldier's default message when not empty. A JumpType with
    /// no case leaves every panel, label and handler as it was.
    /// </summary>
    public void OnShow(JumpType type, int needCount = 0, System.Action callback = null, BaseType baseType = BaseType.MainBase,string newDesc="" )
    {
        _type = type;
        _callback = callback;

        // Reset on every show because Kr, ExpandModule and ItemEnergyCore overwrite this label.
        _txtBuy.text = Lang.Get("前往获取");
        switch (_type)
        {
            case JumpType.AF:
                _Inf1.SetActive(false);

                int maxTiliBuyCount = Singleton<DailyActionInfo>.Instance.MaxTiliBuyCount;
                int buyCount = Singleton<PlayerInfo>.Instance.Info.u_tili_buy_count;
                // Purchases remain while today's count is below the daily maximum; otherwise
                // Inf_03 reports the limit and its button just closes.
                if (buyCount < maxTiliBuyCount)
                {
                    _Inf2.SetActive(true);
                    _Inf3.SetActive(false);
                    _Inf4.SetActive(false);

                    var needGold = Singleton<PlayerInfo>.Instance.Info.u_tili_buy_need_gold;
                    // A price of zero or less is treated as the free purchase: green button, no
                    // cancel button.
                    if (needGold <= 0)
                    {
                        _txtInfo2.text = Lang.Get("是否购买100行动力？");
                        _txtBuyTili.text = Lang.Get("首次免费购买");
                        _btnBuyTili.GetComponent<Image>().color = _ColorConfig.ButtonGreen;
                        _btnCancel.gameObject.SetActive(false);
                    }
                    else
                    {
                        // Shows remaining and maximum purchases, for example a maximum of 5 with 2
                        // bought gives 3/5, then the crystal price on the next line.
                        _txtInfo2.text = string.Format(Lang.Get("指挥官，今日还可购买{0}/{1}次行动力"), (maxTiliBuyCount - buyCount), maxTiliBuyCount);
                        _txtInfo2.text += "\n";
                        _txtInfo2.text += string.Format(Lang.Get("是否<Color=#ffcc00ff>花费{0}氪晶</Color>购买<Color=#00ff33ff>100行动力</color>？"), needGold);
                        _txtBuyTili.text = Lang.Get("购买");
                        _btnBuyTili.GetComponent<Image>().color = _ColorConfig.ButtonGolden;
                        // Cancel is hidden first, and is only shown again, relabelled and rebound
                        // below when the item check passes.
                        _btnCancel.gameObject.SetActive(false);
                        //持有行动力补充道具时可选择使用道具
                        if (Singleton<BagInfo>.Instance.GetItemCount(18001) > 0 || Singleton<BagInfo>.Instance.GetItemCount(22106) > 0)
                        {
                            _txtCancel.text = Lang.Get("使用道具");
                            _btnCancel.GetComponent<Image>().color = _ColorConfig.ButtonGreen;
                            _btnCancel.onClick.SetListener(() =>
                            {
                                DialogManager.Show<_D_SelectSpeedUp>().OnShowBuyTili(needCount, null);
                                Close();
                            });
                            _btnCancel.gameObject.SetActive(true);
                        }
                    }
                    _btnBuyTili.onClick.SetListener(() =>
                    {
                        // The dialog closes only when IsCountEnough(10, needGold) passes;
                        // otherwise it stays open. BuyTili is given a null callback.
                        if (ItemHelper.IsCountEnough(10, needGold))//氪晶
                        {
                            Uinfo.Instance.Player.BuyTili(null);
                            Close();
                        }
                    });
                }
                else
                {
                    _Inf2.SetActive(false);
                    _Inf3.SetActive(true);
                    _Inf4.SetActive(false);

                    _txtInfo3.text = Lang.Get("指挥官，您的行动力购买次数已到上限");
                }
                break;

            case JumpType.Exploit:
                _Inf1.SetActive(true);
                _Inf2.SetActive(false);
                _Inf3.SetActive(false);
                _Inf4.SetActive(false);

                _txtInfo1.text = Lang.Get("指挥官，您的功勋不足！\n商店可购买功勋");
                _btnGet.gameObject.SetActive(true);
                _btnGet.onClick.SetListener(()=>
                {
                    DialogManager.Show<_D_Top_CountryBuild>().OnShow();
                    Close();
                });
                _txtGet.text = Lang.Get("前往建设");
                _btnBuy.gameObject.SetActive(true);

                RefreshButton(18);

                // Runs the caller's callback right away when the dialog is shown, not on a button
                // press.
                if(_callback != null)
                    _callback();
                break;

            case JumpType.ResRobot:
                _Inf1.SetActive(true);
                _Inf2.SetActive(false);
                _Inf3.SetActive(false);
                _Inf4.SetActive(false);

                // Takes VIP shop entry 71's condition and parses the field after the first '|' as
                // the VIP level, so "x|4" gives 4; the condition must have a second field that
                // parses as an int, or this throws.
                int vipLevel = int.Parse(Cfg.VipShop.GetData(71).condition.Split('|')[1]);
                _txtInfo1.text = string.Format(Lang.Get("商店VIP达到Lv.{0}后有几率贩卖征收机器人礼包"), vipLevel);
                _btnGet.gameObject.SetActive(false);
                _btnBuy.gameObject.SetActive(true);

                RefreshButton(40017);
                break;

            case JumpType.TechRobot:
                _Inf1.SetActive(true);
                _Inf2.SetActive(false);
                _Inf3.SetActive(false);
                _Inf4.SetActive(false);

                // Same parse as ResRobot, but on VIP shop entry 73.
                int vipLevel1 = int.Parse(Cfg.VipShop.GetData(73).condition.Split('|')[1]);
                _txtInfo1.text = string.Format(Lang.Get("商店VIP达到Lv.{0}后有几率贩卖智能机器人礼包"), vipLevel1);
                _btnGet.gameObject.SetActive(false);
                _btnBuy.gameObject.SetActive(true);

                RefreshButton(40018);

                break;

            case JumpType.Soldier:
                _Inf1.SetActive(true);
                _Inf2.SetActive(false);
                _Inf3.SetActive(false);
                _Inf4.SetActive(false);

                // The buy route is offered only when the caller's baseType is MainBase.
                _btnBuy.gameObject.SetActive(baseType == BaseType.MainBase);
                _btnGet.gameObject.SetActive(true);
                if (string.IsNullOrEmpty(newDesc))
                {
                    _txtInfo1.text = Lang.Get("指挥官，您战舰的士兵不足！\n商店可以购买士兵");
                }
                else
                {
                    _txtInfo1.text = newDesc;
                }
                _txtGet.text = Lang.Get("前往招募");
                _btnGet.onClick.SetListener(()=>
                {
                    // The closure overwrites the captured baseType with the base type of the
                    // recommended factory's position, so the target scene comes from that
                    // building, not from the caller's argument.
                    int pos = Singleton<ProduceManager>.Instance.GetRecommendRobotFactory();
                    baseType = Cfg.Building.GetBaseTypeByPos(pos);

                    if(Singleton<BuildingInfo>.Instance.IsBuildingUnlock(pos))
                    {
                        // When the building is unlocked, all dialogs close, the scene switches
                        // only if its name differs from the current one, then the camera moves to
                        // the building and shows its clickable effect.
                        DialogManager.CloseAllDialog();

                        var name = GameRules.BaseTypeToSceneName(baseType);
                        if(_GameSceneManager.Instance.CurrentScene.Name != name)
                            _GameSceneManager.Instance.SwitchScene(name);
                        _CityMoveHelper.Instance.MoveToTargetBuildingPos(pos);
                        _BuildingManager.Instance.ShowClickableEffect (pos);
                    }
                    else
                    {
                        Alert.Ok(string.Format(Lang.Get("请指挥官先建造{0}以招募士兵。"), GameText.GetBuildingName(pos)));
                    }
                    // Closes whether or not the building was unlocked.
                    Close();
                });

                RefreshButton(301);

                if(_callback != null)
                    _callback();
                break;

            case JumpType.Kr:
                _Inf1.SetActive(true);
                _Inf2.SetActive(false);
                _Inf3.SetActive(false);
                _Inf4.SetActive(false);

                _txtInfo1.text = Lang.Get("指挥官，您的氪晶不足!\n是否前往充值");

                _btnBuy.gameObject.SetActive (true);
                // The use-item route appears only when the bag holds an item of type GoldBag; it
                // passes needCount to OnShowGoldItem.
                _btnGet.gameObject.SetActive (Singleton<BagInfo>.Instance.HaveSpecialTypeItem (ItemType.GoldBag));

                _txtBuy.text = Lang.Get ("前往充值");
                _txtGet.text = Lang.Get ("使用道具");

                _btnBuy.onClick.SetListener(() =>
                {
                    DialogManager.Show<_D_Recharge>().OnShow(-1);
                    Close();
                });
                _btnGet.onClick.SetListener (() =>
                {
                    DialogManager.Show<_D_SelectSpeedUp> ().OnShowGoldItem (needCount);
                    Close ();
                });
                break;
            case JumpType.PirateCoin:
                _Inf1.SetActive(true);
                _Inf2.SetActive(false);
                _Inf3.SetActive(false);
                _Inf4.SetActive(false);

                _txtInfo1.text = Lang.Get("指挥官，您的海盗金币不足!\n请击杀黑市运输船获取");

                _btnBuy.gameObject.SetActive (false);
                _btnGet.gameObject.SetActive (true);

                _txtGet.text = Lang.Get ("前往击杀");
                _btnGet.onClick.SetListener (() =>
                {
                    // Closes all dialogs and switches to the World scene unless that scene is
                    // already current.
                    DialogManager.CloseAllDialog();
                    if(_GameSceneManager.Instance.CurrentScene.Name != "World")
                        _GameSceneManager.Instance.SwitchScene("World");
                    Close ();
                });

                break;
            case JumpType.Bodao:
                _Inf1.SetActive(false);
                _Inf2.SetActive(false);
                _Inf3.SetActive(false);
                _Inf4.SetActive(true);

                _txtInfo4.text = Lang.Get("指挥官，您的波导不足!\n是否前往购买");
                _txtBtn4.text = Lang.Get("前往购买");
                // Opens the radar shop and also closes _D_BuyRadar if it is shown.
                _btn4.onClick.SetListener(() =>
                {
                    DialogManager.Show<_D_RadarShop>().OnShow(1);
                    if(DialogManager.IsDialogShown("_D_BuyRadar"))
                        DialogManager.CloseDialog<_D_BuyRadar>();
                    Close();
                });
                break;
            case JumpType.Line:
                _Inf1.SetActive(false);
                _Inf2.SetActive(false);
                _Inf3.SetActive(false);
                _Inf4.SetActive(true);

                _txtInfo4.text = Lang.Get("指挥官，强化雷达需要天线\n您的天线不足，是否前往拆解");
                _txtBtn4.text = Lang.Get("前往拆解");
                // Opens dismantling, and closes _D_BuyRadar and _D_RadarReform if they are shown,
                // before this dialog closes.
                _btn4.onClick.SetListener(() =>
                {
                    DialogManager.Show<_D_RadarResolve>().OnShow();
                    if(DialogManager.IsDialogShown("_D_BuyRadar"))
                        DialogManager.CloseDialog<_D_BuyRadar>();

                    if (DialogManager.IsDialogShown("_D_RadarReform"))
                        DialogManager.CloseDialog<_D_RadarReform>();

                    Close();
                });
                break;
            case JumpType.SearchEnergy:
                _Inf1.SetActive(true);
                _Inf2.SetActive(false);
                _Inf3.SetActive(false);
                _Inf4.SetActive(false);
                // needCount is both shown in the message and passed to the energy purchase dialog.
                _txtInfo1.text = string.Format(Lang.Get("领取本次奖励需要消耗探索能源{0}\n当前储量不足，是否进行补充"), needCount);
                _btnGet.gameObject.SetActive(false);
                _btnBuy.gameObject.SetActive(true);
                _btnBuy.onClick.SetListener(() =>
                {
                    DialogManager.Show<_D_WorldScene_BuyItems>().OnShow_BuyLegendPirateEnergy(needCount);
                    Close();
                });

                break;
            case JumpType.ExpandModule:
                _Inf1.SetActive(true);
                _Inf2.SetActive(false);
                _Inf3.SetActive(false);
                _Inf4.SetActive(false);
                _txtInfo1.text = string.Format(Lang.Get("指挥官，您的扩张模组不足{0}个\n是否前往获取"), needCount);
                _btnBuy.gameObject.SetActive(true);
                _btnGet.gameObject.SetActive(false);
                _txtBuy.text = Lang.Get("前往购买");
                _btnBuy.onClick.SetListener(() =>
                {
                    DialogManager.Show<_D_SelectSpeedUp>().OnShowExpandModule(needCount, null);
                    Close();
                });
                break;
            case JumpType.ItemEnergyCore:
                _Inf1.SetActive(true);
                _Inf2.SetActive(false);
                _Inf3.SetActive(false);
                _Inf4.SetActive(false);
                _txtInfo1.text = string.Format(Lang.Get("指挥官，您的能量晶核不足{0}个\n是否前往获取"), needCount);
                _btnBuy.gameObject.SetActive(true);
                _btnGet.gameObject.SetActive(false);
                _txtBuy.text = Lang.Get("前往购买");
                _btnBuy.onClick.SetListener(() =>
                {
                    DialogManager.Show<_D_SelectSpeedUp>().OnShowEnergyCore(needCount, null);
                    Close();
                });
                break;
            case JumpType.CheckRadar:
                _Inf1.SetActive(false);
                _Inf2.SetActive(true);
                _Inf3.SetActive(false);
                _Inf4.SetActive(false);
                // Reuses Inf_02: the buy button becomes a continue button, and the cancel button
                // opens radar dismantling.
                _txtInfo2.text = Lang.Get("库存雷达已达120的上限，扫荡或挑战叛军将无法获得雷达。\n拆解雷达可清理库存。");
                _btnBuyTili.GetComponent<Image>().color = _ColorConfig.ButtonGolden;
                _txtBuyTili.text = Lang.Get("继续挑战");
                _btnBuyTili.onClick.SetListener(() =>
                {
                    // Closes first, then runs the callback parameter, which is the same delegate
                    // stored in _callback.
                    Close();
                    if(callback != null)
                        callback();
                });
                _btnCancel.gameObject.SetActive(true);
                _btnCancel.GetComponent<Image>().color = _ColorConfig.ButtonGreen;
                _txtCancel.text = Lang.Get("前往拆解");
                _btnCancel.onClick.SetListener(() =>
                {
                    DialogManager.Show<_D_Radar>().OnShow(true,true);
                    Close();
                });
                break;
            case JumpType.ActAF:
                _Inf1.SetActive(true);
                _Inf2.SetActive(false);
                _Inf3.SetActive(false);
                _Inf4.SetActive(false);
                _txtInfo1.text = Lang.Get("指挥官，您的活动行动力不足!\n请前往购买");
                _btnBuy.gameObject.SetActive(true);
                _btnGet.gameObject.SetActive(false);
                _btnBuy.onClick.SetListener(() =>
                {
                    // Closes before opening the purchase dialog, the reverse of the order most
                    // routes here use.
                    Close();
                    DialogManager.Show<_D_BuyProp>().OnShow(PropType.ActAF);
                });
                break;
        }
    }

    /// <summary>
    /// Resource shortage view on Inf_01: the buy route opens resource items, or _D_StarTravel for
    /// HeavyHydrogen. The collect route to the command center appears only while free tax
    /// collections remain, and for HeavyHydrogen also only when some building produces it.
    /// </summary>
    public void DoRes(ResType type, long needCount)
    {
        _Inf1.SetActive(true);
        _Inf2.SetActive(false);
        _Inf3.SetActive(false);
        _Inf4.SetActive(false);
        _txtInfo1.text = string.Format(Lang.Get("指挥官，您的{0}不足！\n是否通过下面途径前往获取"),GameText.GetResName(type));
        _btnBuy.gameObject.SetActive(true);
        if (type != ResType.HeavyHydrogen)
        {
            _txtBuy.text = Lang.Get("前往获取");

            _btnBuy.onClick.SetListener(() =>
            {
                // needCount stays a long here; the resource type is passed as its int value, and
                // the last argument is false.
                DialogManager.Show<_D_SelectSpeedUp>().OnShowResource((int)type, needCount, false);
                Close();
            });

            if (Uinfo.Instance.Res.TaxInfo.free_count > 0)
            {
                _btnGet.gameObject.SetActive(true);
                _txtGet.text = Lang.Get("前往征收");
                _btnGet.onClick.SetListener(() =>
                {
                    DialogManager.Show<_D_CommandCenter>().OnShow(0);
                    Close();
                });
            }
            else
            {
                _btnGet.gameObject.SetActive(false);
            }
        }
        else
        {
            _txtBuy.text = Lang.Get("前往获取");

            _btnBuy.onClick.SetListener(() =>
            {
                DialogManager.Show<_D_StarTravel>().OnShow();
                Close();
            });

            bool _have_this_res = Singleton<BuildingInfo>.Instance.IsHaveOutPut(ResType.HeavyHydrogen);
            if (Uinfo.Instance.Res.TaxInfo.free_count > 0 & _have_this_res)
            {
                _btnGet.gameObject.SetActive(true);
                _txtGet.text = Lang.Get("前往征收");
                _btnGet.onClick.SetListener(() =>
                {
                    DialogManager.Show<_D_CommandCenter>().OnShow(0);
                    Close();
                });
            }
            else
            {
                _btnGet.gameObject.SetActive(false);
            }
        }
    }

    public void DoShipSection(int needCount)
    {
        _Inf1.SetActive(true);
        _Inf2.SetActive(false);
        _Inf3.SetActive(false);
        _Inf4.SetActive(false);
        _txtInfo1.text = string.Format(Lang.Get("机体组件不足，扫荡叛军有几率获得机体组件，\n也可直接氪晶购买"));
        _btnBuy.gameObject.SetActive(true);
        // The sweep button is shown only when a nearby boss rebel state exists, so its handler can
        // read state.mid.
        var state = Uinfo.Instance.Stage.GetNearBossRebelState();
        _btnGet.gameObject.SetActive(state != null);
        _txtBuy.text = Lang.Get("前往购买");
        _txtGet.text = Lang.Get("扫荡叛军");

        _btnBuy.onClick.SetListener(() =>
        {
            DialogManager.Show<_D_SelectSpeedUp>().OnShowMachineArmour(needCount);
            Close();
        });
        _btnGet.onClick.SetListener(() =>
        {
            // After opening the stage detail, closes this dialog and then _D_RebelShipSelect.
            DialogManager.Show<_D_StageDetail>().OnShow(Cfg.Rebel.GetRebelDugeonData(state.mid), state);
            Close();
            DialogManager.CloseDialog<_D_RebelShipSelect>();
        });
    }

    public void DoGetNewShip(int shipId)
    {
        // Inf_03 congratulates the player on a new ship and colours its name by the ship's
        // quality; its button only closes.
        _Inf1.SetActive(false);
        _Inf2.SetActive(false);
        _Inf3.SetActive(true);
        _Inf4.SetActive(false);

        var quaColorText = _ColorConfig.GetQuaColorText (Cfg.Ship.GetShipQua(shipId));
        var shipName = Cfg.Ship.GetShipName(shipId);
        _txtInfo3.text = string.Format(Lang.Get("恭喜指挥官获得<color={0}>{1}</color>！\n您可前往<color=#00CCFFFF>舰队</color>设置战舰上阵，未上阵战舰停泊于<color=#00CCFFFF>军港</color>"), quaColorText, shipName);
    }

    public void DoCombatCrystal ()
    {
        // Inf_04 points to production: _btn4 is bound again to open _D_Workshop with -1 and then
        // close.
        _Inf1.SetActive(false);
        _Inf2.SetActive(false);
        _Inf3.SetActive(false);
        _Inf4.SetActive(true);
        _txtInfo4.text = string.Format(Lang.Get ("时间水晶不足，可前往材料工厂进行生产"));
        _txtBtn4.text = Lang.Get ("前往生产");
        _btn4.onClick.SetListener (() =>
        {
            DialogManager.Show<_D_Workshop> ().OnShow (-1);
            Close ();
        });
    }
}
