/*
 * A list row for the activity 2114 exchange shop. Refresh stores the shop id and remaining count,
 * then draws the first reward and first cost of the entry, or an empty placeholder when no config
 * exists. The detail and buy clicks look up the config again by the stored id, and buying checks
 * every required item before the exchange is sent.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

internal class _Act2114ShopItem : ListItem
{
    private GameObject _objBusy;
    private GameObject _objFree;
    private Image _icon;
    private JDText _textCount;
    private Button _btnBuy;
    private Button _btnItemDetail;
    private JDText _textLimit;

    private Image _iconCost;
    private JDText _textCost;

    private int _shopId;
    private int _leftItem;

    public override void OnCreate()
    {
        _objBusy = transform.Find("Prop").gameObject;
        _objFree = transform.Find("Empty").gameObject;
        _icon = _objBusy.transform.Find<Image>("ImageIcon");
        _textCount = _objBusy.transform.Find<JDText>("TextCount");
        _btnBuy = _objBusy.transform.Find<Button>("Button");
        _textLimit = _objBusy.transform.Find<JDText>("Text");
        // The whole "Prop" object is the detail button, so tapping the reward opens a tip for the
        // first item in the entry's reward string.
        _btnItemDetail = transform.Find<Button>("Prop");

        _iconCost = _btnBuy.transform.Find<Image>("Image");
        _textCost = _btnBuy.transform.Find<JDText>("Text");

        _btnItemDetail.onClick.AddListener(() =>
        {
            cfg_act_2114_shop cfg = Cfg.Activity2114.GetShopData(_shopId);
            if(cfg == null)
                return;

            List<P_Item> list = GlobalUtils.ParseItem(cfg.items).ToList();
            P_Item showItem = list[0];
            DialogManager.Show<_D_ItemTip>().OnShow(showItem.id, showItem.count, _btnItemDetail.transform.position);
        });

        _btnBuy.onClick.AddListener(() =>
        {
            cfg_act_2114_shop cfg = Cfg.Activity2114.GetShopData(_shopId);
            ActInfo_2114 actInfo = ActInfo_2114.Instance;
            if(cfg == null || actInfo == null)
                return;

            // Every required item is checked, and the first one the player lacks stops the
            // exchange with its name in the message.
            var needItems = GlobalUtils.ParseItem(cfg.need_items);
            foreach(P_Item needItem in needItems)
            {
                if(!ItemHelper.IsCountEnough(needItem.id, needItem.count))
                {
                    MessageManager.Show(Lang.Get("{0}数量不足", Cfg.Item.GetItemName(needItem.id)));
                    return;
                }
            }

            // The callback only shows a success message and does not redraw the row.
            actInfo.ExchangeShopItem(_shopId, () =>
            {
                MessageManager.Show(Lang.Get("兑换成功"));
            });
        });
    }

    public void Refresh(int shopId, int leftCount)
    {
        _shopId = shopId;
        _leftItem = leftCount;
        cfg_act_2114_shop cfg = Cfg.Activity2114.GetShopData(_shopId);
        if(cfg != null)
        {
            _objBusy.SetActive(true);
            _objFree.SetActive(false);

            var list = GlobalUtils.ParseItem(cfg.items);
            P_Item showItem = list[0];
            // Only the first required item's count is displayed as the cost.
            var needItem = GlobalUtils.ParseItem(cfg.need_items)[0];

            _icon.sprite = Cfg.Item.GetItemIcon(showItem.id);
            _textCount.text = Lang.Get("x{0}", GLobal.NumFormat(showItem.count));
            // A limit_num of 0 or less shows the unlimited text; otherwise remaining/limit, for
            // example 0 of 3 gives "0/3".
            _textLimit.text = cfg.limit_num > 0 ? Lang.Get("限购: {0}/{1}", _leftItem, cfg.limit_num) : Lang.Get("无限购");
            _textCost.text = GLobal.NumFormat(needItem.count);

            // The remaining count alone decides the button, even for unlimited entries.
            _btnBuy.interactable = _leftItem > 0;
        }
        else
        {
            RefreshEmpty();
        }
    }

    /// <summary>
    /// Hides the item view and shows the empty placeholder, used when the shop id has no config.
    /// </summary>
    public void RefreshEmpty()
    {
        _objBusy.SetActive(false);
        _objFree.SetActive(true);
    }
}
