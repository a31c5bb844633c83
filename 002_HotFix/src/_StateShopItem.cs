/*
 * Shows one shop entry: Refresh fills name, icon, quality color, count, price, purchase limit and
 * the new-item corner from a P_StateStopItem, and binds the buy click to open the purchase dialog
 * for that item.
 */
using UnityEngine;
using UnityEngine.UI;

public class _StateShopItem : ListItem
{
    private Text _txtName;
    private Image _imgSprite;
    private Image _imgQua;
    private Text _txtCount;
    private Text _txtPrice;
    private Text _textLimitBuy;
    private GameObject _objCorner;
    private Button _btnBuy;
    public override void OnCreate()
    {
        _txtName = transform.Find<JDText>("Content/Text_Title");
        _imgSprite = transform.Find<Image>("Content/Icon/Image");
        _imgQua = transform.Find<Image>("Content/Icon/ImageQua");
        _txtCount = transform.Find<JDText>("Content/TextCount");
        _txtPrice = transform.Find<JDText>("Content/Price/TextKr/Text");
        _textLimitBuy = transform.Find<JDText>("Content/TextLimit");
        _objCorner = transform.Find<GameObject>("Content/corner");
        _btnBuy = transform.FindButton("Content");
    }

    public void Refresh(P_StateStopItem item)
    {
        _txtName.text = Cfg.Item.GetItemName(item.itemid);
        _imgSprite.sprite = Cfg.Item.GetItemIcon(item.itemid);
        _imgQua.color = _ColorConfig.GetQuaColorHSV(Cfg.Item.GetItemQua(item.itemid));
        // A count of zero or less leaves the count text empty.
        _txtCount.text = item.item_count > 0 ? item.item_count.ToString() : "";
        _txtPrice.text = item.help_score.ToString();

        // Type 1 entries show no purchase limit; all others show stock_num against max_sell_count.
        _textLimitBuy.text = item.type == 1 ? string.Empty : Lang.Get("限购{0}/{1}次", item.stock_num, item.max_sell_count);
        _objCorner.SetActive(item.is_new > 0);
        // The handler captures this call's item, so the dialog opens with the data from the latest
        // Refresh.
        _btnBuy.onClick.SetListener(() => DialogManager.Show<_D_BuyStateItem>().OnShow(item));
    }
}
