/*
 * Shows one battle round as two bars, A and B, in either damage or kill mode. Each Refresh call
 * stores the round and side orders, then RefreshSliders computes the fills, colours, background
 * tints and the position of each percent label. PlayAnime resets the bars to a start value chosen
 * by the mode and tweens them to the stored targets, moving the labels with the fill; StopAnime
 * completes running tweens. Fill values pass through a mapping that reserves 0.01 as the minimum,
 * so an empty side still shows a sliver.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class _BattleContrastItem : ListItem
{
    /// <summary>
    /// Fleet name colours, left side first, then right.
    /// </summary>
    private static readonly Color ColorLeftContent = new Color(127.0f / 255, 201.0f / 255, 1);
    private static readonly Color ColorRightContent = new Color(1, 1, 204.0f / 255, 1);

    /// <summary>
    /// Fill alpha: higher for the side treated as winning, lower for the other.
    /// </summary>
    private static readonly Color WinBgColor = new Color(1, 1, 1, 0.86f);
    private static readonly Color LoseBgColor = new Color(1, 1, 1, 0.47f);
    /// <summary>
    /// Background tints alternate by side order: odd orders use the first colour, even orders the
    /// second.
    /// </summary>
    private static readonly Color LeftBgHsv1 = new Color(1, 206.0f / 255, 0, 120.0f / 255);
    private static readonly Color LeftBgHsv2 = new Color(1, 26.0f / 255, 0, 120.0f / 255);
    private static readonly Color RightBgHsv1 = new Color(0, 1, 97.0f / 255, 120.0f / 255);
    private static readonly Color RightBgHsv2 = new Color(0, 1, 192.0f / 255, 120.0f / 255);

    private Slider _sliderA;
    private Slider _sliderB;

    private Image _imgSliderA;
    private Image _imgSliderB;

    private JDText _textFleetNameA;
    private JDText _textFleetNameB;

    private JDText _textPercentA;
    private JDText _textPercentB;
    private RectTransform _rectPercentA;
    private RectTransform _rectPercentB;

    private Image _imgLeftBgHsv;
    private Image _imgRightBgHsv;

    private Button _btnA;
    private Button _btnB;

    private Tween _tweenSliderA;
    private Tween _tweenSliderB;

    private float _valueA;
    private float _valueB;

    private const float TweenTime = 0.5f;

    //血量条最小值
    private const float MinSliderLeft = 0.01f;

    private BattleContrastType _contrastType;
    private int _roundId;
    private int _orderA;
    private int _orderB;

    //动画起始值
    private float _tweenValueLeftStart;
    private float _tweenValueRightStart;

    //文本位置
    private Vector3 _originPercentAPos;
    private Vector3 _originPercentBPos;

    private float _sliderWidth;

    public override void OnCreate()
    {
        _sliderA = transform.Find<Slider>("Slider_A");
        _sliderB = transform.Find<Slider>("Slider_B");

        _imgSliderA = _sliderA.transform.Find<Image>("Fill Area/Fill");
        _imgSliderB = _sliderB.transform.Find<Image>("Fill Area/Fill");

        _textFleetNameA = transform.Find<JDText>("Slider_A/TextContent");
        _textFleetNameB = transform.Find<JDText>("Slider_B/TextContent");

        _textPercentA = transform.Find<JDText>("Slider_A/TextPercent");
        _textPercentB = transform.Find<JDText>("Slider_B/TextPercent");
        _rectPercentA = _textPercentA.rectTransform;
        _rectPercentB = _textPercentB.rectTransform;

        _btnA = transform.Find<Button>("BtnA");
        _btnB = transform.Find<Button>("BtnB");

        _imgLeftBgHsv = transform.Find<Image>("LeftHsv");
        _imgRightBgHsv = transform.Find<Image>("RightHsv");

        _originPercentAPos = _rectPercentA.localPosition;
        _originPercentBPos = _rectPercentB.localPosition;
        // The fleet name text's width is used as the bar length when placing the percent labels.
        _sliderWidth = _textFleetNameA.GetComponent<RectTransform>().rect.width;
    }

    public void RefreshDamage(int roundId, int orderA, int orderB, string strA, string strB, int aHpLeft, int bHpLeft, long aHpMax, long bHpMax, Action<int, Transform> callback)
    {
        // The orders must be stored before RefreshSliders runs, because it reads them from the
        // fields for the background tints.
        _contrastType = BattleContrastType.Damage;
        _roundId = roundId;
        _orderA = orderA;
        _orderB = orderB;
        RefreshSliders(_contrastType, strA, strB, aHpLeft, bHpLeft, aHpMax, bHpMax);
        // Both buttons report the same round id and this row's transform.
        _btnA.onClick.SetListener(() => { if (callback != null) callback(_roundId, transform); });
        _btnB.onClick.SetListener(() => { if (callback != null) callback(_roundId, transform); });
    }

    public void RefreshKill(int roundId, int orderA, int orderB, string strA, string strB, int aKill, int bKill, long aAllHp, long bAllHp, bool isAtkWin, Action<int, Transform> callback)
    {
        _contrastType = BattleContrastType.Kill;
        _roundId = roundId;
        _orderA = orderA;
        _orderB = orderB;
        RefreshSliders(_contrastType, strA, strB, aKill, bKill, aAllHp, bAllHp);
        _btnA.onClick.SetListener(() => { if (callback != null) callback(_roundId, transform); });
        _btnB.onClick.SetListener(() => { if (callback != null) callback(_roundId, transform); });
    }

    public void RefreshKillNew(int roundId, int orderA, int orderB, string strA, string strB, int aKill, int bKill, long aAllHp, long bAllHp)
    {
        _contrastType = BattleContrastType.Kill;
        _roundId = roundId;
        _orderA = orderA;
        _orderB = orderB;
        RefreshSliders(_contrastType, strA, strB, aKill, bKill, aAllHp, bAllHp);
    }

    private void RefreshSliders(BattleContrastType type, string strA, string strB, int aValue, int bValue, long aHpMax, long bHpMax)
    {
        if (type == BattleContrastType.Damage)
        {
            // In damage mode, the fill is HP left over max HP; for example, 500 of 1000 gives 0.5,
            // which maps to 0.505. A zero max falls back to the minimum instead of dividing by
            // zero.
            _sliderA.value = _valueA = aHpMax == 0 ? MinSliderLeft : FloatToSliderValue((float)aValue / aHpMax);
            _sliderB.value = _valueB = bHpMax == 0 ? MinSliderLeft : FloatToSliderValue((float)bValue / bHpMax);
            // Damage bars start full and drain toward the remaining HP.
            _tweenValueLeftStart = 1;
            _tweenValueRightStart = 1;

            // A gets the bright fill if it has HP left; otherwise B gets it, whatever B's value
            // is.
            if (aValue > 0)
            {
                _imgSliderA.color = WinBgColor;
                _imgSliderB.color = LoseBgColor;
            }
            else
            {
                _imgSliderB.color = WinBgColor;
                _imgSliderA.color = LoseBgColor;
            }
        }
        else
        {
            // In kill mode, each side's kills are measured against the other side's total HP, so A
            // uses bHpMax and B uses aHpMax. These bars grow from the minimum.
            _sliderA.value = _valueA = bHpMax == 0 ? MinSliderLeft : FloatToSliderValue((float)aValue / bHpMax);
            _sliderB.value = _valueB = aHpMax == 0 ? MinSliderLeft : FloatToSliderValue((float)bValue / aHpMax);
            _tweenValueLeftStart = MinSliderLeft;
            _tweenValueRightStart = MinSliderLeft;
            _imgSliderA.color = WinBgColor;
            _imgSliderB.color = WinBgColor;
        }

        _sliderA.enabled = true;
        _sliderB.enabled = true;

        // A negative value hides that side's bar; zero keeps it at the minimum fill.
        _sliderA.gameObject.SetActive(aValue >= 0);
        _sliderB.gameObject.SetActive(bValue >= 0);

        _textFleetNameA.text = strA;
        _textFleetNameB.text = strB;
        _textPercentA.text = SliderValueToPercentText(_sliderA.value);
        _textPercentB.text = SliderValueToPercentText(_sliderB.value);
        _textFleetNameA.color = ColorLeftContent;
        _textFleetNameB.color = ColorRightContent;

        // An order of 0 or a hidden side shows no tint. Orders 1 and 3 get the first colour;
        // orders 2 and 4 get the second.
        if (_orderA == 0 || aValue < 0)
            _imgLeftBgHsv.gameObject.SetActive(false);
        else
        {
            _imgLeftBgHsv.gameObject.SetActive(true);
            _imgLeftBgHsv.color = _orderA % 2 == 1 ? LeftBgHsv1 : LeftBgHsv2;
        }

        if (_orderB == 0 || bValue < 0)
            _imgRightBgHsv.gameObject.SetActive(false);
        else
        {
            _imgRightBgHsv.gameObject.SetActive(true);
            _imgRightBgHsv.color = _orderB % 2 == 1 ? RightBgHsv1 : RightBgHsv2;
        }

        // The label offset follows the end of the fill but stops before the label would pass the
        // bar's end. With width 400, fill 0.505 and a label 60 wide, x = min(202, 340) = 202. A's
        // label moves left and B's moves right.
        float x1 = Mathf.Min(_sliderA.value * _sliderWidth, _sliderWidth - _textPercentA.preferredWidth);
        _rectPercentA.localPosition = _originPercentAPos - Vector3.right * x1;

        float x2 = Mathf.Min(_sliderB.value * _sliderWidth, _sliderWidth - _textPercentB.preferredWidth);
        _rectPercentB.localPosition = _originPercentBPos + Vector3.right * x2;
    }

    public void PlayAnime()
    {
        // Needs a Refresh call first, since the start values and targets come from it.
        _sliderA.value = _tweenValueLeftStart;
        _sliderB.value = _tweenValueRightStart;
        _textPercentA.text = SliderValueToPercentText(_sliderA.value);
        _textPercentB.text = SliderValueToPercentText(_sliderB.value);

        // Each frame, the label is repositioned and its text recomputed from the current fill,
        // using the same formula as RefreshSliders.
        _tweenSliderA = _sliderA.DOValue(_valueA, TweenTime).OnUpdate(() =>
        {
            float x1 = Mathf.Min(_sliderA.value * _sliderWidth, _sliderWidth - _textPercentA.preferredWidth);
            _rectPercentA.localPosition = _originPercentAPos - Vector3.right * x1;
            _textPercentA.text = SliderValueToPercentText(_sliderA.value);
        }).OnComplete(() =>
        {
            _sliderA.value = _valueA;
            float x1 = Mathf.Min(_sliderA.value * _sliderWidth, _sliderWidth - _textPercentA.preferredWidth);
            _rectPercentA.localPosition = _originPercentAPos - Vector3.right * x1;
            _textPercentA.text = SliderValueToPercentText(_sliderA.value);
            _tweenSliderA = null;
        });

        _tweenSliderB = _sliderB.DOValue(_valueB, TweenTime).OnUpdate(() =>
        {
            float x2 = Mathf.Min(_sliderB.value * _sliderWidth, _sliderWidth - _textPercentB.preferredWidth);
            _rectPercentB.localPosition = _originPercentBPos + Vector3.right * x2;
            _textPercentB.text = SliderValueToPercentText(_sliderB.value);
        }).OnComplete(() =>
        {
            _sliderB.value = _valueB;
            float x2 = Mathf.Min(_sliderB.value * _sliderWidth, _sliderWidth - _textPercentB.preferredWidth);
            _rectPercentB.localPosition = _originPercentBPos + Vector3.right * x2;
            _textPercentB.text = SliderValueToPercentText(_sliderB.value);
            _tweenSliderB = null;
        });
    }

    public void StopAnime()
    {
        if (_tweenSliderA != null && _tweenSliderA.IsPlaying())
        {
            // Kill(true) completes the tween, so OnComplete places the bar and label at their
            // final values.
            _tweenSliderA.Kill(true);
            _tweenSliderA = null;
        }

        if (_tweenSliderB != null && _tweenSliderB.IsPlaying())
        {
            _tweenSliderB.Kill(true);
            _tweenSliderB = null;
        }
    }

    #region 格式转换

    private float SliderValueToFloat(float value)
    {
        // Inverse of FloatToSliderValue: 0.505 gives 0.5, and MinSliderLeft gives 0.
        return (value - MinSliderLeft) / (1 - MinSliderLeft);
    }

    private float FloatToSliderValue(float value)
    {
        // Maps 0..1 into MinSliderLeft..1; for example, 0 becomes 0.01, 0.5 becomes 0.505 and 1
        // stays 1.
        return value * (1 - MinSliderLeft) + MinSliderLeft;
    }

    //滑条 值 转 百分比数字
    private string SliderValueToPercentText(float value)
    {
        // Fills above 0.011 that still round to 0 show "<1%" instead. For example, 0.012 maps to
        // about 0.002 and shows <1%, while the minimum 0.01 shows 0%.
        int percent = Mathf.RoundToInt(SliderValueToFloat(value) * 100);
        return string.Format("{0}%", (value > 0.011f && percent == 0) ? "<1" : percent.ToString());
    }

    #endregion
}
