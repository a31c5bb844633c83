/*
 * Builds one tab of a quick-get dialog that offers ways to obtain an item: buy it, open a material
 * box, go to a factory, break down gear in the bag, go to pirates, or buy a gift pack. The
 * constructor finds every widget by path. OnCreate must run before any button works, because it
 * stores the item id, required count and callback and wires all listeners. The StarSeaParticle
 * item gets its own purchase and gift-page setup; every other item runs Init and then InitNew.
 * RefreshCount redraws counts after a purchase or box use and slides the box section away once no
 * boxes remain.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using DG.Tweening;

public class QuickGetPropTab1
{
    /// <summary>
    /// The Tooltip attributes only label these fields; every reference is assigned by path in the
    /// constructor.
    /// </summary>
    [Tooltip("需要的材料数量")]
    private Text _matNeedNum;
    /// <summary>
    /// Root of the tab; every lookup except the need-count text is relative to it.
    /// </summary>
    private Transform transform;
    [Tooltip("购买费用")]
    private UnityEngine.UI.Text _payMoney;
    [Tooltip("材料箱")]
    private UnityEngine.UI.Text _matBoxName;
    [Tooltip("材料箱描述")]
    private UnityEngine.UI.Text _materialDesc;
    [Tooltip("材料箱数量")]
    private UnityEngine.UI.Text _materialBoxCount;
    private UnityEngine.UI.Button _quickBuy;
    private UnityEngine.UI.Button _useMaterialBox;
    private UnityEngine.GameObject _materialBox;
    private UnityEngine.Transform _move;
    private UnityEngine.UI.Button _goFactory;//前往工厂
    private UnityEngine.UI.Text _txtWorkShop;
    private UnityEngine.UI.Text _factoryDesc;
    [Tooltip("材料工厂pfb")]
    private UnityEngine.GameObject _factroy;
    [Tooltip("前往海盗")]
    private UnityEngine.UI.Button _goPirates;//前往海盗
    [Tooltip("海盗说明")]
    private UnityEngine.UI.Text _piratesLevel;
    [Tooltip("海盗图标")]
    private UnityEngine.UI.Image _piratesIcon;
    private UnityEngine.GameObject _piratesLimit;
    private UnityEngine.UI.Text _piratesLimitText;
    private UnityEngine.GameObject _goGiftPage;
    private UnityEngine.UI.Button _goGiftPageButton;
    private UnityEngine.UI.Text _goGift;
    private UnityEngine.UI.Text _goGiftDesc;
    private UnityEngine.GameObject _pira;
    [Tooltip("前往背包")]
    private UnityEngine.UI.Button _btnGoBag;
    private UnityEngine.UI.Text _txtGoBag;
    private UnityEngine.UI.Text _txtGoBagDes;
    private UnityEngine.GameObject _objGoBag;

    /// <summary>
    /// Set by OnCreate and read later by the button listeners, so they always act on the most
    /// recent item.
    /// </summary>
    private int _itemId;
    private int _count;
    /// <summary>
    /// Box stock read from the bag in Init, then reduced locally by the amount the use dialog
    /// reports, so RefreshCount does not re-query the bag for it.
    /// </summary>
    private long _boxCount;
    private Action _callback;

    /// <summary>
    /// Resolves every widget once. A renamed node in the prefab makes its field null, and the first
    /// use of that field fails.
    /// </summary>
    public QuickGetPropTab1(Transform trs)
    {
        transform = trs;
        // The need-count text sits under the parent, outside this tab, and both the purchase
        // callbacks and RefreshCount write to it.
        _matNeedNum = transform.parent.FindText("Inf/TextNeedNum");
        _payMoney = transform.FindText("Scorll View/ViewPort/Content/01/TextPay");
        _matBoxName = transform.FindText("Scorll View/ViewPort/Content/02/Move/TextBoxName");
        _materialDesc = transform.FindText("Scorll View/ViewPort/Content/02/Move/TextBoxDesc");
        _materialBoxCount = transform.FindText("Scorll View/ViewPort/Content/02/Move/TextBoxCount");
        _quickBuy = transform.FindButton("Scorll View/ViewPort/Content/01/Button_QuickBuy");
        _useMaterialBox = transform.FindButton("Scorll View/ViewPort/Content/02/Move/ButtonUse");
        _materialBox = transform.Find<Transform>("Scorll View/ViewPort/Content/02").gameObject;
        _factroy = transform.Find<Transform>("Scorll View/ViewPort/Content/03").gameObject;
        _pira = transform.Find<Transform>("Scorll View/ViewPort/Content/04").gameObject;
        _move = transform.Find<Transform>("Scorll View/ViewPort/Content/02/Move");
        _goFactory = transform.FindButton("Scorll View/ViewPort/Content/03/Button");
        _goPirates = transform.FindButton("Scorll View/ViewPort/Content/04/Button");
        _txtWorkShop = transform.Find<JDText>("Scorll View/ViewPort/Content/03/TextWorkShop");
        _factoryDesc = transform.FindText("Scorll View/ViewPort/Content/03/TextDesc");
        _piratesLevel = transform.FindText("Scorll View/ViewPort/Content/04/Text");
        _piratesIcon = transform.Find<Image>("Scorll View/ViewPort/Content/04/ImageP/Image");
        _piratesLimit = transform.Find<Transform>("Scorll View/ViewPort/Content/04/Level restrictions").gameObject;
        _piratesLimitText = transform.FindText("Scorll View/ViewPort/Content/04/Level restrictions/Text");
        _objGoBag = transform.Find<Transform>("Scorll View/ViewPort/Content/06").gameObject;
        _btnGoBag = transform.FindButton("Scorll View/ViewPort/Content/06/Button");
        _txtGoBag = transform.FindText("Scorll View/ViewPort/Content/06/Text");
        _txtGoBagDes = transform.FindText("Scorll View/ViewPort/Content/06/TextDesc");
        _goGiftPage = transform.Find<Transform>("Scorll View/ViewPort/Content/07").gameObject;
        _goGiftPageButton = transform.FindButton("Scorll View/ViewPort/Content/07/Button");
        _goGift = transform.FindText("Scorll View/ViewPort/Content/07/TextWorkShop");
        _goGiftDesc = transform.FindText("Scorll View/ViewPort/Content/07/TextDesc");
    }

    /// <summary>
    /// Both branches re-set listeners with SetListener, so calling OnCreate again for another item
    /// rebinds the buttons rather than stacking handlers.
    /// </summary>
    public void OnCreate(int itemID, int count, Action callback)
    {
        _itemId = itemID;
        _count = count;
        _callback = callback;
        if (_itemId == ItemId.StarSeaParticle)
        {
            InitStarSeaParticle();
        }
        else
        {
            Init();
            InitNew();
        }
    }
    /// <summary>
    /// Hides the box, factory, pirate and bag sections, leaving only quick buy and the gift page.
    /// </summary>
    private void InitStarSeaParticle()
    {
        _materialBox.gameObject.SetActive(false);
        _factroy.gameObject.SetActive(false);
        _pira.gameObject.SetActive(false);
        _objGoBag.gameObject.SetActive(false);
        // The price comes from a config attribute, not the shop table. costItem.Num is the crystal
        // cost shown in both the label and the confirmation alert.
        var costItem = new P_Item(Cfg.FuncAttr.GetAttrByName("gold_buy_star_pick_particle"));
        _payMoney.text = string.Format(Lang.Get("花费{0}氪晶直接购买100原初粒子"), costItem.Num);
        _quickBuy.onClick.SetListener(() =>
            {
                // If the flag under key 20 is set, a yes/no alert with a prompt toggle is shown
                // first. Otherwise the purchase goes ahead at once with the same balance check.
                if (Singleton<PromptInfo>.Instance.GetValue(20))
                {
                    int opcode = 20;

                    bool prompt = Singleton<PromptInfo>.Instance.GetValue(opcode);
                    _AlertYesNoWithPrompt _AlertP = _AlertWithPrompt.YesNo(string.Format(Lang.Get("确定花费{0}氪晶购买{1}×100吗？"), costItem.Num, Cfg.Item.GetItemName(_itemId)), costItem.Num, prompt);
                    _AlertP.SetYesCallbackWithPrompt(() =>
                    {
                        _AlertP.Close();
                        // The toggle state is written back under the same key, so the next click
                        // reads the updated choice.
                        Singleton<PromptInfo>.Instance.SetPrompt(opcode, _AlertP.setPrompt);
                        // Item 10 is the balance compared with the cost. On success the server
                        // charge callback rewrites the owned count from server info and broadcasts
                        // RefreshStarSeaParticleNum for other listeners.
                        if (Singleton<BagInfo>.Instance.GetItemCount(10) >= costItem.Num)
                        {
                            Singleton<StarSeaCollectionInfo>.Instance.SendCharge(() =>
                            {
                                _matNeedNum.text = Lang.Get("拥有数量:{0}", Singleton<StarSeaCollectionInfo>.Instance.GetInfo().particle_num.ToString());
                                MessageManager.Show(Lang.Get("购买成功"));
                                EventCenter.Instance.RefreshStarSeaParticleNum.Broadcast();
                            });
                        }
                        else
                        {
                            // If the balance is too low, a jump-confirm dialog opens, passed the
                            // full cost rather than the shortfall.
                            DialogManager.Show<_D_JumpConfirm>().OnShow(JumpType.Kr, costItem.Num);
                        }
                    });
                }
                else
                {
                    if (Singleton<BagInfo>.Instance.GetItemCount(10) >= costItem.Num)
                    {
                        Singleton<StarSeaCollectionInfo>.Instance.SendCharge(() =>
                        {
                            _matNeedNum.text = Lang.Get("拥有数量:{0}", Singleton<StarSeaCollectionInfo>.Instance.GetInfo().particle_num.ToString());
                            MessageManager.Show(Lang.Get("购买成功"));
                            EventCenter.Instance.RefreshStarSeaParticleNum.Broadcast();
                        });
                    }
                    else
                    {
                        DialogManager.Show<_D_JumpConfirm>().OnShow(JumpType.Kr, costItem.Num);
                    }
                }
            });
        
        _goGift.text = Lang.Get("购买礼包");
        bool priceMatch = false;
        // Checks gift ids 100500001 through 100500009, since the upper bound is exclusive. A
        // single existing gift is enough to show the gift entry.
        for (int i = 100500001; i < 100500010; i ++)
        {
            if (Singleton<GiftManager>.Instance.GetGiftById(i) != null)
            {
                priceMatch = true;
            }
        }
        if (priceMatch)
        {
            _goGiftPage.gameObject.SetActive(true);
            _goGiftDesc.text = Lang.Get("购买每日礼包获取");
            _goGiftPageButton.onClick.SetListener(() =>
            {
                DialogManager.Show<_D_Gift>().OnShowTab(GiftTabType.Daily);
            });
        }
        else
        {
            _goGiftPage.gameObject.SetActive(false);
            _goGiftDesc.text = Lang.Get("礼包已经售罄");
        }
    }
    /// <summary>
    /// Sets up every route for an ordinary item. Each section's visibility is decided anew, because
    /// a section may have been hidden by an earlier item.
    /// </summary>
    public void Init()
    {
        // Only the particle branch uses the gift page.
        _goGiftPage.gameObject.SetActive(false);
        var price = Cfg.ShopItem.GetItemGoldPrice(_itemId);
        _payMoney.text = string.Format(Lang.Get("花费{0}氪晶直接购买"), price);
        // RefreshCount may have slid _move to x = -550 and disabled the button for a previous
        // item, so both are reset here.
        _move.localPosition = Vector3.zero;
        _useMaterialBox.interactable = true;

        _quickBuy.onClick.SetListener(() =>
        {
            if (Singleton<PromptInfo>.Instance.GetValue(20))
            {
                int opcode = 20;

                bool prompt = Singleton<PromptInfo>.Instance.GetValue(opcode);
                // The confirmation quotes the shop gold price for a single unit.
                _AlertYesNoWithPrompt _AlertP = _AlertWithPrompt.YesNo(string.Format(Lang.Get("确定花费{0}氪晶购买{1}×1吗？"), price, Cfg.Item.GetItemName(_itemId)), price, prompt);
                _AlertP.SetYesCallbackWithPrompt(() =>
                {
                    Singleton<PromptInfo>.Instance.SetPrompt(opcode, _AlertP.setPrompt);
                    // The balance check on item 10 happens after confirmation. The alert is closed
                    // in both outcomes, and the purchase only goes ahead when the balance covers
                    // the price.
                    if (ItemHelper.IsCountEnough(10, price))
                    {
                        _AlertP.Close();
                        // Sends buyItem with [itemId, 1]. The int returned is taken as the amount
                        // spent, subtracted from local gold, and one item is added before the
                        // counts are refreshed.
                        Rpc.SendWithTouchBlocking<int>("buyItem", Json.ToJsonString(new object[] { _itemId, 1 }), (data) =>
                        {
                            Uinfo.Instance.Player.AddGold(-data);
                            Uinfo.Instance.AddItem(_itemId, 1);
                            MessageManager.Show(Lang.Get("购买成功"));
                            RefreshCount();
                        });


                    }
                    else
                    {
                        _AlertP.Close();
                    }
                });
            }
            else
            {
                // With confirmation off, an insufficient balance does nothing visible.
                if (ItemHelper.IsCountEnough(10, price))
                {
                    Rpc.SendWithTouchBlocking<int>("buyItem", Json.ToJsonString(new object[] { _itemId, 1 }), (data) =>
                    {
                        Uinfo.Instance.Player.AddGold(-data);
                        Uinfo.Instance.AddItem(_itemId, 1);
                        MessageManager.Show(Lang.Get("购买成功"));
                        RefreshCount();
                    });


                }
            }

        });
        // The fourth item-way entry holds the box item id as text. Empty or "0" means there is no
        // box. Anything else must parse as an int, or int.Parse throws.
        var boxID = Cfg.ItemWay.GetItemWay4(_itemId);
        if (!string.IsNullOrEmpty(boxID) && !boxID.Equals("0") && _materialBox != null)
        {
            var itemid = int.Parse(boxID);
            _boxCount = Singleton<BagInfo>.Instance.GetItemCount(itemid);
            // The box name is colored by the quality of the requested item, not of the box.
            _matBoxName.text = string.Format("<Color={0}>{1}</Color>", _ColorConfig.GetQuaColorText(Cfg.Item.GetItemQua(_itemId)), Cfg.Item.GetItemName(itemid));
            _materialBoxCount.text =_boxCount.ToString();
            _materialDesc.text = Cfg.Item.GetItemDesc(itemid);
            // Shown only when at least one box is owned. For example, a count of 0 keeps the
            // section hidden even though its texts are filled.
            _materialBox.SetActive(_boxCount > 0);
            _useMaterialBox.onClick.SetListener(() =>
            {
                // The use dialog reports how many boxes were used. Subtracting that number and
                // reaching 0 triggers the slide-out in RefreshCount.
                DialogManager.Show<_D_BagUseItem>().Show(itemid, -1, (useItemNum) =>
                {
                    _boxCount = _boxCount - useItemNum;
                    RefreshCount();
                });
            });
        }
        else
        {
            _materialBox.SetActive(false);
        }

        // The factory route is shown only for quality 3 or higher.
        if (Cfg.Item.GetItemQua(_itemId) < 3)
        {
            _factroy.SetActive(false);
        }
        else
        {
            _factroy.SetActive(true);
            _txtWorkShop.text = Cfg.ItemWay.GetItemWay1(_itemId);
            _factoryDesc.text = Lang.Get("生产装备打造所需的材料");
            // The button is shown only when building 28 is active. The click then checks
            // separately whether it is unlocked.
            var isActive = Singleton<BuildingInfo>.Instance.IsBuildingActive(28);
            _goFactory.gameObject.SetActive(isActive);
            _goFactory.onClick.SetListener(() =>
            {
                // If the building has no bubble tip, or the tip is hidden, the workshop dialog
                // opens over the city and this dialog closes. If a tip is showing, the game
                // switches to the City scene if needed, moves to the building and closes all
                // dialogs.
                if (Singleton<BuildingInfo>.Instance.IsBuildingUnlock(28))
                {
                    var building = _BuildingManager.Instance.FindBuildingItem(28);
                    var bubble = building.BuildingUi.GetBubbleTip();
                    if (bubble == null || !bubble.IsTipShow())
                    {
                        DialogManager.Show<_D_Workshop>().OnShow();
                        _D_QuickGetProp.instance.Close();
                    }
                    else
                    {
                        if (_GameSceneManager.Instance.CurrentScene.Name != "City")
                        {
                            _GameSceneManager.Instance.SwitchScene("City");
                        }
                        _CityMoveHelper.Instance.MoveToTargetBuildingPos(28);
                        DialogManager.CloseAllDialog();
                    }
                    
                }
                else
                {
                    Alert.Ok(Lang.Get("材料工厂未解锁！"));
                }
            });
        }
        // The listener is always bound here, but InitNew decides whether the button is visible.
        _goPirates.onClick.SetListener(() =>
        {
            WorldConfig.WorldController.EnterWorld(false);
            if (_callback != null)
            {
                _callback.Invoke();
            }
        });

        // The bag route uses MatColorName indexed by quality. Because the check limits quality to
        // 3 through 5, only those entries of the table are read.
        if (IsShowGoBagButton())
        {
            _objGoBag.SetActive(true);
            _txtGoBag.text = string.Format("<Color={0}>{1}</Color>",
                _ColorConfig.GetQuaColorText(Cfg.Item.GetItemQua(_itemId)),
                Lang.Get("分解{0}品质装备", Constans.MatColorName[Cfg.Item.GetItemQua(_itemId)]));
            _txtGoBagDes.text = Lang.Get("图纸充裕时，重复打造和分解装备可获得更多{0}品质材料", Constans.MatColorName[Cfg.Item.GetItemQua(_itemId)]);
            _btnGoBag.onClick.SetListener(() =>
            {
                DialogManager.Show<_D_Bag>().OnShow(2);
                _D_QuickGetProp.instance.Close();
                if (_callback != null)
                {
                    _callback.Invoke();
                }
            });
        }
        else
        {
            _objGoBag.SetActive(false);
        }
        
    }

    /// <summary>
    /// Inclusive range check: qualities 3, 4 and 5 return true, and 2 or 6 return false.
    /// </summary>
    private bool IsShowGoBagButton()
    {
        var color = Cfg.Item.GetItemQua(_itemId);
        return color >= 3 && color <= 5;
    }

    /// <summary>
    /// Shows the pirate section only when the third item-way entry has text. It then locks the
    /// button by map step.
    /// </summary>
    private void InitNew()
    {
        _pira.SetActive(false);
        var itemway3 = Cfg.ItemWay.GetItemWay3(_itemId);
        var itemway3ICON = Cfg.ItemWay.GetItemWay3Icon(_itemId);
        var itemway2ICON = Cfg.ItemWay.GetItemWay2Icon(_itemId);
        if (!string.IsNullOrEmpty(itemway3) && !itemway3.Equals("0"))
        {
            _piratesLevel.text = itemway3;
            _pira.SetActive(true);
        }
        if (!string.IsNullOrEmpty(itemway3ICON) && !itemway3ICON.Equals("0"))
        {
            _piratesIcon.sprite = JDResources.Load<Sprite>(itemway3ICON);
        }

        var mapStep = WorldUtils.Inst.GetMapStep();
        var step3 = Cfg.ItemWay.GetItemOpenStep(Cfg.ItemWay.GetItemWay3Limit(_itemId));
        // For example, with the map at step 2 and the route needing step 4, the button is hidden
        // and the limit label names step 4. At step 4 or higher, the button returns and the label
        // hides.
        if (mapStep < step3)
        {
            _goPirates.gameObject.SetActive(false);
            _piratesLimit.SetActive(true);
            _piratesLimitText.text = string.Format(Lang.Get("{0}\n阶段开启"), MapStep.GetMapStepString(step3));
        }
        else
        {
            _goPirates.gameObject.SetActive(true);
            _piratesLimit.SetActive(false);
        }
    }

    /// <summary>
    /// Does nothing if the box section was not found.
    /// </summary>
    private void RefreshCount()
    {
        if (_materialBox != null)
        {
            // At zero boxes, the use button is disabled at once. The section then moves to x = 30
            // over 0.2 s, waits 0.2 s, moves to x = -550 over 0.5 s, and is deactivated after
            // about 0.9 s in total.
            if (_boxCount == 0)
            {
                _useMaterialBox.interactable = false;
                var seq = DOTween.Sequence();
                seq.Append(_move.DOLocalMoveX(30f, 0.2f)).AppendInterval(0.2f).Append(_move.DOLocalMoveX(-550, 0.5f));
                seq.OnComplete(() =>
                {
                    _materialBox.SetActive(false);
                    seq.Kill();
                    seq = null;
                });
            }
            else
            {
                _useMaterialBox.interactable = true;
                var own = Uinfo.Instance.Bag.GetItemCount(_itemId);
                // Owned below required shows the count in red, otherwise green. For example, own 3
                // and need 5 shows a red "3/5".
                if (own < _count)
                {
                    _matNeedNum.text = string.Format(Lang.Get("拥有数量：<color={2}>{0}</color>/{1}"), own, _count, "#ff0000ff");
                }
                else
                {
                    _matNeedNum.text = string.Format(Lang.Get("拥有数量：<color={2}>{0}</color>/{1}"), own, _count, "#00ff00ff");
                }
                _materialBoxCount.text = _boxCount.ToString();
                _useMaterialBox.gameObject.SetActive(_boxCount>0);
            }
        }
    }
}
