/*
 * Shows a time-limited shop event and handles purchases from it. OnShow decodes the event's goods
 * into P_Item entries, builds one TimeSpaceStoresItem per entry and starts a per-second countdown.
 * OnClose removes that countdown again. Each entry resolves its own goods, price and discount from
 * config. On purchase it checks balance, stock and the confirmation setting before sending the buy
 * request, and then refreshes itself from the returned item.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using LitJson;
public class _D_BILimitedTimeShop:IntelligenceShipBasePage
{
    private Transform _listViewRoot;
    private ListView _listView;
    private UnityEngine.UI.Button _helpButton;
    private P_Item[] _shopInfo;
    private Text _remainingTimeText;
    private long _endTime;
    private EmergencyInfo _info;
    private Button _closeButton;
    public override void OnCreate(Transform transform)
    {
        base.OnCreate(transform);
        _listViewRoot = transform.Find("Mid/Content/Scroll View");
        _listView = ListView.Create<TimeSpaceStoresItem>(_listViewRoot);
        _remainingTimeText = transform.Find<Text>("Mid/Banner/Text");
        _closeButton = transform.Find<Button>("Mid/Bg/CloseButton");
        InitEvent();
    }

    
    private void InitEvent()
    {
        _closeButton.onClick.AddListener(OnClose);
    }

    /// <summary>
    /// The page is activated before the first OnTimePass call because that handler does nothing
    /// while the page is inactive. Each OnShow subscribes once, and OnClose unsubscribes.
    /// </summary>
    public override void OnShow(EmergencyInfo info=null)
    {
        if (info==null)
        {
            return;
        }
        _transform.gameObject.SetActive(true);
        _info = info;
        var detail = JsonMapper.ToObject<BITimeSpaceShopGoods>(info.detail);
        _shopInfo = GlobalUtils.ParseItem(detail.good);
        OnTimePass(TimeManager.ServerTimestamp);
        TimeManager.Instance.TimePassSecond += OnTimePass;
        Refresh();
    }
    
    private void Refresh()
    {
        _listView.Clear();
        for (int i = 0,imax = _shopInfo.Length; i < imax; ++i)
        {
            _listView.AddItem<TimeSpaceStoresItem>().Show(_shopInfo[i],_info.id);
        }
    }
    /// <summary>
    /// Example: end_ts 5000 and nowTs 4400 shows 600 seconds remaining. At zero or below the page
    /// closes and the label switches to the ended text.
    /// </summary>
    private void OnTimePass(long nowTs)
    {
        if (!_transform.gameObject.activeSelf)
        {
            return;
        }
        var dtTime = _info.end_ts - nowTs;
        if (dtTime > 0)
        {
            _remainingTimeText.text = Lang.Get("星域行商(剩余时间:{0})", GLobal.TimeFormat(dtTime, false, true));
        }
        else
        {
            OnClose();
            _remainingTimeText.text = Lang.Get("星域行商已结束");
        }
    }
    public override void OnClose()
    {
        if (_transform.gameObject.activeSelf)
        {
            _transform.gameObject.SetActive(false);
        }
        // Runs even if the page was already hidden, so the subscription added by OnShow is always
        // removed here.
        TimeManager.Instance.TimePassSecond -= OnTimePass;
    }
}

/// <summary>
/// One goods entry in the shop. _itemInfo.id selects the shop config row, and _itemInfo.Num holds
/// the remaining purchase count.
/// </summary>
public class TimeSpaceStoresItem:ListItem
{
    private Image _icon;
    private Button _buyButton;
    private P_Item _itemInfo;
    private Image _imageQua;
    private Text _costText1;
    private GameObject _costText1Obj;
    private Text _countText;
    private Text _txtName;
    private GameObject _flag;
    private Text _remainingNumText;
    private P_Item _cost;
    private GameObject _costText2Obj;
    private GameObject _discountCorner;
    private Text _costText2;
    private Text _discountText;
    private Text _discountCost;

    /// <summary>
    /// The event id that is sent with every purchase request. It is set by Show before Refresh.
    /// </summary>
    private int _tid;
    public override void OnCreate()
    {
        InitRef();
        UguiExtension.SetListener(_buyButton.onClick, () =>
        {
            BuyItem();
        });
    }

    private void InitRef()
    {
        _icon = transform.FindImage("Icon/Image");
        _buyButton = transform.GetComponent<Button>();
        _costText1Obj = transform.Find("Price1").gameObject;
        _costText1 = transform.Find<Text>("Price1/TextKr/Text");
        _imageQua = transform.Find<Image>("Icon/ImageQua");
        _countText = transform.Find<JDText>("TextCount");
        _txtName = transform.Find<JDText>("Text_Title");
        _remainingNumText = transform.Find<Text>("Text");
        _flag = transform.Find("flag").gameObject;
        _costText2Obj = transform.Find("Price2").gameObject;
        _costText2 = transform.Find<Text>("Price2/TextKr/Text");
        _discountCorner = transform.Find("Image").gameObject;
        _discountText = transform.Find<Text>("Image/Text");
        _discountCost = transform.Find<Text>("Price2/TextKr/now");
    }

    public void Show(P_Item rebelItem,int tid)
    {
        _tid = tid;
        Refresh(rebelItem);
    }
    /// <summary>
    /// Goods, current cost and original cost all come from the shop config row; only the remaining
    /// count comes from the passed item.
    /// </summary>
    public void Refresh(P_Item rebelItem)
    {
        _itemInfo = rebelItem;
        var config = Cfg.EmergencyTask.GetSpaceTimeShopItemById(_itemInfo.id);
        var goods = new P_Item(config.good);
        _cost = new P_Item(config.cost);
        var priceCost = new P_Item(config.ori_cost);
        _imageQua.color = _ColorConfig.GetQuaColorHSV((Cfg.Item.GetItemQua(goods.Id)));
        _icon.sprite = Cfg.Item.GetItemIcon(goods.Id);
        _countText.text = "X"+GLobal.NumFormat(goods.Num);
        _txtName.text = Cfg.Item.GetItemName(goods.Id);
        // Fractional saving against the original price. Example: original 100 and cost 80 give
        // 0.2, which is shown as "-20%" with the struck price 100 and the current price 80.
        var dis = (priceCost.Num - _cost.Num)/(float)priceCost.Num;
        // Savings of 0.1% or less count as no discount, and only the plain price block is shown.
        if (dis>0.001f)
        {
            _costText1Obj.SetActive(false);
            _costText2Obj.SetActive(true);
            _costText2.text = priceCost.Num.ToString();
            _discountCorner.SetActive(true);
            _discountText.text = string.Format("-{0}%",(int)(dis*100));
            _discountCost.gameObject.SetActive(true);
            _discountCost.text = _cost.Num.ToString();
        }
        else
        {
            _costText1.text = _cost.Num.ToString();
            _costText1Obj.SetActive(true);
            _costText2Obj.SetActive(false);
            _discountCost.gameObject.gameObject.SetActive(false);
        }

        // A negative remaining count is displayed as 0. The sold-out flag shows once the count
        // reaches 0.
        _remainingNumText.text = Lang.Get("限购次数:{0}",Math.Max(_itemInfo.Num,0));
        _flag.SetActive(_itemInfo.Num <= 0);
    }
    /// <summary>
    /// Checks run in order: currency balance first, which offers a jump dialog to get more, then
    /// stock, then the confirmation preference.
    /// </summary>
    private void BuyItem()
    {
        if (Singleton<BagInfo>.Instance.GetItemCount(_cost.Id)<_cost.Num)
        {
            DialogManager.Show<_D_JumpConfirm>().OnShow(JumpType.Kr, _cost.Num,null,BaseType.MainBase);
            return;
        }
        //检查是否有库存
        if (_itemInfo.Num <= 0)
        {
            MessageManager.Show(Lang.Get("该道具已经售罄！"));
            return;
        }
        // With confirmation off for this setting the purchase is sent at once. Otherwise a yes/no
        // prompt is shown, and the player's choice about future prompts is saved before buying.
        var opcode = 71;
        var isPrompt = Uinfo.Instance.Prompt.GetValue(opcode);
        if (!isPrompt)
        {
            Buy();
            return;
        }
        var hint = string.Format(Lang.Get("确定花费{0}氪晶购买？"), _cost.Num);
        var alert = _AlertWithPrompt.YesNo(hint, _cost.Num, isPrompt, 0);
        alert.SetYesCallbackWithPrompt(() =>
        {
            alert.Close(); 
            Uinfo.Instance.Prompt.SetPrompt(opcode, alert.setPrompt);
            Buy();
        });
    }
    /// <summary>
    /// Goods 13006 get an extra confirmation when buff 1002 is active and came from item 13005.
    /// Confirming buys and then reloads ServerBuffInfo.
    /// </summary>
    private void Buy()
    {
        var cfg = Cfg.EmergencyTask.GetSpaceTimeShopItemById(_itemInfo.id);
        var goods = new P_Item(cfg.good);

        if (goods.id==13006)
        {
            var buff = MainContext.GetModule<ServerBuffInfo>().GetBuffInfo(1002);
            if (buff.end_ts>0&&buff.itemid==13005)
            {
                var alert = Alert.YesNo( Lang.Get("已经存在征兵动员，购买高级征兵动员将覆盖原有增益，时间不累计，是否继续购买?"));
                alert.SetYesCallback(() =>{
                    Singleton<BaseIntelligenceShipInfo>.Instance.LimitedTimeShopBuyItem(_tid ,_itemInfo.Id,items =>
                    {
                        Refresh(items);
                        Singleton<ServerBuffInfo>.Instance.Refresh(null);
                    });
                    alert.Close();
                }).SetNoCallback(() => { alert.Close(); });
                return;
            }
            else
            {
                // Refresh receives the item returned by the purchase request, so the remaining
                // count and sold-out flag update in place.
                Singleton<BaseIntelligenceShipInfo>.Instance.LimitedTimeShopBuyItem(_tid, _itemInfo.Id,Refresh);
            }
        }
        else
        {
            Singleton<BaseIntelligenceShipInfo>.Instance.LimitedTimeShopBuyItem(_tid, _itemInfo.Id,Refresh);
        }



    }
}
