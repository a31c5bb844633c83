/*
 * Places and animates one milestone marker on the daily state mission progress bar. Awake measures
 * the bar and wires a click that opens _D_ShowRewards in mode 2 once claimed, 0 while progress is
 * below the threshold and 1 when claimable. Refresh moves the marker to its threshold's share of
 * exp_limit, picks the locked, claimable or claimed sprite, and loops a shake while claimable.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class _StateMissionProcessReward : JDBehaviour
{
    private Image _icon;
    private Button _btn;
    private Sprite _spriteNormal;
    private Sprite _spriteGet;
    private Sprite _spriteGot;

    private RectTransform _rectTransform;

    private float _startX;
    private float _moveLineWidth;

    public override void Awake()
    {
        _icon = GetComponent<Image>();
        _btn = GetComponent<Button>();
        _spriteNormal = JDResources.Load<Sprite>("Icon/icon_441");
        _spriteGot = JDResources.Load<Sprite>("Icon/icon_442");
        _spriteGet = JDResources.Load<Sprite>("Icon/icon_443");
        _rectTransform = GetComponent<RectTransform>();
        var parentWidth = transform.parent.GetComponent<RectTransform>().rect.width;
        // _startX keeps the marker's centre half its own width inside the parent's left edge. A
        // 400-wide parent with a 40-wide marker gives _startX -180 and _moveLineWidth 360, so a
        // full-rate marker sits at x 180.
        _startX = _rectTransform.rect.width / 2 - parentWidth / 2;
        _moveLineWidth = parentWidth - _icon.rectTransform.rect.width;

        _btn.onClick.AddListener(()=>
        {
            var curProcess = Singleton<StateMissionInfo>.Instance.DailyInfo.exp;
            if ( _info.is_got)
            {
                DialogManager.Show<_D_ShowRewards>().OnShowStateMissionProcessReward(_info, 2, _index);
            }
            else if (curProcess < _info.exp)
            {
                DialogManager.Show<_D_ShowRewards>().OnShowStateMissionProcessReward(_info, 0, _index);
            }
            else
            {
                DialogManager.Show<_D_ShowRewards>().OnShowStateMissionProcessReward(_info, 1, _index);
            }
        });
    }

    private float _singleShakeTime = 0.12f;
    private float _shakePauseTime = 1.5f;

    private P_StateMissionProcessReward _info;
    private Tween _anime;
    private int _index;

    public void Refresh(P_StateMissionProcessReward info, int index)
    {
        _info = info;
        _index =index;
        if (_info == null)
        {
            gameObject.SetActive(false);
            return;
        }
        gameObject.SetActive(true);

        var TotalCount = Singleton<StateMissionInfo>.Instance.DailyInfo.exp_limit;
        // The rate is capped at 1 so thresholds above exp_limit stay at the right end. For
        // example, exp 30 with a limit of 120 puts the marker a quarter of the way along.
        float moveRate = Mathf.Min( ( (float)info.exp / TotalCount ) , 1);
        transform.localPosition = new Vector3(_startX + _moveLineWidth * moveRate, transform.localPosition.y);

        var curProcess = Singleton<StateMissionInfo>.Instance.DailyInfo.exp;
        _icon.sprite = info.exp > curProcess ? _spriteNormal : info.is_got ? _spriteGot : _spriteGet;

        // Any running shake is killed and its rotation reset first, so a refreshed marker never
        // keeps an old shake or stacks two.
        if (_anime != null)
        {
            _anime.Kill();
            _icon.transform.localRotation = Quaternion.Euler(Vector3.zero);
            _anime = null;
        }

        if (info.exp <= curProcess && !info.is_got)
        {
            // One cycle tilts to 10 degrees in 0.12 s, swings to -10 in 0.24 s and returns to 0 in
            // 0.12 s, then rests 1.5 s. SetLoops(-1) repeats it until it is killed.
            _anime = DOTween.Sequence()
                .Append(_icon.transform.DOLocalRotate(new Vector3(0, 0, 10), _singleShakeTime))
                .Append(_icon.transform.DOLocalRotate(new Vector3(0, 0, -10), _singleShakeTime * 2))
                .Append(_icon.transform.DOLocalRotate(new Vector3(0, 0, 0), _singleShakeTime))
                .AppendInterval(_shakePauseTime);
            _anime.SetLoops(-1);
        }

        PerformInNextFrame(() =>
            {
                ExposedUI.Expose<S_StateMissionProcess>(new S_StateMissionProcess(_btn , _index));
            });
    }
}
