/*
 * Renders one war shop row from its P_WarShopItem and the shop config for its id. Refresh fills
 * the name, icon, quality, count and price, and works out the purchase cap from studied tactics.
 * It then shows either the price or an unlock condition. The buy button is rebound on every
 * Refresh and opens the buy dialog for the stored item.
 */
using UnityEngine.UI;
using UnityEngine;
using System;
using System.Linq;
using UnityEngine.Events;

class _WarShopItem : ListItem
{
    private Text _txtName;
    private Image _imgSprite;
    private Image _imgQua;
    private Text _txtCount;
    private Text _txtPrice;
    private Text _textLimitBuy;

    private GameObject _objPrice;
    private GameObject _objCondition;
    private Text _textCond;

    private Button _btnBuy;
    private P_WarShopItem _info;

    public override void OnCreate()
    {
        _txtName = transform.Find<JDText>("Content/Text_Title", true);
        _imgSprite = transform.Find<Image>("Content/Icon/Image", true);
        _imgQua = transform.Find<Image>("Content/Icon/ImageQua", true);
        _txtCount = transform.Find<JDText>("Content/TextCount", true);
        _txtPrice = transform.Find<JDText>("Content/Price/TextKr/Text", true);
        _textLimitBuy = transform.Find<JDText>("Content/TextLimit", true);

        _btnBuy = transform.FindButton("Content", true);

        _objPrice = transform.Find<GameObject>("Content/Price/TextKr", true);
        _objCondition = transform.Find<GameObject>("Content/Price/Cond", true);
        _textCond = transform.Find<JDText>("Content/Price/Cond/Text", true);
    }

    public void Refresh(P_WarShopItem info)
    {
        _info = info;
        var conf = Cfg.WarShop.GetShopItemData(info.id);
        var itemGet = ItemForShow.Create(conf.items);

        _txtName.text = itemGet.GetName();
        _imgSprite.sprite = itemGet.GetIcon();
        _imgQua.color = _ColorConfig.GetQuaColorHSV(itemGet.GetQua());
        _txtCount.text = itemGet.GetCount()>0?GLobal.NumFormat(itemGet.GetCount()):"";
        // need_item is read as "id|count" and only the count is shown, so "5|200" shows 200.
        _txtPrice.text = conf.need_item.Split('|')[1];
        // limit_num_upgrade holds three "|"-separated caps. Tactic 20014 picks the third, else
        // 20013 the second, else 20012 the first; if none is studied, limit_num stays. With
        // "10|15|20" and only 20013 studied, the cap is 15.
        var limitNumMaxNum = conf.limit_num;
        if (!string.IsNullOrEmpty(conf.limit_num_upgrade))
        {
            if (Singleton<StateTacticInfo>.Instance.GetStudiedTacticByType(20014) > 0)
            {
                limitNumMaxNum = conf.limit_num_upgrade.Split('|').Select(int.Parse).ToArray()[2];
            }
            else if (Singleton<StateTacticInfo>.Instance.GetStudiedTacticByType(20013) > 0)
            {
                limitNumMaxNum = conf.limit_num_upgrade.Split('|').Select(int.Parse).ToArray()[1];
            }
            else if (Singleton<StateTacticInfo>.Instance.GetStudiedTacticByType(20012) > 0)
            {
                limitNumMaxNum = conf.limit_num_upgrade.Split('|').Select(int.Parse).ToArray()[0];
            }
            
        }

        // When the base limit_num is zero the label is empty, whatever the upgraded cap is.
        // Otherwise it shows num against the cap.
        _textLimitBuy.text = conf.limit_num == 0? string.Empty : Lang.Get("限购{0}/{1}次", info.num, limitNumMaxNum) ;
        var mission = Singleton<WarShopInfo>.Instance.GetNeedMission(conf.id);
        // An unfinished required mission takes precedence over the shop-level check. The price
        // shows only when both checks pass.
        if (mission != null && !mission.finished)
        {
            _objPrice.SetActive(false);
            _objCondition.SetActive(true);
            _textCond.text = Lang.Get("兑换条件");
        }
        else if (conf.need_shop_lv > Singleton<WarShopInfo>.Instance.ShopInfo.shop_info.lv)
        {
            _objPrice.SetActive(false);
            _objCondition.SetActive(true);
            _textCond.text = Lang.Get("商店{0}级", conf.need_shop_lv);
        }
        else
        {
            _objPrice.SetActive(true);
            _objCondition.SetActive(false);
        }

        _btnBuy.onClick.SetListener(() =>
        {
            DialogManager.Show<_D_BuyWarShopItem>().OnShow(
                _info);
        });
    }
}
