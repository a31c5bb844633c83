/*
 * A shop entry that shows one item's icon, quality tint, name and contribution-coin price, and on
 * click asks the player to confirm before calling WorldInfo.Inst.ExchangePlanetShopReward. Awake
 * wires the click handler once. The handler reads whatever planet, build level, item and purchase
 * flag the latest Refresh stored, so Refresh must run before the entry can be used.
 */
using UnityEngine;
using UnityEngine.UI;

class _PlanetHarvestShopItem : JDBehaviour
{
    JDText _textName;

    JDText _textPrice;


    Image _icon;

    Image _iconQua;

    Button _btn;

    P_Item2 _itemData;
    P_WorldUnitInfo _planetInfo;

    int _buildLv;

    // 贡献币够不够
    bool _canBuy;

    public override void Awake()
    {

        _btn = transform.Find<Button>("Content", true);
        _textName = transform.Find<JDText>("Content/Text_Title", true);
        _textPrice = transform.Find<JDText>("Content/Price/TextKr/Text", true);
        _icon = transform.Find<Image>("Content/Icon/Image", true);
        _iconQua = transform.Find<Image>("Content/Icon/ImageQua", true);

        _btn.onClick.AddListener(() =>
        {
            // A click does nothing unless the planet's state equals the player's ustate.
            if (_planetInfo.state != Uinfo.Instance.Player.Info.ustate)
            {
                return;
            }
            // When Refresh passed canBuy as false, the click is ignored and no dialog opens.
            if (_canBuy)
            {
                // The price in the prompt is item.Extra, the same value that Refresh formats into
                // the price label.
                var dlg = Alert.YesNo(Lang.Get("是否消耗{0}贡献币购买{1}?", _itemData.Extra, Cfg.Item.GetItemName(_itemData.id)));
                dlg.SetYesCallback(() =>
                {
                    // The dialog is closed before the exchange request is sent.
                    dlg.Close();
                    WorldInfo.Inst.ExchangePlanetShopReward(_planetInfo.planet_id, _planetInfo.land_lv, _buildLv, _itemData);
                });
            }
        });
    }


    /// <summary>
    /// 设置数据
    /// </summary>
    /// <param name="buildLv">建筑等级</param>
    public void Refresh(P_WorldUnitInfo planetInfo, int buildLv, P_Item2 item, bool canBuy = true)
    {
        _planetInfo = planetInfo;
        _buildLv = buildLv;
        _itemData = item;
        _canBuy = canBuy;
        _icon.sprite = Cfg.Item.GetItemIcon(item.id);
        _iconQua.color = _ColorConfig.GetQuaColorHSV(Cfg.Item.GetItemQua(item.id));
        _textName.text = Cfg.Item.GetItemName(item.id);
        // 贡献币
        _textPrice.text = GLobal.NumFormat(item.Extra);
    }
}
