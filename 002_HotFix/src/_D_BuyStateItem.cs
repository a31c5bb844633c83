/*
 * Lets the player buy a state-shop item in a chosen quantity. For type 1 items, OnShow caps the
 * quantity at what the bag's item 42 balance can pay at help_score each; for other types, it caps
 * at the remaining stock. It shows the stepper only when a choice exists, then fills the item
 * texts. The buttons wired in OnCreate keep _buyCount between 1 and the cap. Buy sends the request
 * and passes Close as the completion callback.
 */
using UnityEngine;
using UnityEngine.UI;

public class _D_BuyStateItem : Dialog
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
    private P_StateStopItem _info;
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
            // Close is handed to BuyItem, so the dialog closes only when that call invokes it.
            Singleton<StateHelpStopInfo>.Instance.BuyItem(_info.id, _buyCount,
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

    public void OnShow(P_StateStopItem info)
    {
        _info = info;
        _buyCount = 1;
        // For type 1, a balance of 100 at a help_score of 30 gives a cap of 3. For other types,
        // the cap is stock_num.
        _maxBuyCount = info.type == 1
            ? (int)Singleton<BagInfo>.Instance.GetItemCount(42) / info.help_score
            : info.stock_num;
        // Checked before the clamp below, so a non-type-1 item with 0 or 1 in stock hides the
        // stepper, while type 1 always shows it.
        _objBtns.SetActive(info.type == 1 || _maxBuyCount > 1);
        if (_maxBuyCount <= 0)
        {
            _maxBuyCount = 1;
        }
        var item = Cfg.Item;
        _txtTitle.text = item.GetItemName(_info.itemid);
        _txtDesc.text = item.GetItemDesc(_info.itemid);
        _imgIcon.sprite = item.GetItemIcon(_info.itemid);
        _imgQua.color = _ColorConfig.GetQuaColorHSV(item.GetItemQua(_info.itemid));

        _txtBuyCount.text = "1";
        RefreshInfo();
    }


    /// <summary>
    /// The price is _buyCount times help_score for every type; for example, 3 items at a help_score
    /// of 30 shows 90.
    /// </summary>
    void RefreshInfo()
    {
        _txtCount.text = string.Format(Lang.Get("{0}x{1}"), Cfg.Item.GetItemName(_info.itemid),
            _buyCount * _info.item_count);
        _txtPrice.text = (_buyCount * _info.help_score) + "";
    }
}
