/*
 * Lets the player buy a rebel-shop item in a chosen quantity. OnShow stores the item and the
 * caller's callback. It caps the quantity at what the bag's item 70045 balance can pay at
 * info.cost each, never below 1, then fills the icon, name and description. The plus and minus
 * buttons wired in OnCreate keep _buyCount between 1 and _maxBuyCount and refresh the count and
 * price texts. The buy button sends the request, and only its completion callback runs the
 * caller's callback and closes the dialog.
 */
using UnityEngine;
using UnityEngine.UI;


public class _D_BuyRebelItem : Dialog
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
    private Button _btnBuy;

    private int _maxBuyCount;
    private int _buyCount;
    private P_RebelItem _info;
    private System.Action _buyItem;

    #endregion



    protected override void InitRef()
    {
        _txtTitle = transform.Find<Text>("Main/Text_Title");
        _txtCount = transform.Find<Text>("Main/IconInf/Text_Count");
        _txtPrice = transform.Find<Text>("Main/Button_02/TextPriceWithDis");
        _txtDesc = transform.Find<Text>("Main/IconInf/TextDesc");
        _imgIcon = transform.Find<Image>("Main/IconInf/Image/Image");
        _imgQua = transform.Find<Image>("Main/IconInf/Image/Icon");

        _btnReduce = transform.Find<Button>("Main/ButtonNub/ButtonR1");
        _btnAdd = transform.Find<Button>("Main/ButtonNub/ButtonA1");
        _btnReduce10 = transform.Find<Button>("Main/ButtonNub/ButtonR10");
        _btnAdd10 = transform.Find<Button>("Main/ButtonNub/ButtonA10");
        _txtBuyCount = transform.Find<Text>("Main/ButtonNub/TextUseCount");

        _btnBuy = transform.Find<Button>("Main/Button_02");
    }

    public override bool IsFullScreen()
    {
        return false;
    }

    public void OnShow(P_RebelItem info, System.Action callback)
    {
        _info = info;
        _buyCount = 1;
        _buyItem = callback;
        // Integer division: a balance of 250 at a cost of 60 gives 4. info.cost must be non-zero.
        _maxBuyCount = (int)Singleton<BagInfo>.Instance.GetItemCount(70045) / info.cost;

        // When nothing is affordable, the cap is raised to 1 so the stepper still shows one; the
        // purchase itself is not blocked here.
        if (_maxBuyCount <= 0)
        {
            _maxBuyCount = 1;
        }

        var item = Cfg.Item;
        _txtTitle.text = item.GetItemName(_info.itemid);
        _txtDesc.text = item.GetItemDesc(_info.itemid);
        _imgIcon.sprite = item.GetItemIcon(_info.itemid);
        _txtCount.text = _info.item_count.ToString();
        _imgQua.color = _ColorConfig.GetQuaColorHSV(item.GetItemQua(_info.itemid));

        _txtBuyCount.text = "1";
        RefreshInfo();
    }

    void RefreshInfo()
    {
        // With item_count 5 and _buyCount 3, this shows "name x15" and a price of 3 times cost.
        _txtCount.text = string.Format(Lang.Get("{0}x{1}"), Cfg.Item.GetItemName(_info.itemid),
            _buyCount * _info.item_count);
        _txtPrice.text = (_buyCount * _info.cost) + "";
    }

    protected override void OnCreate()
    {
        _btnBuy.onClick.AddListener(() =>
        {
            Singleton<RebelShopInfo>.Instance.BuyItem(_info.id, _buyCount, () =>
            {
                // The caller's callback runs before Close and is invoked without a null check, so
                // OnShow must receive a non-null callback.
                _buyItem();
                Close();
            });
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
            // From 4, subtracting 10 gives -6, which is clamped back to 1.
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
            // From 5 with a cap of 12, adding 10 gives 15, which is clamped to 12.
            _buyCount += 10;
            if (_buyCount > _maxBuyCount)
            {
                _buyCount = _maxBuyCount;
            }
            _txtBuyCount.text = _buyCount.ToString();

            RefreshInfo();
        });
    }
}
