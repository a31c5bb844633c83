/*
 * Shows one row of the daily gift list. Refresh binds a P_Gift and a background sprite to the
 * row's texts, price widgets and reward slots. The buy and reward click handlers read the stored
 * _config when clicked, so they do nothing before the first Refresh. OnAddToList and
 * OnRemoveFromList attach and detach the TimePassSecond tick. That tick rewrites the countdown
 * only while the _D_Gift dialog is showing and the gift has a limit_ts.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class DailyGiftItem : ListItem
{
    //标题
    private Text _tittle;
    private Text _countText;
    private Text _leftTime;
    private Text _originalPrice;
    private Text _priceText;
    //购买按钮
    private Button _buybtn;
    //奖励列表
    private Transform _reward;
    /// <summary>
    /// 指定价格
    /// </summary>
    private Text _payText;
    private Image _bg;
    private JDText _textAddPointTips;
    
    /// <summary>
    /// Gift bound by the last Refresh. It is null until then, and the click handlers and
    /// RefreshTime check for that.
    /// </summary>
    private P_Gift _config;

    /// <summary>
    /// Rewards shown in the slots under _reward. Random-item gifts take them from GiftManager;
    /// other gifts use the config's own ItemList.
    /// </summary>
    private List<GiftItem> _itemList;
    
    /// <summary>
    /// Looks up child widgets by fixed hierarchy paths, so these strings must match the prefab. The
    /// listeners are set once here and use whatever _config holds at click time.
    /// </summary>
    public override void OnCreate()
    {
        _tittle = transform.Find<JDText>("Title/TextTittle");
        _countText = transform.Find<JDText>("Title/TextCount");
        _leftTime = transform.Find<JDText>("Image/TextTime");
        _originalPrice = transform.Find<JDText>("TextPrice");
        _priceText = transform.Find<JDText>("BuyButton/PriceText");
        _buybtn = transform.Find<Button>("BuyButton");
        _reward = transform.Find("Rewards");
        _payText = transform.Find<JDText>("BuyButton/TextPay");
        _bg = transform.Find<Image>("Bg");
        _textAddPointTips = transform.Find<JDText>("BuyButton/AddPointItemTips/Text");
        //购买按钮监听
        _buybtn.onClick.SetListener(() =>
        {
            AudioManager.Instace.PlaySound(AudioType.UI, (int) UIAudio.UiButtonConfirm);
            if (_config == null)
            {
                return;
            }

            Singleton<GiftManager>.Instance.RequestBuy(_config.gift_id);
        });
        //奖励列表监听
        _reward.GetComponent<Button>().onClick.SetListener(() =>
        {
            AudioManager.Instace.PlaySound(AudioType.UI, (int) UIAudio.UiButtonConfirm);
            if (_config == null)
            {
                return;
            }

            DialogManager.Show<_D_GiftList>().OnShow(_config);
        });
    }
    
    /// <summary>
    /// Pairs with OnAddToList, so a row taken out of the list stops getting ticks. The same
    /// TimePass method reference is removed that was added.
    /// </summary>
    public override void OnRemoveFromList()
    {
        base.OnRemoveFromList();
        TimeManager.Instance.TimePassSecond -= TimePass;
    }
    public override void OnAddToList()
    {
        base.OnAddToList();
        TimeManager.Instance.TimePassSecond += TimePass;
    }
    
    public void Refresh(P_Gift info, Sprite bgSpr)
    {
        _config = info;
       

        _tittle.text = info.Name;
        _countText.text = Lang.Get("今日还可购买{0}次", 1);
        _bg.sprite = bgSpr;
        // A positive point value shows the tip under the buy button, e.g. point 50 shows "+50".
        // Zero or negative hides the tip's parent object.
        if (_config.point > 0)
        {
            _textAddPointTips.transform.parent.gameObject.SetActive(true);
            _textAddPointTips.text = Lang.Get("+{0}", _config.point);
        }
        else
        {
            _textAddPointTips.transform.parent.gameObject.SetActive(false);
        }
        
        //道具或者随机物品列表
        var giftType = Cfg.Gift.GetGiftData(info.gift_id).type;
        if (giftType == (int)GiftType.RandomItems)
        {
            _itemList = Singleton<GiftManager>.Instance.GetRandomGiftRewards(info.gift_id);
        }
        else
        {
            _itemList = info.ItemList;
        }
        //价格
        if (Singleton<GiftManager>.Instance.IsPayType(_config.Type))
        {
            _originalPrice.gameObject.SetActive(false);
            _payText.gameObject.SetActive(true);
            _priceText.gameObject.SetActive(false);
            P_Pay pay = Cfg.Gift.GetPayData(info.gift_id);
            _payText.text = pay.GetPrice();
        }
        else
        {
            _originalPrice.gameObject.SetActive(true);
            _payText.gameObject.SetActive(false);
            _priceText.gameObject.SetActive(true);
            _originalPrice.text = info.OriginalPrice.ToString();
            _priceText.text = info.PriceGold.ToString();
        }

        //奖励
        for (var j = 0; j < _reward.childCount; j++)
        {
            GameObject go = _reward.GetChild(j).gameObject;
            if (j < _itemList.Count)
            {
                go.SetActive(true);
                DefineReward(go, _itemList[j]);
            }
            else
            {
                go.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Fills one slot through its Icon, Qua and Text children. ItemForShow builds the display from
    /// the item id and count.
    /// </summary>
    private void DefineReward(GameObject go, GiftItem info)
    {
        //icon
        Image icon = go.transform.Find<Image>("Icon");
        Image qua = go.transform.Find<Image>("Qua");
        Text desc = go.transform.Find<Text>("Text");
        ItemForShow item = ItemForShow.Create(info.id, info.count);
        item.SetUI(icon, desc, qua, true);
    }
    
    //刷新时间
    private void TimePass(long obj)
    {
        RefreshTime();
    }

    /// <summary>
    /// Runs on each tick through TimePass. It returns early if the text reference is gone, no gift
    /// is bound, or the _D_Gift dialog is missing or hidden. Gifts with limit_ts zero keep their
    /// time text unchanged.
    /// </summary>
    public void RefreshTime()
    {
        //可能界面已经释放了
        if (_leftTime == null) return;
        if (_config == null) return;
        var instance = DialogManager.GetInstanceOfDialog<_D_Gift>();
        if (instance == null|| !instance.IsShowing)
        {
            return;
        }

        //时长
        if (_config.limit_ts != 0)
        {
            _leftTime.text = GLobal.TimeFormat(_config.LeftTime, true, true);
        }
    }
}
