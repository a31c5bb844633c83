/*
 * Shows a small overlay card for one ship with its name tinted by quality, its icon, weapon and
 * defense stats, a score, four trait bars and type-specific detail texts. InitRef caches every
 * widget by hierarchy path once. OnShow then hides the info panels and starts the reveal
 * coroutine, fills the data through RefreshAttribute, which ends by calling InitDetailShip, and
 * finally places the AirShip panel against the given position. The ship id is kept in _shipId so
 * InitDetailShip can read it without a parameter, and OnShow must come after InitRef because every
 * step writes to the cached widgets.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class _D_2051ShipShow : TipDialog
{
    /// <summary>
    /// The Tooltip texts only label these fields; all of them are private and are filled by path
    /// lookups in InitRef rather than set in the Inspector.
    /// </summary>
    [Tooltip("战舰名称")] private Text TextShipName;

    private Image shipIcon;

    [Tooltip("武器名称")] private Text TextWeponName;

    [Tooltip("攻击频率")] private Text TextAtkRate;

    [Tooltip("火力名")] private Text TextWeponPowerName;

    [Tooltip("火力")] private Text TextWeponPower;

    [Tooltip("护盾")] private Text TextShield;

    [Tooltip("防空")] private Text TextPointDefense;

    [Tooltip("士兵载量")] private Text TextHp;

    private Text _txtScore;

    private Slider[] _slider;

    private RectTransform cardRect;

    /// <summary>
    /// The panels reveal in the order contentRect1 (Inf_02), contentRect2 (Inf_03), contentRect3
    /// (Inf_01), so the numbering follows the reveal order and not the panel names.
    /// </summary>
    private RectTransform contentRect1;
    private RectTransform contentRect2;
    private RectTransform contentRect3;

    private Image weaponImg;

    private Text _tittleText;
    private Image _shipTypeIcon;

    private Text _contentText;
    private Text _weaponText;
    private Text _weaponTittleText;

    /// <summary>
    /// Set first in OnShow; InitDetailShip reads it, so it must hold the current ship before
    /// RefreshAttribute runs.
    /// </summary>
    private int _shipId;


    public override bool IsFullScreen()
    {
        return false;
    }

    protected override void OnCreate()
    {
        base.OnCreate();
    }

    protected override void InitRef()
    {
        TextShipName = transform.Find<Text>("AirShip/CardPart/TextName");

        TextWeponName = transform.Find<Text>("AirShip/Inf_02/TextWeponName");

        TextAtkRate = transform.Find<Text>("AirShip/Inf_02/TextAtkRate");

        TextWeponPowerName = transform.Find<Text>("AirShip/CardPart/ShipUnlock/Data/Text/Text_Title_1");
        TextWeponPower = transform.Find<Text>("AirShip/CardPart/ShipUnlock/Data/Text/TextWeponPower");

        TextShield = Find<Text>("AirShip/CardPart/ShipUnlock/Data/Text/TextShield");

        TextPointDefense = Find<Text>("AirShip/CardPart/ShipUnlock/Data/Text/TextPointDefense");

        TextHp = Find<Text>("AirShip/CardPart/ShipUnlock/Data/Text/TextHp");

        // Looked up as JDText but stored in a Text field, so JDText derives from Text.
        _txtScore = transform.Find<JDText>("AirShip/CardPart/Images/Text");


        _tittleText = transform.Find<Text>("AirShip/Inf_01/_tittleText");
        _shipTypeIcon = transform.Find<Image>("AirShip/Inf_01/_shipType");
        _contentText = transform.Find<Text>("AirShip/Inf_01/_contentText");
        _weaponText = Find<Text>("AirShip/Inf_02/_weaponText");
        _weaponTittleText = Find<Text>("AirShip/Inf_03/_weaponTittleText");



        shipIcon = transform.Find<Image>("AirShip/CardPart/Images/shipIcon");
        weaponImg = transform.Find<Image>("AirShip/Inf_02/Icon/weaponImg");

        cardRect = transform.Find<RectTransform>("AirShip/CardPart");
        contentRect1 = transform.Find<RectTransform>("AirShip/Inf_02");
        contentRect2 = transform.Find<RectTransform>("AirShip/Inf_03");
        contentRect3 = transform.Find<RectTransform>("AirShip/Inf_01");

        // The index order here must match the trait values RefreshAttribute feeds: 0 fire, 1
        // shield, 2 anti-aircraft, 3 hp.
        _slider = new[]
        {
            Find<Slider>("AirShip/CardPart/ShipUnlock/Data/Loading/Slider_1"),
            Find<Slider>("AirShip/CardPart/ShipUnlock/Data/Loading/Slider_2"),
            Find<Slider>("AirShip/CardPart/ShipUnlock/Data/Loading/Slider_3"),
            Find<Slider>("AirShip/CardPart/ShipUnlock/Data/Loading/Slider_4"),
        };
    }



    /// <summary>
    /// pos is the anchor point that the AirShip panel is placed against once the data is filled.
    /// </summary>
    public void OnShow(int shipId, Vector3 pos)
    {
        _shipId = shipId;
        // The coroutine runs inside this call until its first wait and resumes 0.8 s later, so the
        // data written below is in place before any panel appears.
        OnShowShipDetail();
        cfg_battle_ship ship = Cfg.Ship.GetPlayerShipData(_shipId);
        // {1} takes the quality color text chosen by ship.qua and {0} takes the name, so the
        // result reads <color=COLOR>NAME</color>.
        TextShipName.text = string.Format("<color={1}>{0}</color>", Cfg.Ship.GetShipName(_shipId),
            _ColorConfig.GetQuaColorText(ship.qua));


        shipIcon.sprite = Cfg.Ship.GetShipIcon(_shipId);

        RefreshAttribute(_shipId);
        RectTransform rect = transform.Find<RectTransform>("AirShip");
        // Placement is done by the TipDialog base using Direction.Up and a (0, 10) offset.
        SetTipPos(pos, rect, Direction.Up, new Vector2(0, 10), null);
    }

    private void RefreshAttribute(int shipId)
    {
        // The raw config row supplies the attack interval, and the P_ShipInfo built from the id
        // supplies the combat values that are shown.
        cfg_battle_ship ship = Cfg.Ship.GetPlayerShipData(shipId);
        P_ShipInfo info = Cfg.Ship.ToShipInfo(shipId);
        TextWeponName.text = Cfg.Ship.GetWeaponTypeName(shipId);
        TextPointDefense.text = info.anti_aircraft.ToString() ?? "";
        // The interval is formatted to one decimal before it goes into the localized pattern, so
        // an interval of 2 shows as 2.0 and 1.5 as 1.5.
        TextAtkRate.text = string.Format(Lang.Get("攻击间隔：{0}s"), string.Format("{0:0.0}", ship.atk_interval));
        TextWeponPowerName.text = Cfg.Ship.GetShipPowerName(shipId);
        TextWeponPower.text = info.GetFirePower().ToString() ?? "";
        TextShield.text = info.shield.ToString() ?? "";
        TextHp.text = info.hp_max.ToString() ?? "";


        _txtScore.text = Lang.Get("战舰评分") + " " + Cfg.Ship.GetShipScore(info.ship_id);

        // The ship row is read again to get its trait id; the trait values are then treated as
        // percentages.
        cfg_ship_trait shipTrait = Cfg.Ship.GetShipTrait(Cfg.Ship.GetPlayerShipData(shipId).ship_trait);



        // Each bar is set to 0 before its tween so it fills from empty on every show. Trait values
        // are divided by 100, so a fire value of 75 tweens the first bar to 0.75 over 1 s.
        _slider[0].value = 0;
        DOTween.To(() => { return _slider[0].value; },
            x => { _slider[0].value = x; },
            shipTrait.fire / 100.0f, 1f);
        _slider[1].value = 0;
        DOTween.To(() => { return _slider[1].value; }, (x) =>
        {
            _slider[1].value = x;
        }, shipTrait.shield / 100.0f, 1f);

        _slider[2].value = 0;
        DOTween.To(() => { return _slider[2].value; }, (x) =>
        {
            _slider[2].value = x;
        }, shipTrait.anti_aircraft / 100.0f, 1f);


        _slider[3].value = 0;
        DOTween.To(() => { return _slider[3].value; }, (x) =>
        {
            _slider[3].value = x;
        }, shipTrait.hp_max / 100.0f, 1f);

        weaponImg.sprite = Cfg.Ship.GetWeaponIcon(shipId);

        // Runs last so the type title, type icon and the two detail texts are set from _shipId
        // along with the stats.
        InitDetailShip();
    }

    private void OnShowShipDetail()
    {
        // Zero alpha together with zero Y scale hides each panel fully until the coroutine fades
        // and unfolds it.
        contentRect1.GetComponent<CanvasGroup>().alpha = 0;
        contentRect2.GetComponent<CanvasGroup>().alpha = 0;
        contentRect3.GetComponent<CanvasGroup>().alpha = 0;

        contentRect1.localScale = new Vector3(1, 0, 1);
        contentRect2.localScale = new Vector3(1, 0, 1);
        contentRect3.localScale = new Vector3(1, 0, 1);

        StartCoroutine(_ShowShipDetail());
    }

    private IEnumerator _ShowShipDetail()
    {
        // The card starts 20 units below its rest position and slides up over 0.8 s while fading
        // in over 1 s.
        cardRect.localPosition = new Vector3(0, -20, 0);
        float time1, time2;
        time1 = 0.8f;
        time2 = 0.2f;
        cardRect.DOLocalMoveY(0, time1, false);
        cardRect.GetComponent<CanvasGroup>().DOFade(1, 1f);
        // The panels follow the card 0.2 s apart: Inf_02 at 0.8 s, Inf_03 at 1.0 s and Inf_01 at
        // 1.2 s, each fading in and unfolding over 0.2 s.
        yield return new _WaitForSeconds(time1);
        contentRect1.GetComponent<CanvasGroup>().DOFade(1, time2);
        contentRect1.DOScaleY(1, time2);
        yield return new _WaitForSeconds(time2);
        contentRect2.GetComponent<CanvasGroup>().DOFade(1, time2);
        contentRect2.DOScaleY(1, time2);
        yield return new _WaitForSeconds(time2);
        contentRect3.GetComponent<CanvasGroup>().DOFade(1, time2);
        contentRect3.DOScaleY(1, time2);
    }

    private void InitDetailShip()
    {
        int shipType = Cfg.Ship.GetShipType(_shipId);

        _tittleText.text = Cfg.Ship.GetShipTypeNameByType(shipType);

        _shipTypeIcon.sprite = Cfg.Ship.GetShipTypeNewIcon(Cfg.Ship.GetShipType(_shipId));

        // Only types 1 to 5 set the two weapon texts; any other type leaves whatever an earlier
        // show wrote there.
        switch (shipType)
        {
            case 1:
                _weaponText.text = Lang.Get("特制钨合金弹芯");
                _weaponTittleText.text = Lang.Get("拥有强力护盾,能有效抵御激光伤害");
                break;
            case 2:
                _weaponText.text = Lang.Get("最新极速变轨突防技术");
                _weaponTittleText.text = Lang.Get("均衡的防空性能和护盾抗性");
                break;
            case 3:
                _weaponText.text = Lang.Get("中等强度激光伤害");
                _weaponTittleText.text = Lang.Get("防空性能优异,能有效抵御导弹和战机伤害");
                break;
            case 4:
                _weaponText.text = Lang.Get("高强度激光伤害");
                _weaponTittleText.text = Lang.Get("护盾抗性较强,防空性能较弱");
                break;
            case 5:
                _weaponText.text = Lang.Get("贴近敌舰造成巨大伤害");
                _weaponTittleText.text = Lang.Get("防空性能较强,护盾抗性较弱");
                break;
        }

        _contentText.text = Cfg.Ship.GetShipDesc(_shipId);
    }

    private float _originX = 200f;
}
