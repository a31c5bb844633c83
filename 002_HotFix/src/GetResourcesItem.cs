/*
 * Drives one row for getting an item quickly. InitUI binds the icon and buy-limit widgets, then
 * InitUIItems binds the rest. Init stores the item id, needed count and price, works out the shown
 * price, and calls RefreshUI to choose between a use layout and a buy layout from the id, price
 * and owned count. Refresh then replaces the buy button with a level-requirement label for certain
 * unowned items. Init writes _iconImg, which InitUI assigns, so InitUI must run first.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 快速获取资源item
/// </summary>
public class GetResourcesItem
{
    /// <summary>
    /// Used by Refresh as the commander level required for items 10005–10007; limit2 is the level
    /// required for 10009–10011.
    /// </summary>
    private int limit1 = 45; //各兵种槽位数默认最大值
    private int limit2 = 70;
    private Text _nameText;
    private Text _descText;
    public Button _btn;
    private Text _btnText;
    private Text _priceText;
    private Image _bgUse;
    private Image _bgBuyUse;
    private Image _bgUseCoin;
    private Text _leftText;

    private int _id; //道具Id
    private int _price; //道具价格
    /// <summary>
    /// _costNum is the amount needed and _ownedNum is the bag count read in Init; RefreshUI uses
    /// both without reading the bag again.
    /// </summary>
    private int _costNum = 0;
    private int _ownedNum = 0;
    protected Transform transform;
    public GameObject gameObject;

    // 各兵种限达等级
    // 10005  轻坦槽位
    // 10006  重坦槽位
    // 10007  战机槽位
    // 10009  轻坦攻击等级限制
    // 10010  重坦攻击等级限制
    // 10011  战机攻击等级限制

   private GameObject _objLimitMask;

    #region  == pk 二维码关于UI的修改==

    [SerializeField]
    private Image _iconImg;

    [SerializeField]
    private GameObject _buyButton; //购买
    [SerializeField]
    private GameObject _buyLimit; //限制购买
    [SerializeField]
    private Text _buyLimitText; //购买限制
    private int _itemId;
    #endregion


    #region == 商店里的寻宝图==

    /// <summary>
    /// Set by InitUI; its transform becomes the root that InitUIItems searches.
    /// </summary>
    private ObjectGroup UI;

    #endregion

    public void InitUIItems(Transform trs)
    {
        transform = trs;
        gameObject = transform.gameObject;
        _nameText = transform.FindText("NameText");
        _descText = transform.FindText("DescText");
        _btn = transform.FindButton("Button");
        _btnText = transform.FindText("Button/Text");
        _priceText = transform.FindText("Nub/PriceText");
        _bgUse = transform.Find<Image>("Button/UseBg");
        _bgBuyUse = transform.Find<Image>("Button/BuyUseBg");
        _bgUseCoin = transform.Find<Image>("Button/CoinBg");
        _leftText = transform.FindText("Nub/LeftText");

        // Every RefreshUI call hides this mask; only ShowLimitMask shows it again.
        _objLimitMask = transform.Find<GameObject>("Mask");
    }

    private void Awake()
    {
      

    }

    public virtual void Init(int id)
    {
        // A count of 1 and a price of -1 send Init down the config-price path unless the item is
        // privileged.
        Init(id, 1, -1, null);
    }

    public virtual void Init(int id, int count, int price, string desc)
    {
        _id = id;
        _costNum = count;
        _ownedNum = (int)Uinfo.Instance.Bag.GetItemCount(_id);
        // For 70038, RefreshUI sets _btnText again in both of its branches, so of this block only
        // the name persists.
        if (id == 70038 && count == 0)
        {
            _nameText.text = Lang.Get("购买活动行动力礼包");
            _btnText.text = Lang.Get("前往");
        }
        else
        {
            _nameText.text = Cfg.Item.GetItemName(id);
        }

        if (desc != null)
        {
            _descText.text = desc;
        }
        else
        {
            _descText.text = Cfg.Item.GetItemDesc(id);
        }

        // Item 12004 is priced at 0 whatever price is passed in.
        if (id == 12004)
        {
            _price = 0;
        }
        else if (price < 0 && !Cfg.Item.CheckPrivilege(id)) 
        {
            // Charges only for the shortfall. Example: unit gold price 50, count 3, owned 1 gives
            // 50 * max(0, 3 - 1) = 100; owning 3 or more gives 0.
            _price = Cfg.ShopItem.GetItemGoldPrice(id)*Mathf.Max(0, (count - _ownedNum));
    	}
        else
        {
            // A price of 0 or more is used as given, as is any price at all for a privileged item.
            _price = price;
        }
        // GetPrice parses the price back from this label, so the label must keep a plain integer.
        _priceText.text = "" + _price;

        RefreshUI(id);

        #region == copy成产品自身的样式==

        _itemId = id;

        if (id == 70038 && count > 0)
        {
            _iconImg.sprite = Cfg.Item.GetItemIcon(10); //活动行动力礼包 写死的item id
        }
        else
        {
            _iconImg.sprite = Cfg.Item.GetItemIcon(id);
        }
        Refresh();

        #endregion
    }

    public int GetPrice()
    {
        // Reflects whatever the last Init wrote to the label.
        return int.Parse(_priceText.text);
    }

    /// <summary>
    /// The id argument is not read; every branch tests the _id stored by Init.
    /// </summary>
    public void RefreshUI(int id)
    {
        _objLimitMask.SetActive(false);
        _bgUseCoin.gameObject.SetActive(false);
        if (_id == 13)
        {
            // For this id the layout follows the price alone, not the owned count.
            if (_price > 0)
            {
                // 购买
                _bgUse.gameObject.SetActive(false);
                _bgBuyUse.gameObject.SetActive(true);
                _leftText.gameObject.SetActive(false);
                _priceText.gameObject.SetActive(true);
                if (_costNum > 1)
                {
                    // The label shows the shortfall: cost 5 with 2 owned reads as 3.
                    _btnText.text = string.Format(Lang.Get("购买{0}个"), _costNum - _ownedNum);
                }
                else
                {
                    _btnText.text = Lang.Get("购买并使用");
                }
            }
            else
            {
                // 使用
                _bgUse.gameObject.SetActive(true);
                _bgBuyUse.gameObject.SetActive(false);
                _leftText.gameObject.SetActive(false);
                _priceText.gameObject.SetActive(false);
                _leftText.text = string.Format(Lang.Get("剩余数量： {0}"), GLobal.NumFormat(_ownedNum));
                _btnText.text = Lang.Get("使用");
            }
        }
        else if (_id == 70038)
        {
            if (_price > 0)
            {
                // 购买
                _bgUse.gameObject.SetActive(false);
                _bgBuyUse.gameObject.SetActive(true);
                _leftText.gameObject.SetActive(false);
                _priceText.gameObject.SetActive(true);
                // This branch passes the count as an argument to Lang.Get instead of formatting
                // the result with string.Format as the other branches do.
                _btnText.text = Lang.Get("购买{0}个", _costNum);
            }
            else
            {
                // 使用
                _bgUse.gameObject.SetActive(true);
                _bgBuyUse.gameObject.SetActive(false);
                _leftText.gameObject.SetActive(false);
                _priceText.gameObject.SetActive(false);
                _btnText.text = Lang.Get("前往");
            }
        }
        else if (_id == 18002)
        {
            // 使用 金币道具
            _bgUse.gameObject.SetActive(true);
            _bgBuyUse.gameObject.SetActive(false);
            _leftText.gameObject.SetActive(true);
            _priceText.gameObject.SetActive(false);
            _leftText.text = GetLeftItemNumString(_ownedNum);
            _btnText.text = Lang.Get("使用");
            // With none owned, the use background is hidden but the label still shows the use text
            // and the remaining count.
            if (_ownedNum <= 0)
            {
                _bgUse.gameObject.SetActive(false);
            }
        }
        else if (_id == 18001)
        {
            // 使用 油品道具
            _bgUse.gameObject.SetActive(true);
            _bgBuyUse.gameObject.SetActive(false);
            _leftText.gameObject.SetActive(true);
            _priceText.gameObject.SetActive(false);
            _leftText.text = string.Format(Lang.Get("剩余数量： {0}"), GLobal.NumFormat(_ownedNum));
            _btnText.text = Lang.Get("使用");
            if (_ownedNum <= 0)
            {
                _bgUse.gameObject.SetActive(false);
            }
        }
        else
        {
            // Other items switch to the use layout once the owned count covers the cost. Example:
            // cost 1 with 0 owned gives the buy layout and the single-item text.
            if (_ownedNum >= _costNum)
            {
                // 使用
                _bgUse.gameObject.SetActive(true);
                _bgBuyUse.gameObject.SetActive(false);
                _leftText.gameObject.SetActive(true);
                _priceText.gameObject.SetActive(false);
                _leftText.text = string.Format(Lang.Get("剩余数量： {0}"), GLobal.NumFormat(_ownedNum));
                _btnText.text = Lang.Get("使用");
            }
            else
            {
                // 购买
                _bgUse.gameObject.SetActive(false);
                _bgBuyUse.gameObject.SetActive(true);
                _leftText.gameObject.SetActive(false);
                _priceText.gameObject.SetActive(true);
                if (_costNum > 1)
                {
                    _btnText.text = string.Format(Lang.Get("购买{0}个"), _costNum - _ownedNum);
                }
                else
                {
                    _btnText.text = Lang.Get("购买并使用");
                }
            }
        }
    }

    private string GetLeftItemNumString(int num)
    {
        // Counts of 10000 and above go through NegaNumFormat with a trailing plus; smaller counts
        // are printed unchanged.
        if (num >= 10000)
        {
            return string.Format(Lang.Get("剩余数量：{0}+"), GlobalUtils.NegaNumFormat(num));
        }
        else
        {
            return string.Format(Lang.Get("剩余数量： {0}"), num);
        }
    }


    /// <summary>
    /// Binds the icon and the buy-limit widgets from the ObjectGroup, then binds the shared widgets
    /// through InitUIItems on the same transform.
    /// </summary>
    public void InitUI(ObjectGroup obj)
    {
        UI = obj;
        _iconImg = UI.Get<Image>("_iconImg");
        _buyButton = UI.Get<Transform>("Button").gameObject;
        _buyLimit = UI.Get<Transform>("DisableBg").gameObject;
        _buyLimitText = UI.Get<Text>("LimitText");

        InitUIItems(UI.transform);
    }

    void Refresh()
    {
        // Does nothing unless all three limit widgets are non-null.
        if (_buyButton != null && _buyLimit != null && _buyLimitText != null)
        {
            P_ItemInBag item = Uinfo.Instance.Bag.GetItem(_itemId); //检查现在时候是否拥有该装备
            int level = Uinfo.Instance.Player.Info.ulevel;          //等级

            _buyLimit.gameObject.SetActive(false);
            _buyButton.SetActive(true);

            // Owning a non-zero stack keeps the buy button visible whatever the player's level.
            if (item != null && item.count != 0)
            {
                _buyButton.SetActive(true);
                _buyLimit.SetActive(false);
            }
            else //进商店购买的物品限制
            {
                // Example: at level 40 with item 10006 not owned, 40 < 45, so the button is hidden
                // and the label shows 45.
                if ( _itemId == 10005 || _itemId == 10006 || _itemId == 10007)
                {
                    if (level < limit1)
                    {
                        _buyButton.SetActive(false);
                        _buyLimit.SetActive(true);
                        _buyLimitText.text = string.Format(Lang.Get("指挥官\n{0}级"), limit1);
                    }
                }
                if ( _itemId == 10009 || _itemId == 10010 || _itemId == 10011)
                {
                    if (level < limit2)
                    {
                        _buyButton.SetActive(false);
                        _buyLimit.SetActive(true);
                        _buyLimitText.text = string.Format(Lang.Get("指挥官\n{0}级"), limit2);
                    }
                }
            }
        }
    }

    public void ShowLimitMask()
    {
        // Stays visible until the next RefreshUI call hides it.
        _objLimitMask.SetActive(true);
    }
}
