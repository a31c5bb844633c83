/*
 * Shows one radar shop entry. OnCreate caches the child widgets once, then OnShow maps the shop
 * entry to its radar id and fills the icon, name and quality colours. It also chooses between a
 * level label and alternative text, and binds a click that opens the buy dialog for this entry.
 */
using UnityEngine;
using UnityEngine.UI;

public class _RadarTipItem : ListItem
{
	Image _imgIcon;
	Image _imgQua;
	Text  _txtName;
    GameObject _objLock;
    Text _txtLv;
    Button _btnClick;
    public override void OnCreate()
    {
        _imgIcon = transform.Find<Image>("Icon");
        _txtName = transform.Find<Text>("Text");
        _imgQua  = transform.Find<Image>("Mask_Icon");
        _objLock = transform.Find("Lock").gameObject;
        _txtLv   = transform.Find<Text>("Lv");
        _btnClick= transform.Find<Button>("");
    }

    public void OnShow(cfg_radar_shop baseRadar)
    {
        var id = Cfg.RadarShop.GetRadarId(baseRadar.id);
        var rData = Cfg.Radar.GetData(id);
        var vipLimit = Cfg.RadarShopLv.GetMaxLv();
        _imgIcon.sprite = Cfg.Radar.GetIcon(id);
        _txtName.text   = Cfg.Radar.GetName(id);
        _txtName.color  = _ColorConfig.GetQuaColor(rData.quailty);
        _imgQua.color   = _ColorConfig.GetQuaColorHSV(rData.quailty);
        var radarLimit  =Cfg.RadarShop.GetData(baseRadar.id).shop_level_limit;
        var playerLimit = Singleton<RadarShopInfo>.Instance.GetVRadarShop().shop_level;

        // A level limit above the highest shop level from GetMaxLv shows the localized alternative
        // text instead; for example, limit 3 with max 5 shows "Lv.3".
        _txtLv.text = radarLimit <= vipLimit ? string.Format(Lang.Get("Lv.{0}"), radarLimit) : Lang.Get("拆解获得");

        // The lock appears only for entries that can be reached by level but sit above the
        // player's current shop level, so entries beyond the max show no lock.
        _objLock.SetActive(radarLimit > playerLimit && radarLimit <= vipLimit);

        var req = new P_RadarShopItem() { id = baseRadar.id, type = 1 };
        _btnClick.onClick.SetListener(()=> 
        { 
            var d = DialogManager.Show<_D_BuyRadar>();
            d.OnShow( req, -1);
        });
    }
}
