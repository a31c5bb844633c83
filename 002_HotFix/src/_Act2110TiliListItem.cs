/*
 * A shop row that sells the first item of a config entry for gold. Refresh stores the entry, the
 * parsed item and its price, and shows only the gold button. BuyActAF reads those fields and
 * confirms with a yes/no alert. If the GoldStone balance covers the price, it asks the activity
 * info to buy the entry by its id.
 */
using UnityEngine;
using UnityEngine.UI;

internal class _Act2110TiliListItem : ListItem
{
    private Text _limitNum;
    private GameObject _objLimitCorner;
    private Image _icon;

    private JDText _textName;

    private Button _btnBuyByGold;
    private Button _btnBuyByRMB;
    private Button _btnBuyLimit;
    private readonly int _actId = ActivityID.LyraBattle;

    private JDText _textCostGold;
    private JDText _textCostRMB;

    private P_Item _itemInfo;
    private int _costGold;

    cfg_act_2110_tili_shop _data;
    
    private Image _qua;

    public override void OnCreate()
    {
        _objLimitCorner = transform.Find("ObjLimitCorner").gameObject;
        _icon = transform.Find<Image>("Icon/img_icon");
        _qua = transform.Find<Image>("Icon/Img_qua");
        _limitNum = transform.Find<Text>("ObjLimitCorner/Text");
        _textName = transform.Find<JDText>("TextName");
        _btnBuyByGold = transform.Find<Button>("ButtonGold");
        _btnBuyByRMB = transform.Find<Button>("ButtonRMB");
        _btnBuyLimit = transform.Find<Button>("ButtonLimit");
        _textCostGold = transform.Find<JDText>("ButtonGold/Text");
        _textCostRMB = transform.Find<JDText>("ButtonRMB/Text");

        // Only the gold button gets a handler; the RMB and limit buttons are hidden on every
        // Refresh.
        _btnBuyByGold.onClick.AddListener(BuyActAF);
    }

    public void Refresh(cfg_act_2110_tili_shop data)
    {
        _data = data;

        // Only the first parsed item is shown and sold; any further items in data.items are not
        // used.
        _itemInfo = GlobalUtils.ParseItem(data.items)[0];
        _costGold = data.need_gold;
        int itemId = _itemInfo.id;

        _icon.sprite = Cfg.Item.GetItemIcon(itemId);
        _qua.color = _ColorConfig.GetQuaColorHSV(Cfg.Item.GetItemQua(itemId));

        _textName.text = Lang.Get("{0}x{1}", Cfg.Item.GetItemName(itemId), _itemInfo.count);
        _btnBuyByGold.gameObject.SetActive(true);
        _textCostGold.text = GLobal.NumFormat(_costGold);
        _btnBuyByRMB.gameObject.SetActive(false);
        _btnBuyLimit.gameObject.SetActive(false);
        _objLimitCorner.SetActive(false);
    }

    void BuyActAF()
    {
        // Clicks do nothing before the first Refresh or once the activity is outside its duration.
        if (_data == null || !Singleton<ActivityManager>.Instance.IsActDuration(_actId))
        {
            return;
        }

        if (_itemInfo.count > 0)
        {
            int type = (int)CurrencyType.ActExpendGold2110;
            var curCount = Uinfo.Instance.Prompt.GetValue(type);

            // The price is copied here, so the alert text and the later balance check use the same
            // value even if the row is refreshed while the alert is open.
            int price = _costGold;
            var alert = Alert.YesNo(string.Format(Lang.Get("确定花费{0}氪晶购买{1}×{2}吗？"), price, Cfg.Item.GetItemName(_itemInfo.id), _itemInfo.count));
            alert.SetYesCallback(() =>
            {
                alert.Close();
                // The buy request goes out only when the GoldStone count covers the price and the
                // activity info exists; otherwise the alert just closes.
                if (ItemHelper.IsCountEnough((int)CurrencyType.GoldStone, price))
                {
                    var  actInfo = (ActInfo_2110)Singleton<ActivityManager>.Instance.GetActivityInfo(_actId);
                    if (actInfo != null)
                    {
                        actInfo.BuyTili(_data.id);
                    }
                }
            });
        }
    }

}
