/*
 * Shows two comparison bars, A and B, each with a text, and animates them from old values to new
 * ones. Refresh clamps the old values to 0..1 and stores the new ones as targets. It also colours
 * each text by whether its value is positive, hides a side whose value is negative, and then
 * starts PlayAnime. PlayAnime resets both bars to the old values and tweens the visible ones to
 * their targets; StopAnime ends running tweens early.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class _BattleContrastDetailItem : ListItem
{
    /// <summary>
    /// Text colours: the first for a positive value, the second for zero or negative.
    /// </summary>
    private static readonly Color _winColor = new Color(74.0f / 255, 196.0f / 255, 226.0f / 255);
    private static readonly Color _loseColor = new Color(90.0f / 255, 124.0f / 255, 132.0f / 255);

    //对比项根物体
    private GameObject _objA;
    private GameObject _objB;

    //滑动条
    private Slider _sliderA;
    private Slider _sliderB;

    //文本内容
    private JDText _textContentA;
    private JDText _textContentB;

    //动画时间
    private const float _tweenTime = 0.5f;
    private Tween _tweenSliderA;
    private Tween _tweenSliderB;

    //数据值
    private float _valueA;
    private float _valueB;

    private float _oldValueA;
    private float _oldValueB;

    public override void OnCreate()
    {
        //根物体
        _objA = transform.Find("A").gameObject;
        _objB = transform.Find("B").gameObject;

        //滑动条
        _sliderA = transform.Find<Slider>("A/Slider");
        _sliderB = transform.Find<Slider>("B/Slider");

        //标题
        _textContentA = transform.Find<JDText>("A/Text");
        _textContentB = transform.Find<JDText>("B/Text");
    }

    /// <summary>
    /// 刷新显示
    /// </summary>
    public void Refresh(float oldPercentA, float oldPercentB, float percentA, float percentB, string contentA,
        string contentB)
    {
        //数据限制
        _oldValueA = Mathf.Min(Mathf.Max(0, oldPercentA), 1);
        _oldValueB = Mathf.Min(Mathf.Max(0, oldPercentB), 1);

        _valueA = percentA;
        _valueB = percentB;

        _sliderA.value = percentA;
        _sliderB.value = percentB;

        _textContentA.text = contentA;
        _textContentB.text = contentB;

        if (percentA > 0)
        {
            _textContentA.color = _winColor;
        }
        else
        {
            _textContentA.color = _loseColor;
        }

        if (percentB > 0)
        {
            _textContentB.color = _winColor;
        }
        else
        {
            _textContentB.color = _loseColor;
        }

        // A value of zero still shows its side, in the lose colour; only a negative value hides
        // it.
        _objA.SetActive(percentA >= 0);
        _objB.SetActive(percentB >= 0);
        PlayAnime();
    }

    /// <summary>
    /// 播放动画
    /// </summary>
    public void PlayAnime()
    {
        // Overwrites the new values set in Refresh so each bar visibly moves from its old value to
        // its new one.
        _sliderA.value = _oldValueA;
        _sliderB.value = _oldValueB;

        if (_objA.activeSelf)
        {
            _tweenSliderA = _sliderA.DOValue(_valueA, _tweenTime).OnComplete(() =>
            {
                _sliderA.value = _valueA;
                _tweenSliderA = null;
            });
        }

        if (_objB.activeSelf)
        {
            _tweenSliderB = _sliderB.DOValue(_valueB, _tweenTime).OnComplete(() =>
            {
                _sliderB.value = _valueB;
                _tweenSliderB = null;
            });
        }
    }

    /// <summary>
    /// 停止动画
    /// </summary>
    public void StopAnime()
    {
        if (_tweenSliderA != null && _tweenSliderA.IsPlaying())
        {
            // Kill(true) completes the tween, so its OnComplete sets the final value before the
            // reference is cleared.
            _tweenSliderA.Kill(true);
            _tweenSliderA = null;
        }

        if (_tweenSliderB != null && _tweenSliderB.IsPlaying())
        {
            _tweenSliderB.Kill(true);
            _tweenSliderB = null;
        }
    }
}
