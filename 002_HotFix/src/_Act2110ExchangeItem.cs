/*
 * Renders one exchange offer from a shop config row: a reward item, a cost item, how many
 * exchanges remain, and which action widget to show. Refresh reads the activity's exchange record
 * for the offer and the bag count of the cost item, then picks one of three display states. The
 * exchange button sends the offer id through the activity. Refresh must run after OnCreate and
 * before the button is pressed, because ExchangeReward reads the config row that Refresh stores.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

class _Act2110ExchangeItem : ListItem
{
    private Image _iconGetItem;
    private Image _iconGetItemQua;
    private JDText _textGetItemCount;
    private Image _iconCostItem;
    private Image _iconCostItemQua;
    private JDText _textCostItemCount;
    
    private Button _btnExchange;
    private JDText _textExchangeCount;

    private Button _btnRewardItem;
    private Button _btnCostItem;

    private GameObject _objUnExchange;
    private GameObject _objExchangeTip;
    
    public override void OnCreate()
    {
        _iconGetItem = transform.Find<Image>("ItemIcon0/Icon");
        _iconGetItemQua = transform.Find<Image>("ItemIcon0/Img_qua");
        _textGetItemCount = transform.Find<JDText>("ItemIcon0/TextCount");
        _btnRewardItem = transform.Find<Button>("ItemIcon0/Icon");
        
        
        _iconCostItem = transform.Find<Image>("ItemIcon1/Icon");
        _iconCostItemQua = transform.Find<Image>("ItemIcon1/Img_qua");
        _textCostItemCount = transform.Find<JDText>("ItemIcon1/TextCount");
        _btnCostItem = transform.Find<Button>("ItemIcon1/Icon");
        
        _btnExchange = transform.Find<Button>("BtnExchange");
        _textExchangeCount = transform.Find<JDText>("TextDesc");
        
        _objUnExchange = transform.Find("UnExchange").gameObject;
        _objExchangeTip = transform.Find("ObjGot").gameObject;
        
        _btnExchange.onClick.AddListener(ExchangeReward);
    }

    private P_2110ExchangeInfo _info;
    private cfg_act_2110_shop _data;
    private P_Item _rewardItem;
    private P_Item _costItem;
    public void Refresh(cfg_act_2110_shop data)
    {
        var actInfo = ActInfo_2110.Instance;
        if (actInfo == null)
            return;
        _info = actInfo.FindExchangeInfoById(data.id);
        // An offer with no exchange record counts as zero exchanges so far.
        var exchangeCount = _info == null ? 0 : _info.exchange_num;
        
        
        _data = data;
        // Only the first parsed entry of each item string is used, so each config field needs at
        // least one item or the indexing fails.
        _rewardItem = GlobalUtils.ParseItem(_data.items)[0];
        _costItem = GlobalUtils.ParseItem(_data.need_item)[0];
        
        ShowItemInfo(_rewardItem,_btnRewardItem);
        ShowItemInfo(_costItem,_btnCostItem);
        
        _iconGetItem.sprite = Cfg.Item.GetItemIcon(_rewardItem.id);
        _iconGetItemQua.color = _ColorConfig.GetQuaColorHSV(Cfg.Item.GetItemQua(_rewardItem.id));
        _textGetItemCount.text = Lang.Get("x{0}", GLobal.NumFormat(_rewardItem.count));
        
        _iconCostItem.sprite = Cfg.Item.GetItemIcon(_costItem.id);
        _iconCostItemQua.color = _ColorConfig.GetQuaColorHSV( Cfg.Item.GetItemQua(_costItem.id));
        var ownCount = Singleton<BagInfo>.Instance.GetItemCount(_costItem.id);
        // Shows owned over required, in green when the bag holds enough and in red otherwise. For
        // example, 3 owned against 5 needed shows 3/5 in red.
        _textCostItemCount.text = Lang.Get("<color=#{2}>{0}</color>/{1}", 
            GLobal.NumFormat(ownCount), GLobal.NumFormat(_costItem.count), ownCount >= _costItem.count ? "00ff33":"ff0000");

        // A limit of 0 or less means no cap, and the text is left empty. With a limit of 5 and 2
        // exchanges done, the text shows 5 - 2 = 3 remaining.
        if (_data.limit_num > 0)
        {
            _textExchangeCount.text = Lang.Get("还可兑换{0}次", _data.limit_num - exchangeCount);
        }
        else
        {
            _textExchangeCount.text = "";
        }
        // Interactable is reset on every refresh, because an earlier refresh of this cell may have
        // disabled the button in the limit-reached branch.
        _btnExchange.interactable = true;
        // The states are checked in order. First, a reached cap shows the disabled button with the
        // got tag. Next, enough items show the active button. Otherwise, the not-enough object
        // replaces the button.
        if (_data.limit_num > 0 && _data.limit_num <= exchangeCount)
        {
            _btnExchange.gameObject.SetActive(true);
            _objUnExchange.SetActive(false);
            _objExchangeTip.SetActive(true);
            _btnExchange.interactable = false;
            return;
        }
        
        if (ownCount >= _costItem.count)
        {
            _btnExchange.gameObject.SetActive(true);
            _objUnExchange.SetActive(false);
            _objExchangeTip.SetActive(false);
            return;
        }

        _btnExchange.gameObject.SetActive(false);
        _objUnExchange.SetActive(true);
        _objExchangeTip.SetActive(false);
        
    }

    private void ExchangeReward()
    {
        var actInfo = ActInfo_2110.Instance;
        if (actInfo == null)
            return;
        
        // Uses the config row from the last Refresh. Nothing is sent when there is no activity
        // instance.
        actInfo.ExchangeInShop(_data.id);
    }


    /// <summary>
    /// The handler captures this item and button, so the tip shows this item's id and count at the
    /// button's position.
    /// </summary>
    private void ShowItemInfo(P_Item item, Button btn)
    {
        btn.onClick.SetListener(() =>
        {
            DialogManager.Show<_D_ItemTip>().OnShow(item.id, item.count, btn.transform.position);
        });
    }
}
