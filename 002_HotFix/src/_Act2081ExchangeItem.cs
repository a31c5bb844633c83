/*
 * Drives one row of the 2081 activity exchange list: a reward item, a cost item with
 * owned/required amounts, a remaining-exchanges label and the exchange button. Refresh looks up
 * the row's exchange_id in Cfg.Activity2081 and parses only the first item of both the reward and
 * the cost. It then sets exactly one of three states: the exchange button, the "UnExchange"
 * placeholder, or the "ObjGot" marker with the button disabled. Clicking exchange passes the
 * stored exchange_id to the ActInfo_2081 instance and shows the items it returns.
 */
using UnityEngine;
using UnityEngine.UI;
using msg.proto.SmallStarActivity;

public class _Act2081ExchangeItem : ListItem
{
    private Image _iconGetItem,_iconGetItemQua;
    private Text _textGetItemCount;
    private Image _iconCostItem,_iconCostItemQua;
    private Text _textCostItemCount;
    private Button _btnExchange;
    private Text _textExchangeCount;
    private Button _btnRewardItem;
    private Button _btnCostItem;
    
    private GameObject _objUnExchange;
    private GameObject _objExchangeTip;
    public override void OnCreate()
    {
        _iconGetItem = transform.Find<Image>("ItemIcon0/Icon");
        _iconGetItemQua = transform.Find<Image>("ItemIcon0/Img_qua");
        _textGetItemCount = transform.Find<Text>("ItemIcon0/TextCount");
        // The icon image node also works as the button that opens the item tip.
        _btnRewardItem = transform.Find<Button>("ItemIcon0/Icon");
        
        _iconCostItem = transform.Find<Image>("ItemIcon1/Icon");
        _iconCostItemQua = transform.Find<Image>("ItemIcon1/Img_qua");
        _textCostItemCount = transform.Find<Text>("ItemIcon1/TextCount");
        _btnCostItem = transform.Find<Button>("ItemIcon1/Icon");

        _btnExchange = transform.Find<Button>("BtnExchange");
        _textExchangeCount = transform.Find<Text>("TextDesc");
        _objUnExchange = transform.Find("UnExchange").gameObject;
        _objExchangeTip = transform.Find("ObjGot").gameObject;
        
        _btnExchange.onClick.AddListener(ExchangeReward);
    }

    private P_2081ExchangeInfo _info;
    public void Refresh(P_2081ExchangeInfo info)
    {
        _info = info;
        var rewardData = Cfg.Activity2081.GetRewardData(info.exchange_id);
        // Only index 0 is used, so any further items in the configured reward or cost are not
        // displayed.
        _rewardItem = GlobalUtils.ParseItem(rewardData.reward)[0];
        _costItem = GlobalUtils.ParseItem(rewardData.cost)[0];
        ShowItemInfo(_rewardItem,_btnRewardItem);
        ShowItemInfo(_costItem,_btnCostItem);
        _iconGetItem.sprite = Cfg.Item.GetItemIcon(_rewardItem.id);
        _iconGetItemQua.color = _ColorConfig.GetQuaColorHSV(Cfg.Item.GetItemQua(_rewardItem.id));
        _textGetItemCount.text = Lang.Get("x{0}",GLobal.NumFormat(_rewardItem.count));

        _iconCostItem.sprite = Cfg.Item.GetItemIcon(_costItem.id);
        _iconCostItemQua.color = _ColorConfig.GetQuaColorHSV(Cfg.Item.GetItemQua(_costItem.id));
        long costCount = BagInfo.Instance.GetItemCount(_costItem.id);
        // The owned amount turns green (00ff33) when it covers the cost and red otherwise.
        _textCostItemCount.text = Lang.Get("<color=#{2}>{0}</color>/{1}",GLobal.NumFormat(costCount),GLobal.NumFormat(_costItem.count),
            costCount >= _costItem.count ?"00ff33":"ff0000");
        // A max_time of 0 or less means no limit, so the label is cleared. For example, max_time 5
        // with exchange_num 3 shows 2 remaining.
        if (rewardData.max_time > 0)
        {
            _textExchangeCount.text = Lang.Get("还可兑换{0}次", (rewardData.max_time - info.exchange_num));
        }
        else
        {
            _textExchangeCount.text = "";
        }
        // The button is re-enabled on every refresh, because only the limit-reached branch below
        // turns it off.
        _btnExchange.interactable = true;
        // When the limit is reached, the button stays visible but disabled, next to the got
        // marker, even if enough cost items are owned.
        if (rewardData.max_time > 0 && rewardData.max_time  <= info.exchange_num)
        {
            _btnExchange.gameObject.SetActive(true);
            _objUnExchange.SetActive(false);
            _objExchangeTip.SetActive(true);
            _btnExchange.interactable = false;
        }
        else
        {  
            if (costCount >= _costItem.count)
            {
                _btnExchange.gameObject.SetActive(true);
                _objUnExchange.SetActive(false);
                _objExchangeTip.SetActive(false);
            }
            else
            {
                _btnExchange.gameObject.SetActive(false);
                _objUnExchange.SetActive(true);
                _objExchangeTip.SetActive(false);
            }
        }
    }

    private void ExchangeReward()
    {
        // Gets the activity info by id 2081 and casts it; the cast assumes that entry is an
        // ActInfo_2081.
        ActInfo_2081 act2081 = (ActInfo_2081) ActivityManager.Instance.GetActivityInfo(2081);
        act2081.ExchangeReward(_info.exchange_id, getItems =>
        {
            MessageManager.ShowRewards(getItems);
        }); 
    }
    
    private P_Item _rewardItem;
    private P_Item _costItem;
    /// <summary>
    /// SetListener is used so that each refresh replaces the earlier tip handler. The lambda
    /// captures this item and this button.
    /// </summary>
    private void ShowItemInfo(P_Item item,Button btn)
    {
        btn.onClick.SetListener(() =>
        {
            DialogManager.Show<_D_ItemTip>().OnShow(item.id, item.count, btn.transform.position);
        }); 
    }
    
}
