/*
 * Plays a reveal of a ship and how it is obtained: the 3D model rotates while a DOTween sequence
 * types the name and acquisition text and fills four attribute bars. OnShow stores the ship info,
 * starts the model display and calls InitUi, which resets the widgets and builds _totalSequence.
 * Tapping the main area calls FinishAni to jump to the end; either way, the claim button then
 * appears and the tap area is disabled. OnClose kills a sequence that is still running and closes
 * the model display.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class _D_ShipWay : Dialog
{
    Button  _btnFin;
    Button  _btnClaim;
    Text    _txtPoint;
    Text    _txtName;
    Text    _txtWay;

    Text[] _textList;
    Text[] _textValue;
    Slider[] _sliderAttributes;

    GameObject  _objHave;

    /// <summary>
    /// NameValueTime is both the typing duration of each text and the moment the attribute tweens
    /// start; DataValueTime is how long a bar with a 100 percent trait takes to fill.
    /// </summary>
    float NameValueTime = 0.3f;
    float DataValueTime = 3f;

    P_ShipInfo _pShipInfo;
    Sequence   _totalSequence;

    protected override void InitRef()
    {
        // The Main root is itself the button that skips the animation.
        _btnFin = transform.Find<Button>("Main", true);
        _btnClaim = transform.Find<Button>("Main/Button", true);

        _txtName = transform.Find<Text>("Main/TextName", true);
        _txtWay = transform.Find<Text>("Main/TextWay", true);
        _txtPoint = transform.Find<Text>("Main/TextPoint", true);
        _objHave = transform.Find("Main/Have").gameObject;

        _textList = new Text[] { transform.Find<Text>("Main/Text/Text_note/Text_damage", true), transform.Find<Text>("Main/Text/Text_note/Text_shield", true),
        transform.Find<Text>("Main/Text/Text_note/Text_antiair", true), transform.Find<Text>("Main/Text/Text_note/Text_hp", true)};

        _textValue = new Text[] { transform.Find<Text>("Main/Text/Text_value/Text_damage", true), transform.Find<Text>("Main/Text/Text_value/Text_shield", true),
        transform.Find<Text>("Main/Text/Text_value/Text_antiair", true), transform.Find<Text>("Main/Text/Text_value/Text_hp", true)};

        _sliderAttributes= new Slider[]{ transform.Find<Slider>("Main/Text/Loading/Slider_damage", true), transform.Find<Slider>("Main/Text/Loading/Slider_shield", true),
        transform.Find<Slider>("Main/Text/Loading/Slider_antiair", true),transform.Find<Slider>("Main/Text/Loading/Slider_hp", true) };
    }
    public override bool IsFullScreen()
    {
        return false;
    }
    protected override void OnCreate()
    {
        _btnFin.onClick.AddListener(FinishAni);
    }

    public void OnShow(P_ShipInfo info)
    {
        _pShipInfo = info;
        _ShipDisplayControl.Instance.ShowShip(_pShipInfo.ship_id, _ShipDisplayControl.DisplayMode.AutoRotateOnly);
        InitUi();
    }
    void InitUi()
    {
        _btnFin.interactable = true;
        _btnClaim.gameObject.SetActive(false);

        // An owned ship shows its owned quality and star level; otherwise the values come from the
        // passed info. star_lv indexes Constans.ReformNum.
        bool isHave = Singleton<ShipYardInfo>.Instance.HasShip(_pShipInfo.ship_id);
        int quality = isHave ? Singleton<ShipYardInfo>.Instance.FindShip(_pShipInfo.ship_id).qua : _pShipInfo.qua;
        int star_lv = isHave ? Singleton<ShipYardInfo>.Instance.FindShip(_pShipInfo.ship_id).star_lv : _pShipInfo.star_lv;

        string _strName = string.Format("<Color={1}>[{0}] {2} {3}</Color>", Cfg.Ship.GetShipTypeNameByType(_pShipInfo.type), _ColorConfig.GetQuaColorText(quality), Cfg.Ship.GetShipName(_pShipInfo.ship_id), Constans.ReformNum[star_lv]);
        _txtPoint.text = Lang.Get("战舰评分") + " " + Cfg.Ship.GetShipScore(_pShipInfo.ship_id);
        _txtName.text = "";
        _txtWay.text = "";

        _textList[0].text = string.Format("{0}:", _pShipInfo.GetEquipTypeName());
        _textList[1].text = string.Format("{0}:", Lang.Get("激光防御"));
        _textList[2].text = string.Format("{0}:", Lang.Get("制空防御"));
        _textList[3].text = string.Format("{0}:", Lang.Get("士兵载量"));
        _textValue[0].text = "?";
        _textValue[1].text = "?";
        _textValue[2].text = "?";
        _textValue[3].text = "?";
        _sliderAttributes[0].normalizedValue = 0;
        _sliderAttributes[1].normalizedValue = 0;
        _sliderAttributes[2].normalizedValue = 0;
        _sliderAttributes[3].normalizedValue = 0;

        // The appended parts run a 0.2 s wait, 0.3 s for the name, a 1 s wait and 0.3 s for the
        // way text, ending at 1.8 s. The inserted bar tweens start at 0.3 s and run up to 3 s, so
        // OnComplete fires only after the longest bar ends: at 3.3 s for a 100 percent trait.
        _totalSequence = DOTween.Sequence();

        _totalSequence.AppendInterval(0.2f).Append(_txtName.DOText(_strName, NameValueTime))
                    .AppendInterval(1).Append(_txtWay.DOText(Lang.Get("获取途径：")+Cfg.Ship.GetShipWay(_pShipInfo.ship_id), NameValueTime)).OnComplete(() =>
                    {
                        _btnClaim.gameObject.SetActive(true);
                        Game.Instance.AudioManager.PlaySound(AudioType.UI, 75);
                        _btnFin.interactable = false;
                        // Clearing the field tells OnClose there is nothing left to kill.
                        _totalSequence = null;
                    });
        float myPower = 0f;
        float myShield = 0f;
        float myAniAir = 0f;
        float myHp = 0f;
        cfg_ship_trait ctra = Cfg.Ship.GetShipTrait(Cfg.Ship.GetPlayerShipData(_pShipInfo.ship_id).ship_trait);
        // Trait values are percentages. Fire 80 gives 0.8, so that bar fills to 0.8 in 3 × 0.8 =
        // 2.4 s, and every bar moves at the same rate.
        float percentMaxPower = ctra.fire / 100f;
        float percentMaxShield = ctra.shield / 100f;
        float percentMaxAniAir = ctra.anti_aircraft / 100f;
        float percentMaxHp = ctra.hp_max / 100f;
        // x runs from 0 to 1. The label shows x times the full stat truncated to int, so 1200 at x
        // = 0.5 shows 600, while the bar shows x times the trait fraction.
        _totalSequence.Insert(NameValueTime, DOTween.To(() => myPower, (x) => { myPower = x; _textValue[0].text = ((int)(x * _pShipInfo.GetFirePower())).ToString() ?? ""; _sliderAttributes[0].normalizedValue = x * percentMaxPower; }, 1, DataValueTime * percentMaxPower));
        _totalSequence.Insert(NameValueTime, DOTween.To(() => myShield, (x) => { myShield = x; _textValue[1].text = ((int)(x * _pShipInfo.shield)).ToString() ?? ""; _sliderAttributes[1].normalizedValue = x * percentMaxShield; }, 1, DataValueTime * percentMaxShield));
        _totalSequence.Insert(NameValueTime, DOTween.To(() => myAniAir, (x) => { myAniAir = x; _textValue[2].text = ((int)(x * _pShipInfo.anti_aircraft)).ToString() ?? ""; _sliderAttributes[2].normalizedValue = x * percentMaxAniAir; }, 1, DataValueTime * percentMaxAniAir));
        _totalSequence.Insert(NameValueTime, DOTween.To(() => myHp, (x) => { myHp = x; _textValue[3].text = ((int)(x * _pShipInfo.hp_max)).ToString() ?? ""; _sliderAttributes[3].normalizedValue = x * percentMaxHp; }, 1, DataValueTime * percentMaxHp));
    }
    void FinishAni()
    {
        // Complete(true) jumps to the end and fires callbacks, so OnComplete runs here too. Once
        // the sequence ends, the tap area is disabled, which keeps this from being reached with a
        // null sequence.
        _totalSequence.Complete(true);
        _totalSequence = null;
        _btnFin.interactable = false;
        _btnClaim.gameObject.SetActive(true);
    }
    protected override void OnClose()
    {
        if (_totalSequence != null)
        {
            _totalSequence.Kill();
            _totalSequence = null;
        }
        _ShipDisplayControl.Instance.CloseShipShow();
    }
}
