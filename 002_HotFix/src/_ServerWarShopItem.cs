/*
 * Fills one row of the shop list from a P_StopItem and forwards a tap on the row to the buy
 * callback given in SetItem.
 */
using System;
using UnityEngine.UI;


internal class _ServerWarShopItem : ListItem
{
    private Text Text_Title, TextCount, TextBuyCount, TextKr, TextBuyLv;
    private Image Image, ImageQua;
    private Button _buttonBuy;
    private P_StopItem itemInfo;
    private cfg_item itemConfig;
    private cfg_manufactory shipEquipData;
    private Action<P_StopItem> buyAction = null;
    private int itemId, itemCount, shipEquipId;

    public override void OnCreate()
    {
        Text_Title = transform.Find<Text>("Content/Text_Title");
        TextCount = transform.Find<Text>("Content/TextCount");
        TextKr = transform.Find<Text>("Content/TextKr/Text");
        TextBuyLv = transform.Find<Text>("Content/TextBuyLv");
        TextBuyCount = transform.Find<Text>("Content/TextBuyCount");
        Image = transform.Find<Image>("Content/Icon/Image");
        ImageQua = transform.Find<Image>("Content/Icon/ImageQua");
        _buttonBuy = transform.Find<Button>("Content");
        _buttonBuy.onClick.AddListener(() =>
        {
            buyAction(itemInfo);
        });
    }

    public void SetItem(P_StopItem data, Action<P_StopItem> action)
    {
        itemInfo = data;
        buyAction = action;
        // items must be "id|count"; int.Parse throws if either part is missing or not a number.
        // Example: "1001|5" gives item 1001 with count 5.
        string[] temp = itemInfo.items.Split('|');
        itemId = int.Parse(temp[0]);
        itemCount = int.Parse(temp[1]);
        
        var newItem = ItemForShow.Create(itemId, itemCount);
        
        Text_Title.text = newItem.GetName();
        Image.sprite = newItem.GetIcon();

        ImageQua.color = _ColorConfig.GetQuaColorHSV(newItem.GetQua());

        // A positive max_count shows the purchase limit; zero or less leaves the limit text empty.
        if (data.max_count > 0)
            TextBuyCount.text = string.Format(Lang.Get("限购{0}件"), data.max_count);
        else
            TextBuyCount.text = "";

        // The count label is filled only for stacks above one.
        if (newItem.GetCount() > 1)
            TextCount.text = itemCount.ToString();
        else
            TextCount.text = "";

        TextKr.text = itemInfo.need_fragment.ToString();

        // Below buy_lv, the limit text is hidden and the required level is shown in its place.
        if (Singleton<PlayerInfo>.Instance.Info.ulevel >= itemInfo.buy_lv)
        {
            TextBuyCount.gameObject.SetActive(true);
            TextBuyLv.gameObject.SetActive(false);
        }
        else
        {
            TextBuyCount.gameObject.SetActive(false);
            TextBuyLv.gameObject.SetActive(true);
            TextBuyLv.text = string.Format(Lang.Get("{0}级可购买"), itemInfo.buy_lv);
        }
    }
}
