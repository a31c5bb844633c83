/*
 * A two-tab shop dialog whose list logic lives in a _RebelBattleShopTab behaviour attached to the
 * dialog's own object. Tab 0 shows mode 20003, every entry Cfg.Activity2071 gives for the current
 * rebel step. Tab 1 shows mode 20002, entries of shop 20002 filtered by step. Each row
 * (_RebelShop3Item) records which config type filled it, so its buy button opens the matching
 * _D_RebelShop_Buy overload. An item-update event re-renders the current tab so counts stay
 * current after purchases.
 */
using UnityEngine;
using UnityEngine.UI;

public class _D_RebelBattle_Shop3 : Dialog
{
    private Button _closeBtn;
    private Button _btnTab1;
    private Button _btnTab2;
    private Sprite[] _spBtnTab;
    private _RebelBattleShopTab _tab;
    /// <summary>
    /// Holds the current tab (0 or 1) so the item-update event can redraw the same tab.
    /// </summary>
    private int _index;

    protected override void InitRef()
    {
        _closeBtn = transform.Find<Button>("CloseButton");
        _btnTab1 = cuh.Get<Button>("TabBtn1");
        _btnTab2 = cuh.Get<Button>("TabBtn2");
        // Saves the starting sprites of both tabs; SetTab swaps them so the sprite TabBtn1 started
        // with always marks the selected tab.
        _spBtnTab = new Sprite[] {
            _btnTab1.image.sprite,_btnTab2.image.sprite
        };
        // The behaviour's Awake finds its child widgets through the ObjectGroup on this same
        // transform.
        _tab = transform.gameObject.AddBehaviour<_RebelBattleShopTab>();
    }

    public override bool IsFullScreen()
    {
        return false;
    }
    protected override void OnCreate()
    {
        _closeBtn.onClick.AddListener(Close);
        _btnTab1.onClick.AddListener(() =>
        {
            SetTab(0);
        });
        _btnTab2.onClick.AddListener(() =>
        {
            SetTab(1);
        });
        // Any player item change redraws the current tab, so header counts and rows update after a
        // purchase.
        AddBufferedEvent(EventCenter.Instance.UpdatePlayerItem, () =>
        {
            SetTab(_index);
        });
    }

    public void OnShow()
    {
        SetTab(0);
    }
    /// <summary>
    /// Example: SetTab(1) gives TabBtn2 the "selected" sprite and shows mode 20002; any other index
    /// is treated as tab 0 and shows mode 20003.
    /// </summary>
    private void SetTab(int index)
    {
        _index = index;
        if (index==1)
        {
            _btnTab1.image.sprite = _spBtnTab[1];
            _btnTab2.image.sprite = _spBtnTab[0];
            _tab.OnShow(20002);
        }
        else
        {
            _btnTab1.image.sprite = _spBtnTab[0];
            _btnTab2.image.sprite = _spBtnTab[1];
            _tab.OnShow(20003);
        }
    }
}
internal class _RebelBattleShopTab : JDBehaviour
{
    private Text _itemName;
    private Image _itemIcon;
    private Transform _listRoot;
    private System.Collections.Generic.List<_RebelShop3Item> _list;
    private ObjectGroup _item0;
    private ObjectGroup UI;
    private int _costItemId;
    private int _mode;

    /// <summary>
    /// Needs an ObjectGroup component on the same object; every widget lookup goes through it.
    /// </summary>
    public override void Awake()
    {
        UI = transform.GetComponent<ObjectGroup>();
        _itemName = UI.Get<Text>("_itemName");
        _itemIcon = UI.Get<Image>("_itemIcon");

        _listRoot = UI.Get<Transform>("Content");
        _item0 = UI.Get<ObjectGroup>("ListModel");
        _item0.gameObject.SetActive(false);
       
        _list = new System.Collections.Generic.List<_RebelShop3Item>();


    }

    /// <summary>
    /// Clones the hidden template, parents it under the list root while keeping its local layout,
    /// and returns the new last row.
    /// </summary>
    private _RebelShop3Item AddItem()
    {
        _list.Add(new _RebelShop3Item(UnityEngine.Object.Instantiate(_item0)));
        _list[_list.Count - 1].gameObject.transform.SetParent(_listRoot, false);
        return _list[_list.Count - 1];

    }

    /// <summary>
    /// Hides all pooled rows, fills rows for the chosen mode and grows the pool when rows run out,
    /// then updates the currency header for that mode.
    /// </summary>
    public void OnShow(int mode)
    {
        _mode = mode;
        foreach (var item in _list)
        {
            item.gameObject.SetActive(false);
        }
        // Mode 20003 shows every entry returned for the current step with no further filter; any
        // other mode is handled as the 20002 shop.
        if (mode==20003)
        {
            _costItemId = 50019;
           System.Collections.Generic.List< cfg_act_2071_shop> items = Cfg.Activity2071.GetShopData(ActInfo_2071.Instance.RebelData.step);
            int index = 0;
            for (int i = 0; i < items.Count; i++)
            {
                var item = items[i];
                // When index equals the pool size a new row is created; otherwise an existing
                // hidden row is refilled and shown again.
                if (index == _list.Count)
                {

                    AddItem().SetItem(item);
                }
                else
                {
                    _list[index].SetItem(item);
                }
                index++;
            }

        }
        else
        {
            _costItemId = 50005;
            int index = 0;
            foreach (var item in Cfg.Act20001Shop.GetShopItems(20002))
            {

                // Only entries whose step is at or below the current rebel step take a row.
                if (item.step <= ActInfo_2071.Instance.RebelData.step)
                {
                    if (index == _list.Count)
                    {

                        AddItem().SetItem(item);
                    }
                    else
                    {
                        _list[index].SetItem(item);
                    }
                    index++;
                }
            }
        }

            // The header shows the current mode's currency and how many of it the bag holds, e.g.
            // "<name> x12".
            _itemName.text = string.Format("{0} x{1}", Cfg.Item.GetItemName(_costItemId), Uinfo.Instance.Bag.GetItemCount(_costItemId));
        _itemIcon.sprite = Cfg.Item.GetItemIcon(_costItemId);
    }
    public void BuyItem(int id, int type, int count, int itemid)
    {
       // The list is redrawn in the same mode once ActInfo_2071 reports that the purchase
       // finished.
       ActInfo_2071.Instance.BuyItemsInRiotShop(id, type, count, itemid, () =>
       {
           OnShow(_mode);
       }
        ); 
    }
}
/// <summary>
/// One shop row that can be filled from either config type; _mode records which SetItem ran last so
/// the buy button opens the right dialog.
/// </summary>
internal class _RebelShop3Item
{
    private Text _name;
    private Image _icon;
    private Text _desc;
    private Button _btnBuy;
    private Text _costToken;
    private ObjectGroup UI;
    private int _mode;
    private cfg_act_20001_shop _item;
    private cfg_act_2071_shop _item2;
    private int _costItemId;
    private int _costItemCount;
    private int _getItemId;
    private int _getItemCount;

    public GameObject gameObject
    {
        get
        {
            if (UI != null)
            {
                return UI.gameObject;
            }
            return null;
        }
    }
    public _RebelShop3Item(ObjectGroup ui)
    {
        UI = ui;
        _name = UI.Get<Text>("_name");
        _desc = UI.Get<Text>("_desc");
        _costToken = UI.Get<Text>("_costToken");
        _btnBuy = UI.Get<Button>("_btnBuy");
        _icon = UI.Get<Image>("_icon");
        // Mode and stored entries are read at click time, so the dialog gets whatever the last
        // SetItem set.
        _btnBuy.onClick.AddListener(() =>
        {
            if (_mode == 20002)
            {
                DialogManager.Show<_D_RebelShop_Buy>().Show(_costItemId, _item);
            }
            else
            {
                DialogManager.Show<_D_RebelShop_Buy>().Show(_item2);

            }
            
        });
    }


    /// <summary>
    /// Fills the row from a 20001-shop entry; the currency is always item 50005 and the price is
    /// need_point.
    /// </summary>
    public void SetItem(cfg_act_20001_shop item)
    {
        _mode= 20002;
        gameObject.SetActive(true);
        _item = item;
        
         _getItemCount = item.count;
        _getItemId = item.itemid;
        _costItemId =50005;
        _costItemCount = item.need_point;
        // Names get an "x<count>" suffix only when more than one unit is granted.
        if (_getItemCount > 1)
        {
            _name.text = Cfg.Item.GetItemName(_getItemId) + "x" + _getItemCount;
        }
        else
        {
            _name.text = Cfg.Item.GetItemName(_getItemId);
        }

        _desc.text = Cfg.Item.GetItemDesc(_getItemId);
        _icon.sprite = Cfg.Item.GetItemIcon(_getItemId);
        _costToken.text = _costItemCount.ToString();
    }
    public void SetItem(cfg_act_2071_shop item)
    {
        _mode = 20003;
        gameObject.SetActive(true);
        _item2 = item;
        // Both item strings are parsed and only the first entry of each list is used for the
        // reward and for the price.
        P_Item getItem = GlobalUtils.ParseItem(_item2.items)[0];
        P_Item costItem = GlobalUtils.ParseItem(_item2.need_items)[0];

        _getItemCount =getItem.count;
        _getItemId = getItem.id;
        _costItemId = costItem.id;
        _costItemCount = costItem.count;

        if (_getItemCount > 1)
        {
            _name.text = Cfg.Item.GetItemName(_getItemId) + "x" + _getItemCount;
        }
        else
        {
            _name.text = Cfg.Item.GetItemName(_getItemId);
        }

        _desc.text = Cfg.Item.GetItemDesc(_getItemId);
        _icon.sprite = Cfg.Item.GetItemIcon(_getItemId);
        _costToken.text = _costItemCount.ToString();
    }

}
