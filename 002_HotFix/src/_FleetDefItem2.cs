/*
 * Shows one ship in a fleet defence list: the constructor finds the child widgets by path and
 * subscribes to the per-second tick, and Refresh fills the widgets from a P_ShipSdInfo plus the
 * P_ShipInfo that the shipyard looks up for it. A ship below full soldiers gets a mask and a
 * percentage. While the mask is shown, each tick sets its text either to an animated repairing
 * message, when this ship is the one being repaired, or to a waiting message.
 */
using UnityEngine;
using UnityEngine.UI;

public class _FleetDefItem2 
{
    private Text _txtName;
    private Image _iconShip;
    private Image _imgShipType;
    private Image _imgBg;
    private Image _imgSlider;
    private Image _imgSoldier;
    private Slider _sliderSoldiers;
    private Text _soilderPer;
    private GameObject _mask;
    private Text _txtMask;
    private GameObject shipInfo;
    private int _shipId;
    /// <summary>
    /// The entries hold 0 to 255 components; Color does not clamp them, so SetShipQua divides by
    /// 255 before use.
    /// </summary>
    static private Color[] cols2 = {
        new Color(204, 204, 204, 255), 
        new Color(0, 204, 255, 255),
        new Color(0, 255, 0, 255),
        new Color(255, 204, 0, 255),
        new Color(255, 51, 51, 255),
        new Color(204, 51, 255, 255),
        new Color(0, 255, 255, 255),
        new Color(255, 153, 0, 255),
        new Color(0, 102, 255, 255) };

    private Transform transform;

    public _FleetDefItem2(Transform trans)
    {
        transform = trans;
        _txtName = transform.Find<Text>("_txtName", true);
        _iconShip = transform.Find<Image>("_iconShip", true);
        _imgBg = transform.Find<Image>("_imgBg", true);
        _imgShipType = transform.Find<Image>("Image", true);
        _imgSlider = transform.Find<Image>("_sliderSoldiers/Fill Area/_imgSlider", true);
        _imgSoldier = transform.Find<Image>("_sliderSoldiers/_imgSoldier", true);
        _sliderSoldiers = transform.Find<Slider>("_sliderSoldiers", true);
        _soilderPer = transform.Find<Text>("_sliderSoldiers/_txtSoldier", true);
        _mask = transform.Find("Mask").gameObject;
        _txtMask = transform.Find<Text>("Mask/Text", true);
        shipInfo = transform.Find("").gameObject;
        _i = 0;

        // The tick uses the _shipId from the last non-null Refresh; Refresh(null) does not reset
        // it, so the mask text keeps updating for that ship.
        TimeManager.Instance.TimePassSecond += delegate (long ts)
        {
            if (_shipId > 0)//标识有飞机，修复过程中显示补兵中
            {
                if (Uinfo.Instance.StarMeeting._repairingShipId == _shipId)
                {
                    string str = Lang.Get("补兵中");
                    // _i steps through 0, 1, 2, 3 and wraps, adding no dot and then one, two and
                    // three dots on successive seconds.
                    for (int j = 0; j < _i; j++)
                    {
                        str = str + ".";
                    }
                    _i++;
                    if (_i == 4)
                        _i = 0;
                    _txtMask.text = str;
                }
                else
                    _txtMask.text = Lang.Get("等待修复");
            }

        };
    }
    private int _i;
    
    public void Refresh(P_ShipSdInfo ship)
    {
        if (ship == null)
        {
            shipInfo.SetActive(false);
            return;
        }
        _shipId = ship.ship_id;
        P_ShipInfo info = Uinfo.Instance.ShipYard.FindShip(ship.ship_id);
        // The mask and the percentage are reset on every refresh, so a ship at full soldiers hides
        // them.
        _mask.SetActive(false);
        shipInfo.SetActive(true);
        _soilderPer.gameObject.SetActive(false);
        _imgSoldier.gameObject.SetActive(true);
        this._txtName.text = Lang.Get("Lv.") + info.ship_lv + " " + Cfg.Ship.GetShipName(ship.ship_id);
        this._iconShip.sprite = Cfg.Ship.GetShipIcon(ship.ship_id);
        _imgShipType.sprite = Cfg.Ship.GetShipTypeNewIcon(Cfg.Ship.GetShipType(ship.ship_id));
        SetShipQua(info.qua);
        // Here the slider takes a fraction from 0 to 1; for example 300 soldiers of hp_max 400
        // gives 0.75.
        _sliderSoldiers.value = (float)ship.soldier / info.hp_max;
        if (ship.soldier < info.hp_max)
        {
            _mask.SetActive(true);
            _soilderPer.gameObject.SetActive(true);
            _imgSoldier.gameObject.SetActive(false);
            // Rounds up, so 1 soldier of 3 shows 34%.
            _soilderPer.text = Mathf.CeilToInt(ship.soldier * 100 / (float)info.hp_max) + "%";
        }
    }

    private void SetShipQua(int qua)
    {
        // Same cap as the index into cols2; the quality must be at least 1.
        qua = Mathf.Min(9, qua);
        _imgBg.color = _ColorConfig.GetLightQuaColorHSV(qua);
        _imgSlider.color = _ColorConfig.GetQuaColor(qua);
        _imgSoldier.color = _ColorConfig.GetLightQuaColorHSV(qua);
        Color col = new Color(cols2[qua - 1].r / 255.0f, cols2[qua - 1].g / 255.0f, cols2[qua - 1].b / 255.0f, cols2[qua - 1].a / 255.0f);
        _txtName.color = col;
    }
}
