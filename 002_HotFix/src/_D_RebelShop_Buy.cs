/*
 * A quantity picker for one shop entry before it is bought. The Show overloads set the mode (20002
 * with a given currency and need_point price, or 20003 with items parsed from the entry) and reset
 * the quantity to 1. The +/− buttons pass new quantities through ChangeBuyCount, which caps them
 * at what the bag can pay. RefreshBuyCount recomputes the total cost and which buttons are
 * enabled. Buying goes to ActInfo_2071, then shows the rewards and closes the dialog.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class _D_RebelShop_Buy : Dialog
{
    private Text _txtTitle;
    private Text _txtItem;
    private Text _txtItemDesc;
    private Text _txtCost;
    private Text _txtBuyCount;
    private Text _txtAddNum;
    private Text _txtMnsNum;

    private Image _iconItem;
    private Image _iconCost;

    private Button _btnBuy;
    private Button _btnAdd1;
    private Button _btnAdd10;
    private Button _btnMns1;
    private Button _btnMns10;
    private Button _closeBtn;



    /// <summary>
    /// 20002 or 20003, set by whichever Show overload ran last; it picks the purchase route.
    /// </summary>
    private int _mode;

    // map
    private int _shopId;
    private int _itemId;
    private int _getItemCount;
    private int _needItemId;
    private int _needItemCount;

    // cost
    private P_Item _costItem;
    /// <summary>
    /// The bag count of the cost item, read once in Show, so it is not refreshed while the dialog
    /// is open.
    /// </summary>
    private long _costItemMaxCount;
    private int _buyItemCount;
    private cfg_act_20001_shop _buyItem;
    private cfg_act_2071_shop _buyItem2;

    protected override void InitRef()
    {
        _txtTitle = cuh.Get<Text>("_txtTitle");
        _txtItem = cuh.Get<Text>("_txtItem");
        _txtItemDesc = cuh.Get<Text>("_txtItemDesc");
        _txtCost = cuh.Get<Text>("_txtCost");
        _txtBuyCount = cuh.Get<Text>("_txtBuyCount");

        _iconItem = cuh.Get<Image>("_iconItem");
        _iconCost = cuh.Get<Image>("_iconCost");

        _btnBuy = cuh.Get<Button>("_btnBuy");
        _btnAdd1 = cuh.Get<Button>("ButtonA1");
        _btnAdd10 = cuh.Get<Button>("ButtonA10");
        _btnMns1 = cuh.Get<Button>("ButtonR1");
        _btnMns10 = cuh.Get<Button>("ButtonR10");

       

        _closeBtn = transform.Find<Button>("CloseButton");

        _txtAddNum = _btnAdd10.GetComponentInChildren<Text>();
        _txtMnsNum = _btnMns10.GetComponentInChildren<Text>();


    }

 

    public override bool IsFullScreen()
    {
        return false;
    }

    public void BuyItem(int id,int type, int count,int itemid)
    {
        ActInfo_2071.Instance.BuyItemsInRiotShop(id, type,count, itemid, () =>
        {
            // The reward string is "itemid|count" using the chosen quantity, e.g. item 301 with
            // quantity 3 becomes "301|3".
            MessageManager.ShowRewards((itemid.ToString()+"|"+ count.ToString()));
            Close();
        });
       
    }
    public void BuyItemInHighLevel( int id, int count)
    {
        ActInfo_2071.Instance.BuyItemsInAdvancedShop(id, count, (string getItemStr) =>
        {
            MessageManager.ShowRewards(getItemStr);
            Close();


        }
        );
    }
    protected override void OnCreate()
    {
        // Created once here; Show(cfg_act_2071_shop) replaces it with the parsed cost item, and
        // later updates change whichever object is current.
        _costItem = new P_Item();
       

        _btnAdd1.onClick.AddListener(() =>
        {
            ChangeBuyCount(_buyItemCount + 1);
        });
        _btnAdd10.onClick.AddListener(() =>
        {
            ChangeBuyCount(_buyItemCount + 10);
        });
        _btnMns1.onClick.AddListener(() =>
        {
            ChangeBuyCount(_buyItemCount - 1);
        });
        _btnMns10.onClick.AddListener(() =>
        {
            ChangeBuyCount(_buyItemCount - 10);
        });
        _btnBuy.onClick.AddListener(() =>
        {
            if (_mode == 20003)
            {
                BuyItemInHighLevel(_shopId, _buyItemCount);
            }
            else
            {

                // Purchases in the normal shop always pass cost type 0.
                BuyItem(_shopId,0, _buyItemCount, _itemId);
            }
        });
        _closeBtn.onClick.AddListener(Close);
    }

    /// <summary>
    /// An affordable request is kept but never below 1; otherwise it falls to the most the bag can
    /// pay. Example: 55 held at 10 each, asking 11 (110 &gt; 55) gives 5; with 5 held it gives 0.
    /// </summary>
    private void ChangeBuyCount(int count)
    {
        // 兑换数量
        if (_costItemMaxCount >= _needItemCount * count)
        {
            _buyItemCount = Mathf.Max(1, count);
        }
        else
        {
            _buyItemCount = Mathf.Max(Mathf.FloorToInt(_costItemMaxCount / _needItemCount));
        }

        // 刷新UI
        RefreshBuyCount();
    }

    public void Show(int costItemid, cfg_act_20001_shop buyItem)
    {
        _mode = 20002;
        _costItem.id = costItemid;
        _costItemMaxCount = Uinfo.Instance.Bag.GetItemCount(_costItem.id);
        _buyItem = buyItem;
        _shopId = buyItem.id;
        _itemId = buyItem.itemid;
        _getItemCount = buyItem.count;
        // -1 marks that this mode has no separate cost item id.
        _needItemId = -1;
        _needItemCount = buyItem.need_point;
        // Each Show restarts at quantity 1 before the UI is drawn.
        _buyItemCount = 1;

        RefreshUI();
    }
    public void Show(cfg_act_2071_shop buyItem)
    {
        _mode = 20003;
        _buyItem2 = buyItem;
        P_Item getItem = GlobalUtils.ParseItem(_buyItem2.items)[0];
        P_Item costItem = GlobalUtils.ParseItem(_buyItem2.need_items)[0];
        _costItem = costItem;
        _costItemMaxCount = Uinfo.Instance.Bag.GetItemCount(_costItem.id);
        _shopId = _buyItem2.id;
        _itemId = getItem.id;
        _getItemCount = getItem.count;
        _needItemId = costItem.id;
        _needItemCount = costItem.count;
        _buyItemCount = 1;

        RefreshUI();
    }

    private void RefreshUI()
    {
        // 名称
        _txtTitle.text = string.Format("<color=#{0}>{1}</color>", Cfg.Item.GetItemQuaColor_FF(Cfg.Item.GetItemQua(_itemId)), Cfg.Item.GetItemName(_itemId));

        // 左边信息
        _txtItem.text = string.Format("<color=#{0}>{1}x{2}</color>", Cfg.Item.GetItemQuaColor_FF(Cfg.Item.GetItemQua(_itemId)), Cfg.Item.GetItemName(_itemId), _getItemCount);
        _txtItemDesc.text = Cfg.Item.GetItemDesc(_itemId);

        _iconItem.sprite = Cfg.Item.GetItemIcon(_itemId);
        // The cost icon is a fixed resource, whatever the cost item is.
        _iconCost.sprite = JDResources.Load<Sprite>("Icon/icon_222");

        RefreshBuyCount();
    }

    private void RefreshBuyCount()
    {
        // The total cost is unit price times quantity, stored in _costItem.count and shown as the
        // cost text.
        _costItem.count = _needItemCount*  _buyItemCount;
        _txtBuyCount.text = _buyItemCount.ToString();
        _txtCost.text = _costItem.count.ToString();

        // 刷新加减2个按钮文字
        var addNum = Mathf.Min(10, Mathf.Max(1, Mathf.FloorToInt((_costItemMaxCount - _costItem.count) / _needItemCount)));
        var minusNum = Mathf.Min(10, Mathf.Max(1, _buyItemCount - 1));
        // The labels always read "-10" and "+10"; the computed counts only control whether the
        // buttons are enabled.
        _txtMnsNum.text = "-" + 10;
        _txtAddNum.text = "+" + 10;

        _btnMns1.interactable = (_buyItemCount > 1);
        _btnMns10.interactable = (minusNum > 1);
        // +1 is enabled only while one more unit still fits in the bag's holding.
        _btnAdd1.interactable = (_costItem.count + _needItemCount <= _costItemMaxCount);
        _btnAdd10.interactable = (addNum > 1);
        // Buying is allowed whenever the holding covers the current total, including a quantity of
        // 0.
        _btnBuy.interactable = (_costItemMaxCount >= _costItem.count);
    }
}
