/*
 * Renders one row of the entrust shop list and passes its buy click to a callback supplied by the
 * owning view. OnCreate looks up the child components once and wires the button. The listener
 * reads _itemInfo and _buyItem only when clicked, so Refresh must run before the first click, and
 * a reused row always buys the entry it last displayed. Refresh fills the icon, quality colour,
 * price, stack count, name, currency icon and remaining limit from a P_EntrustItem.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
public class WTShopItem : ListItem
{
    private Image _icon;
    private Button _buyButton;
    private Text _costText;
    private P_EntrustItem _itemInfo;
    private Image _imageQua;
    private Text _countText;
    private Text _txtName;
    private GameObject typeIcon1;
    private GameObject typeIcon2;
    private Text _leftCountText;
    private Action<P_EntrustItem> _buyItem;

    public override void OnCreate()
    {
        InitRef();
        _buyButton.onClick.SetListener(() =>
        {
            _buyItem(_itemInfo);
        });
    }

    private void InitRef()
    {
        _icon = transform.FindImage("Icon/Image", true);
        _buyButton = transform.GetComponent<Button>();
        _costText = transform.Find<Text>("Price/TextKr/Text", true);
        _imageQua = transform.Find<Image>("Icon/ImageQua", true);
        _countText = transform.Find<JDText>("Icon/TextCount", true);
        _leftCountText = transform.Find<JDText>("TextLimit", true);
        _txtName = transform.Find<JDText>("Text_Title", true);
        typeIcon1 = transform.Find<GameObject>("Price/TextKr/Image1", true);
        typeIcon2 = transform.Find<GameObject>("Price/TextKr/Image2", true);
    }

    public void Refresh(P_EntrustItem entrustItem, Action<P_EntrustItem> action)
    {
        _itemInfo = entrustItem;
        _buyItem = action;

        _imageQua.color = _ColorConfig.GetQuaColorHSV(Cfg.Item.GetItemQua(_itemInfo.item_id));
        _icon.sprite = Cfg.Item.GetItemIcon(_itemInfo.item_id);
        // The cost field becomes a P_Item: its count is the price text, and its id picks which
        // currency icon shows below.
        P_Item costItem = new P_Item(_itemInfo.cost);
        _costText.text = costItem.count.ToString();
        
        _countText.text = GLobal.NumFormat(_itemInfo.count);

        //默认是物品名称
        _txtName.text = Cfg.Item.GetItemName(_itemInfo.item_id);
        
        // For item 70032 with a nonzero ship_id, the ship name goes in front of the item name; in
        // every other case the plain item name set above stays.
        if (entrustItem.ship_id != 0 && entrustItem.item_id == 70032)
        {
            _txtName.text = Lang.Get("{0}{1}",Cfg.Ship.GetShipName(entrustItem.ship_id),Cfg.Item.GetItemName(_itemInfo.item_id));
        }
        // Exactly one of the two currency icons is active: the first for JuniorVoucher costs, the
        // second for any other cost item.
        if(costItem.id == ItemId.JuniorVoucher)
        {
            typeIcon1.SetActive(true);
            typeIcon2.SetActive(false);
        }
        else
        {
            typeIcon2.SetActive(true);
            typeIcon1.SetActive(false);

        }
        // A limit of zero blanks the remaining-count label and ends the refresh early.
        if (_itemInfo.limit == 0)
        {
            _leftCountText.text = "";
            return;
        }
        _leftCountText.text = Lang.Get("剩余：{0}", GLobal.NumFormat(_itemInfo.limit));
    }
}
