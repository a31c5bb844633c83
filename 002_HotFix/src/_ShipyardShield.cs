/*
 * Shows and animates the shield of one shipyard building position and offers free or paid repairs
 * for it. Awake finds the widgets, loads the yellow and green bar sprites and subscribes Refresh
 * to shield, free-repair and server-buff events; OnDestroy removes those same listeners.
 * OnShow(buildingPos) must be called first: it sets the position and draws without animation,
 * which seeds the "old" values that later animated refreshes start from. While the
 * ExtraDefenseTeamShipHp buff is active, the bar is split into a base segment and a link-added
 * segment, each with its own text.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class _ShipyardShield : JDBehaviour
{
    private Text _buffDesc;
    private Button _helpBtn;
    private Text _shieldValue;
    private Image _shieldSlider;
    private Text _baseName;

    private Text _shieldValue2;
    private Text _shieldValueAdd;
    private Image _shieldSliderAdd;
    private Text _baseName2;

    private GameObject _objShieldNormalTexts;
    private GameObject _objShieldLinkTexts;


    private Button _krDraw;
    private Text _krCost;
    private Button _freeDraw;
    private Text _tip;

    /// <summary>
    /// Set only in OnShow; every shield query and both repair requests use it.
    /// </summary>
    private int _buildingPos;

    private Sprite _yellow;
    private Sprite _green;

    /// <summary>
    /// Last total shield value drawn. Animated refreshes tween from it, and the tween setters
    /// overwrite it each frame.
    /// </summary>
    private int _oldShieldValue;
    /// <summary>
    /// Last base value drawn, excluding the link addition. It is the start of the base bar when an
    /// animated refresh begins.
    /// </summary>
    private int _oldBaseShieldValue;

    private int _nowValue;
    private int _linkAddValue;

    /// <summary>
    /// Holds the running animation, a single tween or a sequence, so the next animated refresh can
    /// kill it.
    /// </summary>
    private Tween _valueChangeTween;

    public override void Awake()
    {
        base.Awake();

        _buffDesc = transform.Find<Text>("Text_buffDesc");
        _helpBtn = transform.Find<Button>("Btn_help");
        _shieldValue = transform.Find<Text>("ImageSlider/TextNormalText/Text_shieldValue");
        _shieldSlider = transform.Find<Image>("ImageSlider/ImageValue");
        _baseName = transform.Find<Text>("ImageSlider/TextNormalText/Text_baseName");
        _objShieldNormalTexts = transform.Find<GameObject>("ImageSlider/TextNormalText");

        _shieldValue2 = transform.Find<Text>("ImageSlider/TextLinkAddText/Text_shieldValue02");
        _shieldValueAdd = transform.Find<Text>("ImageSlider/TextLinkAddText/Text_shieldValueAdd");
        _shieldSliderAdd = transform.Find<Image>("ImageSlider/ImageValueAdd");
        _baseName2 = transform.Find<Text>("ImageSlider/TextLinkAddText/Text_baseName02");
        _objShieldLinkTexts = transform.Find<GameObject>("ImageSlider/TextLinkAddText");

        _krDraw = transform.Find<Button>("Btn_krDraw");
        _krCost = transform.Find<Text>("Btn_krDraw/Price/Text_costNum");
        _freeDraw = transform.Find<Button>("Btn_freeDraw");
        _tip = transform.Find<Text>("Text_tip");

        _yellow = JDResources.Load<Sprite>("Icon/img_1169");
        _green = JDResources.Load<Sprite>("Icon/img_1168");

        // Each of these three events calls the parameterless Refresh, which re-checks dialog
        // visibility before doing anything.
        Singleton<ShipYardShieldInfo>.Instance.ShieldValueChange.AddListener(Refresh);
        Singleton<ShipYardShieldInfo>.Instance.YardFreeRepairChange.AddListener(Refresh);

        EventCenter.Instance.ServerBuffStateChange.AddListener(Refresh);
        _krDraw.onClick.AddListener((() =>
        {
            // The paid button passes 2 as the second argument and the free button below passes 1.
            // Neither passes a callback.
            Singleton<ShipYardShieldInfo>.Instance.RepairShipShieldByNotice(_buildingPos, 2, null);
        }));
        _freeDraw.onClick.AddListener((() =>
        {
            Singleton<ShipYardShieldInfo>.Instance.RepairShipShieldByNotice(_buildingPos, 1, null);
        }));
        _helpBtn.onClick.AddListener((() =>
        {
            string shieldTitle = Lang.Get("军港护盾");
            string shieldTip = Lang.Get("若基地战失败，基地护盾可以抵御并损耗敌方士兵，护盾值低至0后本基地被击破");


            DialogManager.Show<_D_Tips_HelpDesc>().OnShow(shieldTitle,shieldTip,_helpBtn.transform.position, Direction.LeftDown, 350f,new Vector2(-25f, -25f));
        }));
    }

    public void OnShow(int buildingPos)
    {
        // Every Refresh* call below reads this position, so it has to be assigned first.
        _buildingPos = buildingPos;

        RefreshAddition();
        // No animation here, so both old values are reset to the current state rather than tweened
        // from stale ones.
        RefreshShieldValue();
        RefreshBtn();
    }

    public void Refresh()
    {
        // Events that arrive while the shipyard dialog is closed or this panel is inactive are
        // ignored, and nothing is redrawn until the next OnShow or event.
        if (!DialogManager.IsDialogShown<_D_Shipyard>() || !gameObject.activeSelf)
            return;
        RefreshAddition();
        RefreshShieldValue(true);
        RefreshBtn();
    }

    public void RefreshAddition()
    {
        // Shield maximum, recovery per hour and soldiers resisted per shield point are formatted
        // into three lines of one text.
        int buildingMaxShield = Singleton<ShipYardShieldInfo>.Instance.GetYardShieldMax(_buildingPos);
        string shieldMaxStr = Lang.Get("当前护盾上限:{0}", buildingMaxShield);
        int buildingShieldRecover = Singleton<ShipYardShieldInfo>.Instance.GetYardShieldRecover(_buildingPos);
        string shieldRecoverStr = Lang.Get("当前护盾恢复效率:{0}/h", buildingShieldRecover);
        int buildingResistEnermy = Singleton<ShipYardShieldInfo>.Instance.GetYardShieldResistEnermy(_buildingPos);
        string shieldResistStr = Lang.Get("每1点护盾可抵御士兵数:{0}", buildingResistEnermy);
        _buffDesc.text = Lang.Get("{0}\n{1}\n{2}", shieldMaxStr, shieldRecoverStr, shieldResistStr);
    }

    /// <summary>
    /// With anim false, bars and texts jump to the current values. With anim true, they tween from
    /// _oldShieldValue and _oldBaseShieldValue to the values read below.
    /// </summary>
    public void RefreshShieldValue(bool anim = false)
    {
        int buildingMaxShield = Singleton<ShipYardShieldInfo>.Instance.GetYardShieldMax(_buildingPos);
        _nowValue = Singleton<ShipYardShieldInfo>.Instance.GetNowShieldValue(_buildingPos);
        _linkAddValue = Singleton<ShipYardShieldInfo>.Instance.GetNowShieldLinkAddValue(_buildingPos);

        BaseType type = Cfg.Building.GetBaseTypeByPos(_buildingPos);
        _baseName.text = Lang.Get("{0}护盾", GameText.GetBaseName(type));
        _baseName2.text = Lang.Get("{0}护盾", GameText.GetBaseName(type));

        // The buff state decides which text group is visible, and it is checked again below to
        // choose the animation path.
        bool IsBuffTypeActive = Singleton<RemainsEffInfo>.Instance.IsBuffTypeActive((int)BuffType.ExtraDefenseTeamShipHp);
        _objShieldLinkTexts.SetActive(IsBuffTypeActive);
        _objShieldNormalTexts.SetActive(!IsBuffTypeActive);

        if (anim)
        {
            // Stopping the previous tween keeps two animations from writing the same texts, bars
            // and old values at once.
            if (_valueChangeTween != null && _valueChangeTween.IsPlaying())
            {
                _valueChangeTween.Kill();
            }

            var sequence = DOTween.Sequence();

            // Before animating, the base bar restarts from the old base value and the add bar from
            // empty.
            _shieldSlider.fillAmount = (float)_oldBaseShieldValue / buildingMaxShield;
            _shieldSliderAdd.fillAmount = 0;
            if (Singleton<RemainsEffInfo>.Instance.IsBuffTypeActive((int)BuffType.ExtraDefenseTeamShipHp))
            {
                float animTime = 0.5f;
                // Each segment gets a share of 0.5 s proportional to how much of the total change
                // it covers. Example: old total 100, old base 100, now 160, link 40: the change is
                // 60, the base part is |160-40-100| = 20, giving about 0.17 s, and the add part is
                // |100-max(160,100)| = 60, giving 0.5 s. A zero change gives both segments 0 s.
                int beforeChangeAbsValue = Mathf.Abs(_nowValue - _oldShieldValue);
                int linkValueAbsValue = Mathf.Abs(_nowValue - _linkAddValue - _oldBaseShieldValue);
                int mirrorLinkValueAbsValue = Mathf.Abs(_oldShieldValue - Mathf.Max(_nowValue, _oldBaseShieldValue));
                float linkAnimTime = beforeChangeAbsValue > 0 ? ((float)linkValueAbsValue / beforeChangeAbsValue) * animTime : 0;
                float mirrorLinkAnimTime = beforeChangeAbsValue > 0 ? ((float)mirrorLinkValueAbsValue / beforeChangeAbsValue) * animTime : 0;
                // Base segment: tweens toward now minus link. It drives the base text, the base
                // bar and the sprite, and writes both old values, so the add segment measures its
                // "+" from the new base.
                var linkShieldInfoChangeTween = DOTween.To((() =>
                {
                    return _oldShieldValue;
                }), (v =>
                {
                    _shieldValue2.text = v.ToString();
                    _shieldSlider.fillAmount = (float)v / buildingMaxShield;
                    _oldShieldValue = v;

                    _oldBaseShieldValue = v;

                    SetShieldSliderBg(v, buildingMaxShield);
                }), _nowValue - _linkAddValue, linkAnimTime).Pause();

                // Add segment: tweens toward the larger of now and the old base. Its text shows
                // how far the value is above the old base, clamped at 0, and the add bar is filled
                // from the full value.
                var linkShieldAddInfoChangeTween = DOTween.To((() =>
                {
                    return _oldShieldValue;
                }), (v =>
                {
                    _shieldValueAdd.text = String.Format("+({0})", Mathf.Max(v - _oldBaseShieldValue, 0));
                    _shieldSliderAdd.fillAmount = (float)v / buildingMaxShield;

                    _oldShieldValue = v;
                }), Mathf.Max(_nowValue, _oldBaseShieldValue), mirrorLinkAnimTime).Pause();

                // On an increase, the base part fills first, and only if its target exceeds the
                // old total, then the link part is added. On a decrease, the link part runs first,
                // then the base drops if it ends below the old base.
                if (_nowValue > _oldShieldValue)
                {
                    if (_nowValue - _linkAddValue > _oldShieldValue)
                    {
                        linkShieldInfoChangeTween.Restart();
                        sequence.Append(linkShieldInfoChangeTween);
                    }

                    if (_linkAddValue > 0)
                    {
                        linkShieldAddInfoChangeTween.Restart();
                        sequence.Append(linkShieldAddInfoChangeTween);
                    }
                }
                else
                {
                    if (_linkAddValue > 0)
                    {
                        linkShieldAddInfoChangeTween.Restart();
                        sequence.Append(linkShieldAddInfoChangeTween);
                    }

                    if (_nowValue < _oldBaseShieldValue)
                    {
                        linkShieldInfoChangeTween.Restart();
                        sequence.Append(linkShieldInfoChangeTween);
                    }
                }

                _valueChangeTween = sequence;
            }
            else
            {
                // Without the buff, a single 0.5 s tween moves the total and treats base and total
                // as the same value.
                _valueChangeTween = DOTween.To((() =>
                {
                    return _oldShieldValue;
                }), v =>
                {
                    _shieldValue.text = v.ToString();
                    _shieldSlider.fillAmount = (float)v / buildingMaxShield;
                    _oldShieldValue = v;

                    _oldBaseShieldValue = v;

                    SetShieldSliderBg(v, buildingMaxShield);
                }, _nowValue, 0.5f);
            }
        }
        else
        {
            // Example: now 160, link 40, max 200 gives a base bar of 0.6 and an add bar of 0.8,
            // with the texts 160, 120 and "+(40)".
            _shieldSlider.fillAmount = (float)(_nowValue - _linkAddValue) / buildingMaxShield;
            _shieldSliderAdd.fillAmount = (float)_nowValue / buildingMaxShield;
            SetShieldSliderBg(_nowValue, buildingMaxShield);
            _oldShieldValue = _nowValue;

            _oldBaseShieldValue = _nowValue - _linkAddValue;

            _shieldValue.text = _nowValue.ToString();
            _shieldValue2.text = _oldBaseShieldValue.ToString();
            _shieldValueAdd.text = String.Format("+({0})", _linkAddValue);
        }
    }

    private void RefreshBtn()
    {
        int freeNum = Singleton<ShipYardShieldInfo>.Instance.FreeNum(_buildingPos);
        int freeMaxNum = Singleton<ShipYardShieldInfo>.Instance.MaxFreeNum();

        // At full shield, both repair buttons are hidden and the tip shows the free count only
        // while some free repairs remain.
        if (Singleton<ShipYardShieldInfo>.Instance.ShieldFull(_buildingPos))
        {
            _krDraw.gameObject.SetActive(false);
            _freeDraw.gameObject.SetActive(false);

            if (freeNum > 0)
            {
                _tip.text = Lang.Get("每日免费补充次数{0}/{1}", freeNum, freeMaxNum);
            }
            else
            {
                _tip.text = string.Empty;
            }

            return;
        }


        P_Item repairCost = Singleton<ShipYardShieldInfo>.Instance.RepairCost();
        ItemForShow item = ItemForShow.Create(repairCost.id, repairCost.count);
        // Free repairs take priority: the paid button and its item cost appear only once the free
        // count reaches 0.
        if (freeNum > 0)
        {
            _krDraw.gameObject.SetActive(false);
            _freeDraw.gameObject.SetActive(true);

            _tip.text = Lang.Get("每日免费补充次数{0}/{1}", freeNum, freeMaxNum);
        }
        else
        {
            _krDraw.gameObject.SetActive(true);

            _krCost.text = item.GetCount().ToString();
            _freeDraw.gameObject.SetActive(false);
            _tip.text = Lang.Get("消耗{0}{1}补充护盾", item.GetCount(), item.GetName());
        }
    }

    private void SetShieldSliderBg(int value, int max)
    {
        // Yellow below the maximum, green at or above it.
        if (value < max)
        {
            _shieldSlider.sprite = _yellow;
        }
        else
        {
            _shieldSlider.sprite = _green;
        }
    }

    public override void OnDestroy()
    {
        base.OnDestroy();
        // Removes exactly the three listeners added in Awake.
        Singleton<ShipYardShieldInfo>.Instance.ShieldValueChange.RemoveListener(Refresh);
        Singleton<ShipYardShieldInfo>.Instance.YardFreeRepairChange.RemoveListener(Refresh);
        EventCenter.Instance.ServerBuffStateChange.RemoveListener(Refresh);
    }
}
