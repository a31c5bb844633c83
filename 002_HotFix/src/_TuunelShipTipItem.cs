/*
 * Fills one ship row in a list. Refresh takes a P_ShipInfo and hides the hero and radar slots.
 * RefreshStarTravel takes a P_ST_ShipInfo and shows both slots. For each picture it uses
 * star-travel shop equipment first, then the ship's regular captain or radar, and otherwise
 * sprNull.
 */
using HotFix;
using UnityEngine;
using UnityEngine.UI;

public class _TuunelShipTipItem : ListItem
{
    Image _imgQua;
    Image _imgIcon;
    Text _txtLv;
    Text _txtName;
    Text _txtSoldier;
    Image _imgType;

    GameObject _objHero;
    GameObject _objRadar;
    Image _imgHero;
    Image _imgHeroQua;

    Image _imgRadar;
    Image _imgRadarQua;
    public override void OnCreate()
    {
        _imgQua     = transform.Find<Image>("Ship/IconQua", true);
        _imgIcon    = transform.Find<Image>("Ship/Img_icon", true);
        _txtLv      = transform.Find<Text>("Ship/TextLv", true);
        _txtName    = transform.Find<Text>("TextName", true);
        _txtSoldier = transform.Find<Text>("TextSoldier", true);
        _imgType    = transform.Find<Image>("ImagesIcon/ImagesIcon", true);

        _objHero = transform.Find("Hero").gameObject;
        _objRadar = transform.Find("Radar").gameObject;
        _imgHero = transform.Find<Image>("Hero/Hero", true);
        _imgHeroQua = transform.Find<Image>("Hero/Qua", true);

        _imgRadar = transform.Find<Image>("Radar/Radar", true);
        _imgRadarQua = transform.Find<Image>("Radar/Qua", true);
    }

    public void Refresh(P_ShipInfo info)
    {
        _imgQua.color    = _ColorConfig.GetQuaColorHSV(info.qua);
        _imgIcon.sprite  = Cfg.Ship.GetShipIcon(info.ship_id);
        _txtLv.text      = Lang.Get("Lv.") + info.ship_lv;
        // The name colour comes from the shipyard's quality for this ship_id, not from info.qua,
        // which only tints the frame; star_lv indexes Constans.ReformNum.
        _txtName.text    = string.Format( Lang.Get("<Color={0}> {1} {2}</Color>"), _ColorConfig.GetQuaColorText(Uinfo.Instance.ShipYard.GetShipQua(info.ship_id)), Cfg.Ship.GetShipName(info.ship_id), Constans.ReformNum[info.star_lv]);
        // The soldier capacity shown is hp_max.
        _txtSoldier.text = Lang.Get("最大士兵载量：") + info.hp_max;
        _imgType.sprite  = Cfg.Ship.GetShipTypeNewIcon(info.type);

        _objHero.SetActive(false);
        _objRadar.SetActive(false);
    }

    public void RefreshStarTravel(P_ST_ShipInfo info, Sprite sprNull)
    {
        _imgQua.color   = _ColorConfig.GetQuaColorHSV(info.qua);
        _imgIcon.sprite = Cfg.Ship.GetShipIcon(info.ship_id);
        _txtLv.text     = Lang.Get("Lv.") + info.ship_lv;
        _txtName.text   = string.Format(Lang.Get("<Color={0}> {1} {2}</Color>"), _ColorConfig.GetQuaColorText(Uinfo.Instance.ShipYard.GetShipQua(info.ship_id)), Cfg.Ship.GetShipName(info.ship_id), Constans.ReformNum[info.star_lv]);
        // Here the capacity is shown as a bare number, without the label that Refresh adds.
        _txtSoldier.text= info.hp_max.ToString();
        _imgType.sprite = Cfg.Ship.GetShipTypeNewIcon(info.type);

        _objHero.SetActive(true);
        _objRadar.SetActive(true);

        // Captain order: a shop captain bound to this ship wins; otherwise a captain mapped in
        // ShipToCaptain; otherwise the sprNull placeholder.
        var captainInfo = Singleton<StarTravelShopInfo>.Instance.GetCaptainByShipId(info.ship_id);
        if (captainInfo == null)
        {
            // The quality frame stays hidden unless a regular captain is found.
            _imgHeroQua.gameObject.SetActive(false);
            if(Singleton<CaptainInfo>.Instance.ShipToCaptain.ContainsKey(info.ship_id))
            {
                int captainId = Singleton<CaptainInfo>.Instance.ShipToCaptain[info.ship_id];
                var pCapt = Singleton<CaptainInfo>.Instance.GetCaptInfo(captainId, false);
                _imgHeroQua.gameObject.SetActive(true);
                _imgHeroQua.color = _ColorConfig.GetQuaColorHSV(pCapt.qua);
                _imgHero.sprite   = Cfg.Captain.GetCaptainPhoto(pCapt.captain_id, 0);
            }
            else
            {
                _imgHero.sprite = sprNull;
            }
        }
        else
        {
            _imgHeroQua.gameObject.SetActive(false);
            // A shop captain is resolved through its item id to star-travel config, which holds
            // captain_id; no quality frame is shown for it.
            var captainData = Cfg.StarTravel.GetEquipInfo(captainInfo.itemid);
            _imgHero.sprite = Cfg.Captain.GetCaptainPhoto(captainData.captain_id, 0);
        }

        // Radar follows the same order: shop radar, then the ship's regular radar from RadarInfo,
        // then sprNull.
        var radarInfo = Singleton<StarTravelShopInfo>.Instance.GetRadarByShipId(info.ship_id);
        if (radarInfo == null)
        {
            _imgRadarQua.gameObject.SetActive(false);
            P_RadarInfo ogradarinfo = Singleton<RadarInfo>.Instance.GetShipRadarInfo(info.ship_id);
            if(ogradarinfo !=null)
            {
                _imgRadarQua.gameObject.SetActive(true);
                // Regular radar quality comes from radar config by radar_id.
                _imgRadarQua.color = _ColorConfig.GetQuaColorHSV(Cfg.Radar.GetQuailty(ogradarinfo.radar_id));
                _imgRadar.sprite   = Cfg.Radar.GetIcon(ogradarinfo.radar_id);
            }
            else
            {
                _imgRadar.sprite = sprNull;
            }
        }
        else
        {
            // As with the captain, a shop radar goes through its item id to a radar_id, and its
            // frame stays hidden.
            var radardata = Cfg.StarTravel.GetEquipInfo(radarInfo.itemid);
            int r_radarid = radardata.radar_id;
            _imgRadarQua.gameObject.SetActive(false);
            _imgRadar.sprite = Cfg.Radar.GetIcon(r_radarid);
        }
    }
}
