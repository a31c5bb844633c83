/*
 * Shows one friendship shop entry and hands its click to the buy callback given in SetItem.
 * OnCreate looks up the labels, the icon images and the clickable Content button once. A click
 * plays a UI sound and passes whatever itemInfo the latest SetItem call stored. SetItem parses the
 * "id|count" reward string and fills the name, icon and quality through ItemForShow. It then picks
 * between the purchase-limit label and the level-requirement label according to the player's
 * level.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
class _FriendShopItem : ListItem
{
    private Text Text_Title;
    private Text TextCount;
    private Text TextBuyCount;
    private Text TextKr;
    private Text TextBuyLv;

    private Image Image;
    private Image ImageQua;

    private Button _buttonBuy;

    private P_StopItem itemInfo;
    private cfg_item itemConfig;
    private cfg_manufactory shipEquipData;

    private Action<P_StopItem> buyAction;

    private int itemId;
    int itemCount;
    private int shipEquipId;

    public override void OnCreate()
    {
        Text_Title = transform.Find<Text>("Content/Text_Title", true);
        TextCount = transform.Find<Text>("Content/TextCount", true);
        TextKr = transform.Find<Text>("Content/TextKr/Text", true);
        TextBuyLv = transform.Find<Text>("Content/TextBuyLv", true);
        TextBuyCount = transform.Find<Text>("Content/TextBuyCount", true);

        Image = transform.Find<Image>("Content/Icon/Image", true);
        ImageQua = transform.Find<Image>("Content/Icon/ImageQua", true);
        _buttonBuy = transform.Find<Button>("Content", true);

        // 设置商品点击事件
        _buttonBuy.onClick.SetListener(() =>
        {
            AudioManager.Instace.PlaySound(AudioType.UI, 9, 1f, 0f, 0f, 1f, true);
            buyAction(itemInfo);
        });
    }

    public void SetItem(P_StopItem data, Action<P_StopItem> action)
    {
        itemInfo = data;
        buyAction = action;

        // items must hold at least two "|"-separated integers: "1001|5" gives itemId 1001 and
        // itemCount 5. A missing field makes the index throw, and a non-number makes int.Parse
        // throw.
        string[] idAndCount = itemInfo.items.Split('|');
        itemId = int.Parse(idAndCount[0]);
        itemCount = int.Parse(idAndCount[1]);
        ItemForShow itemForShow = ItemForShow.Create(itemId, itemCount);

        Text_Title.text = itemForShow.GetName();
        Image.sprite = itemForShow.GetIcon();
        ImageQua.color = _ColorConfig.GetQuaColorHSV(itemForShow.GetQua());

        // 购买次数
        if (data.max_count > 0)
            TextBuyCount.text = String.Format(Lang.Get("限购{0}件"), data.max_count);
        else
            TextBuyCount.text = "";

        //数量
        if (itemForShow.GetCount() > 1)
            TextCount.text = itemCount.ToString();
        else
            TextCount.text = "";

        // need_fragment is the price. Above it, a max_count of zero or less leaves the limit label
        // empty, and the count label is filled only when the stack is larger than one.
        TextKr.text = itemInfo.need_fragment.ToString();


        // 用户等级购买
        if (Singleton<PlayerInfo>.Instance.Info.ulevel >= itemInfo.buy_lv)
        {
            // At or above buy_lv the limit label shows. Below buy_lv the limit label is hidden and
            // the level label shows buy_lv instead, so the two never appear together.
            TextBuyCount.gameObject.SetActive(true);
            TextBuyLv.gameObject.SetActive(false);
        }
        else
        {
            TextBuyCount.gameObject.SetActive(false);
            TextBuyLv.gameObject.SetActive(true);
            TextBuyLv.text = String.Format(Lang.Get("{0}级可购买"), itemInfo.buy_lv);
        }

    }
}
