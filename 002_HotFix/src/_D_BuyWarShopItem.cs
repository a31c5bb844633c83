/*
 * Lets the player buy a war-shop item in a chosen quantity and shows any unmet condition. OnShow
 * reads the shop config for the item. It caps the quantity at the war score divided by the price
 * for unlimited items, or at the remaining count for limited ones, never above 1000 or below 1. It
 * caches the base description. The plus and minus buttons wired in OnCreate clamp _buyCount.
 * RefreshInfo recomputes the texts and enables the buy button only when no prerequisite mission or
 * shop level is missing.
 */
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public class _D_BuyWarShopItem : Dialog
{
    #region <<<<<<<<<<<<成员属性>>>>>>>>>>>>

    private Text _txtTitle;
    private Text _txtCount;
    private Text _txtPrice;
    private Text _txtDesc;
    private Image _imgIcon;
    private Image _imgQua;
    private Button _btnReduce;
    private Button _btnAdd;
    private Button _btnReduce10;
    private Button _btnAdd10;
    private Text _txtBuyCount;
    private GameObject _objBtns;
    private Button _btnBuy;

    private int _maxBuyCount;
    private int _buyCount;
    private P_WarShopItem _info;
    private string _baseDesc;
    #endregion


    protected override void InitRef()
    {
        _txtTitle = transform.Find<Text>("Main/Text_Title");
        _txtCount = transform.Find<Text>("Main/IconInf/Text_Count");
        _txtPrice = transform.Find<Text>("Main/Button_02/TextPriceWithDis");
        _txtDesc = transform.Find<Text>("Main/IconInf/TextDesc");
        _imgIcon = transform.Find<Image>("Main/IconInf/Icon/Image");
        _imgQua = transform.Find<Image>("Main/IconInf/Icon/Icon");

        _btnReduce = transform.Find<Button>("Main/ButtonNub/ButtonR1");
        _btnAdd = transform.Find<Button>("Main/ButtonNub/ButtonA1");
        _btnReduce10 = transform.Find<Button>("Main/ButtonNub/ButtonR10");
        _btnAdd10 = transform.Find<Button>("Main/ButtonNub/ButtonA10");
        _txtBuyCount = transform.Find<Text>("Main/ButtonNub/TextUseCount");
        _objBtns = transform.Find("Main/ButtonNub").gameObject;

        _btnBuy = transform.Find<Button>("Main/Button_02");
    }

    public override bool IsFullScreen()
    {
        return false;
    }

    protected override void OnCreate()
    {
        _btnBuy.onClick.AddListener(() =>
        {
            Singleton<WarShopInfo>.Instance.BuyShopItem(_info.id, _buyCount,
                Close);
        });
        _btnReduce.onClick.AddListener(() =>
        {
            _buyCount--;
            if (_buyCount <= 0)
            {
                _buyCount = 1;
            }
            _txtBuyCount.text = _buyCount.ToString();
            RefreshInfo();
        });
        _btnAdd.onClick.AddListener(() =>
        {
            _buyCount++;
            if (_buyCount > _maxBuyCount)
            {
                _buyCount = _maxBuyCount;
            }
            _txtBuyCount.text = _buyCount.ToString();
            RefreshInfo();
        });
        _btnReduce10.onClick.AddListener(() =>
        {
            _buyCount -= 10;
            if (_buyCount <= 0)
            {
                _buyCount = 1;
            }
            _txtBuyCount.text = _buyCount.ToString();
            RefreshInfo();
        });
        _btnAdd10.onClick.AddListener(() =>
        {
            _buyCount += 10;
            if (_buyCount > _maxBuyCount)
            {
                _buyCount = _maxBuyCount;
            }
            _txtBuyCount.text = _buyCount.ToString();
            RefreshInfo();
        });
    }

    public void OnShow(P_WarShopItem info)
    {
        _info = info;
        _buyCount = 1;
        var shopItem = Cfg.WarShop.GetShopItemData(info.id);
        // A limit_num of 0 means unlimited, so the cap is what the score affords: a score of 2500
        // at a price of 200 gives 12. Otherwise the cap is the remaining info.num.
        _maxBuyCount = shopItem.limit_num == 0
            ? Singleton<WarShopInfo>.Instance.WarScore / shopItem.Price
            : info.num;
        if (_maxBuyCount > 1000)
        {
            _maxBuyCount = 1000;
        }
        // Evaluated before the clamp, so a cap of 0 or 1 hides the stepper.
        _objBtns.SetActive(_maxBuyCount > 1);
        if (_maxBuyCount <= 0)
        {
            _maxBuyCount = 1;
        }

        // 显示内容
        var itemForShow = ItemForShow.Create(shopItem.items);
        _txtTitle.text = itemForShow.GetName();
        // The base description is kept separately because RefreshInfo rebuilds the text on every
        // change and appends the condition line after it.
        _baseDesc = itemForShow.GetDesc();
        _imgIcon.sprite = itemForShow.GetIcon();
        _imgQua.color = _ColorConfig.GetQuaColorHSV(itemForShow.GetQua());

        _txtBuyCount.text = "1";
        RefreshInfo();
    }


    /// <summary>
    /// Re-reads the shop config on each refresh. The mission check comes first, so when both
    /// conditions fail, only the mission line is shown. A need_shop_lv of 0 means there is no level
    /// requirement.
    /// </summary>
    void RefreshInfo()
    {
        var shopItem = Cfg.WarShop.GetShopItemData(_info.id);
        var itemForShow = ItemForShow.Create(shopItem.items);

        _txtCount.text = string.Format(Lang.Get("{0}x{1}"), itemForShow.GetName(), _buyCount * (itemForShow.GetCount()));
        _txtPrice.text = (_buyCount * shopItem.Price) + "";

        StringBuilder sb = new StringBuilder();
        sb.AppendLine(_baseDesc);
        var newMission = Singleton<WarShopInfo>.Instance.GetNeedMission(shopItem.id);
        // 限制检索 1，前置任务
        if (newMission != null && !newMission.finished)
        {
            _btnBuy.interactable = false;
            // The condition text is looked up by the config's need_mission_id, while the finished
            // check uses the mission returned by GetNeedMission.
            sb.AppendLine(Lang.Get("<color=#99ffff>获取条件:</color> <color=#00ccff>{0}</color>",
                Cfg.WarShop.GetMissionData(shopItem.need_mission_id).mission_desc));
        }
        // 限制检索 2，商店等级
        else if (shopItem.need_shop_lv > 0 && Singleton<WarShopInfo>.Instance.ShopInfo.shop_info.lv < shopItem.need_shop_lv)
        {
            _btnBuy.interactable = false;
            sb.AppendLine(Lang.Get("<color=#99ffff>获取条件:</color> <color=#00ccff>{0}</color>",
                Lang.Get("战争商店等级到达Lv.{0}", shopItem.need_shop_lv)));
        }
        else
        {
            // The button is re-enabled here because an earlier refresh may have disabled it.
            _btnBuy.interactable = true;
        }
        _txtDesc.text = sb.ToString();
    }
}
