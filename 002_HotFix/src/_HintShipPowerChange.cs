/*
 * Shows a power value rolling like an odometer from one number to another, using an up group and a
 * down group. Each group has six digit slots and six helper slots. Change picks the group by
 * direction, works out a per-step increment, and one frame later starts DoJumpNumber on
 * _Scheduler. Each _rollingDuration, that coroutine moves _curNumber toward _toNumber and calls
 * SetNumber. In tweened mode SetNumber slides each changed digit out while its helper slides in
 * carrying the new digit, then swaps the two references, so _showText and _helpText always name
 * whichever slot is currently visible. At the target, leading slots are hidden; after the
 * completion delay the groups are hidden and the callback runs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class _HintShipPowerChange : JDBehaviour
{
    /// <summary>
    /// Starting values only; Change overwrites all three. _delay staggers each digit slot's tween.
    /// </summary>
    private float _duration = 2.5f;
    private float _rollingDuration = 0.5f;
    private float _delay = 0.01f;

    private List<Text> _showText;
    private List<Text> _helpText;

    private JDText _textBattlePointUp;
    private JDText _textBattlePointDown;
    private int _speed;
    private Vector2 _numberSize;
    private Vector2 _numberOriginPos;

    private int _curNumber;
    private int _fromNumber;
    private int _toNumber;

    private List<Tween> _tweener;

    /// <summary>
    /// True from the frame after Change until the roll reaches its target; also used to decide
    /// whether a new Change continues the current roll.
    /// </summary>
    private bool _isJumping;

    private Coroutine _jumpRoutine;

    private Action _complete;
    /// <summary>
    /// Signed distance from _fromNumber to _toNumber; its sign is compared in Change to tell
    /// whether a new call goes the same way.
    /// </summary>
    private float _different;
    private float _completeDelayTime;

    /// <summary>
    /// When true, the completion callback runs at the end of a roll even if another roll has begun.
    /// </summary>
    private bool _isDone;

    private GameObject _shipPowerUp;
    private GameObject _shipPowerDown;
    private GameObject _shipPowerUp2;
    private GameObject _shipPowerDown2;

    private List<Text> _powerUpShowText;
    private List<Text> _powerUpHelpText;
    private List<Text> _powerDownShowText;
    private List<Text> _powerDownHelpText;
    private float _textBattleWidth;
    private float _textNumWidth;

    public override void Awake()
    {
        _textBattlePointUp = transform.Find<JDText>("UI/Text/Text1_new/Text1", true);//"战力值+"
        _textBattlePointDown = transform.Find<JDText>("UI/Text/Text2_new/Text1", true);//"战力值-"
        _shipPowerUp = transform.Find("UI/Text/Text1_new").gameObject;
        _shipPowerDown = transform.Find("UI/Text/Text2_new").gameObject;
        _shipPowerUp2 = transform.Find("UI/Text/NumHelp1").gameObject;
        _shipPowerDown2 = transform.Find("UI/Text/NumHelp2").gameObject;

        _powerUpShowText = new List<Text>();
        _powerUpHelpText= new List<Text>();
        _powerDownShowText = new List<Text>();
        _powerDownHelpText = new List<Text>();

        // The loop runs from 6 down to 1, so list index 0 holds num6. SetNumber gives index 0 the
        // ones digit, making num6 the rightmost place.
        for (int i = 6; i >= 1; i--)
        {
            var upDigit = transform.Find<Text>("UI/Text/Text1_new/num"+i, true);
            var upHelp = transform.Find<Text>("UI/Text/NumHelp1/numHelp" + i, true);
            _powerUpShowText.Add(upDigit);
            _powerUpHelpText.Add(upHelp);

            var downDigit = transform.Find<Text>("UI/Text/Text2_new/num" + i, true);
            var downHelp = transform.Find<Text>("UI/Text/NumHelp2/numHelp" + i, true);
            _powerDownShowText.Add(downDigit);
            _powerDownHelpText.Add(downHelp);
        }
        _isJumping = false;
        _different = 0;

        
        var ui = transform.Find("UI");
        var canvas = GetComponentInChildren<Canvas>();
        var rectTran = canvas.GetComponent<RectTransform>();
        var canvasScaler = canvas.GetComponent<JDCanvasScaler>();

        // When the canvas is taller than the reference height, the UI moves down by 70/122 of the
        // excess. Example: 244 extra units moves it down 140.
        if (canvasScaler.referenceResolution.y < rectTran.sizeDelta.y)
        {
            var delta = (rectTran.sizeDelta.y - canvasScaler.referenceResolution.y) * 70/122;
            ui.localPosition = new Vector3(0, ui.localPosition.y - delta, 0);
        }

        // Every digit slot is assumed to share this width, taken from the first up slot.
        _textNumWidth = _powerUpShowText[0].rectTransform.rect.width;

        InitNumberText();
    }

    private void InitNumberText()
    {
        // Six nines fill all six slots, so every slot is laid out and shown at first.
        _curNumber = 999999;
        _showText = _powerUpShowText;
        _helpText = _powerUpHelpText;
        RefreshTextXCoord();
        _shipPowerDown.transform.localPosition = new Vector2(0, 200);
        _shipPowerUp.transform.localPosition = new Vector2(0, 200);
        _shipPowerDown2.transform.localPosition = new Vector2(0, 200);
        _shipPowerUp2.transform.localPosition = new Vector2(0, 200);

        // _numberOriginPos is read a frame later; all later digit placement is measured from it.
        PerformInNextFrame(() =>
        {
            _numberOriginPos = _showText[0].transform.localPosition;

            StartRefreshNum();
            SetNumber(_curNumber, false);
        });
    }

    public void Change(int from, int to, float totalTime, float rollingTime, float delayTime, bool isDoneComplete = true,float completeDelayTime = 0, Action complete = null)
    {
        // A running roll is stopped through its handle; running tweens are finished by the loop
        // below.
        if (_jumpRoutine != null) _Scheduler.Instance.StopCoroutine(_jumpRoutine);
        // Finishing pending tweens snaps digits to their end positions before the new roll sets
        // them up.
        if (_tweener == null)
        {
            _tweener = new List<Tween>();
        }
        while (_tweener.Count > 0)
        {
            _tweener[0].Complete();
            _tweener.RemoveAt(0);
        }
        // Equal values return at once; nothing is shown and complete is never invoked.
        if (to > from)
        {
            _shipPowerDown.gameObject.SetActive(false);
            _shipPowerUp.gameObject.SetActive(true);
            _shipPowerDown2.gameObject.SetActive(false);
            _shipPowerUp2.gameObject.SetActive(true);
            _showText = _powerUpShowText;
            _helpText = _powerUpHelpText;
        }
        else if (to < from)
        {
            _shipPowerDown.gameObject.SetActive(true);
            _shipPowerUp.gameObject.SetActive(false);
            _shipPowerDown2.gameObject.SetActive(true);
            _shipPowerUp2.gameObject.SetActive(false);
            _showText = _powerDownShowText;
            _helpText = _powerDownHelpText;
        }
        else
        {
            return;
        }

        gameObject.SetActive(true);
        // Continuation case: a roll still running toward `from` in the same direction keeps its
        // current value. Example: rolling 100→200 and at 150, Change(200, 300) keeps 150,
        // _fromNumber stays 100, and _different becomes 200.
        bool sameNumber = _toNumber == from && ((to - from > 0 && _different > 0) || (to - from < 0 && _different < 0));
        if (!_isJumping || !sameNumber)
        {
            _fromNumber = from;
            _curNumber = _fromNumber;
            
        }

        _isDone = isDoneComplete;
        _complete = complete;
        _toNumber = to;
        _duration = totalTime;
        _rollingDuration = rollingTime;
        _completeDelayTime = completeDelayTime;
        _delay = delayTime;

        _numberSize = _showText[0].rectTransform.sizeDelta;
        
        _different = _toNumber - _fromNumber;
        // Steps = duration / rollingDuration, and each step moves diff / steps, rounded up.
        // Example: diff 1000, duration 2.5, interval 0.5 gives 5 steps of 200. With diff -1001,
        // -200.2 rounds up to -200, and the clamp in DoJumpNumber lands exactly on the target.
        _speed = (int)Math.Ceiling((_different/(_duration*(1/_rollingDuration))));
        // A zero step, such as diff 0 with large durations, is forced to ±1 so the roll always
        // moves toward the target.
        _speed = _speed == 0 ? (_different > 0 ? 1 : -1) : _speed;

        StartRefreshNum();
        SetNumber(_curNumber, false);

        RefreshTextXCoord();
        // Groups are parked at y = 200 for this frame and moved back to zero in the next, just
        // before rolling starts.
        _shipPowerDown.transform.localPosition = new Vector2(0, 200);
        _shipPowerUp.transform.localPosition = new Vector2(0, 200);
        _shipPowerDown2.transform.localPosition = new Vector2(0, 200);
        _shipPowerUp2.transform.localPosition = new Vector2(0, 200);

        _Scheduler.Instance.PerformInNextFrame(() =>
        {
            _shipPowerDown.transform.localPosition = Vector3.zero;
            _shipPowerUp.transform.localPosition = Vector3.zero;
            _shipPowerDown2.transform.localPosition =Vector3.zero;
            _shipPowerUp2.transform.localPosition = Vector3.zero;

            SetNumber(_curNumber, false);

            _isJumping = true;

            // Stops any roll started between Change and this callback, so only one coroutine
            // drives the digits.
            if (_jumpRoutine != null) _Scheduler.Instance.StopCoroutine(_jumpRoutine);
            _jumpRoutine = _Scheduler.Instance.StartCoroutine(DoJumpNumber());
        });
    }
    

    private IEnumerator DoJumpNumber()
    {
        // The first step waits one interval, so the starting value is visible for that long.
        yield return new WaitForSeconds(_rollingDuration);
        while (_isJumping)
        {
            if (_speed > 0)
            {
                _curNumber = Math.Min(_curNumber + _speed, _toNumber);
            }
            else if (_speed < 0)
            {
                _curNumber = Math.Max(_curNumber + _speed, _toNumber);
            }
            SetNumber(_curNumber, true);
            // At the target, slots above the target's digit count are hidden. The groups are
            // hidden after the completion delay only if no new roll has set _isJumping again.
            if (_curNumber == _toNumber)
            {
                _isJumping = false;
                HideZero();
                yield return new WaitForSeconds(_completeDelayTime);
                if (!_isJumping)
                {
                    _shipPowerDown.gameObject.SetActive(false);
                    _shipPowerUp.gameObject.SetActive(false);
                    _shipPowerDown2.gameObject.SetActive(false);
                    _shipPowerUp2.gameObject.SetActive(false);
                    gameObject.SetActive(false);
                }

                if (!_isJumping || _isDone)
                {
                    _complete?.Invoke();
                }
            }
            else
            {
                yield return new WaitForSeconds(_rollingDuration);
            }
            
        }
    }

    /// <summary>
    /// Digits are reversed so index i is the 10^i place; empty places read "0" and are hidden by
    /// StartRefreshNum or HideZero. Numbers longer than six digits show only their lowest six.
    /// </summary>
    private void SetNumber(int number, bool isTween)
    {
        string numberText = number.ToString();

        string reversedDigits = "";

        for (int i = numberText.Length - 1; i >= 0; i--)
        {
            reversedDigits += numberText[i];
        }
        // The instant path sets text in place and parks each helper one digit height above its
        // slot.
        if (!isTween)
        {
            var oriY = _numberOriginPos.y; 
            for (int i = 0; i < _showText.Count; i++)
            {
                _showText[i].text = i < reversedDigits.Length ? reversedDigits[i].ToString() : "0";
                _helpText[i].transform.localPosition = new Vector2(_showText[i].transform.localPosition.x, oriY + _numberSize.y);
                _showText[i].transform.localPosition = new Vector2(_showText[i].transform.localPosition.x, oriY);
            }
            return;
        }

        // Any tween left from the previous step is finished before new ones start.
        while (_tweener.Count > 0)
        {
            _tweener[0].Complete();
            _tweener.RemoveAt(0);
        }
        for (int i = 0; i < _showText.Count; i++)
        {
            _helpText[i].text = i < reversedDigits.Length ? reversedDigits[i].ToString() : "0";
            // When counting up, the helper starts one height below and the current digit leaves
            // upward; when counting down, the reverse.
            _helpText[i].transform.localPosition = new Vector2(_showText[i].transform.localPosition.x, _numberOriginPos.y + (_speed > 0 ? -1 : 1) * _numberSize.y);
            _showText[i].transform.localPosition = new Vector2(_showText[i].transform.localPosition.x, _numberOriginPos.y);

            // Only changed places animate, each delayed by _delay × i. Example: 199→200 with
            // _delay 0.01 starts the ones at 0 s, the tens at 0.01 s and the hundreds at 0.02 s.
            if (_helpText[i].text.ToString() != _showText[i].text.ToString())
            {
                DoTween(_showText[i], _numberOriginPos.y + (_speed > 0 ? 1 : -1) * _numberSize.y, _delay * i);
                DoTween(_helpText[i], _numberOriginPos.y, _delay * i);
                var temp = _showText[i];
                // After the swap, _showText[i] names the slot now moving into view, so the next
                // step starts from it.
                _showText[i] = _helpText[i];
                _helpText[i] = temp;
            }
        }
    }

    private void DoTween(Text text, float endValue, float delay)
    {
        var tween = DOTween.To(() => text.transform.localPosition.y, (y) =>
        {
            text.transform.localPosition = new Vector2(text.transform.localPosition.x, y);
        }, endValue, _rollingDuration-delay)
        .SetDelay(delay);
        _tweener.Add(tween);
    }

    private void HideZero()
    {
        string numberText = _toNumber.ToString();
        for (int i = 0; i < _showText.Count; i++)
        {
            // Example: a target of 120 leaves slots 0 to 2 visible.
            _showText[i].gameObject.SetActive(i < numberText.Length);
        }
    }

    private void RefreshTextXCoord()
    {
        // Lays out for the wider of the current and target values so digits do not move mid-roll.
        int number = _toNumber > _curNumber ? _toNumber : _curNumber;
        int digitCount = number.ToString().Length;
        float nwidth = _textBattleWidth + digitCount * _textNumWidth;

        if (_curNumber < _toNumber)
        {
            // The label sits at the left of the combined width, and digit i at nwidth/2 - width ×
            // (i + 0.5), so the ones place is rightmost. Example: digit width 20, three digits and
            // a zero-width label give digits at x = 20, 0 and -20.
            _textBattlePointUp.transform.localPosition = new Vector2( _textBattleWidth / 2 - nwidth / 2, _textBattlePointUp.transform.localPosition.y);
            for (var i = 0; i < digitCount; i++)
            {
                var digitText = _powerUpShowText[i];
                digitText.transform.localPosition = new Vector2( nwidth / 2 - _textNumWidth * (i + 0.5f), digitText.transform.localPosition.y);
            }
        }
        else
        {
            _textBattlePointDown.transform.localPosition = new Vector2( _textBattleWidth / 2 - nwidth / 2, _textBattlePointDown.transform.localPosition.y);
            for (var i = 0; i < digitCount; i++)
            {
                var digitText = _powerDownShowText[i];
                digitText.transform.localPosition = new Vector2( nwidth / 2 - _textNumWidth * (i + 0.5f), digitText.transform.localPosition.y);
            }
        }
    }

    /// <summary>
    /// Shows as many slots as the larger of the current and target values has digits; the rest stay
    /// hidden.
    /// </summary>
    private void StartRefreshNum()
    {
        int number = _toNumber > _curNumber ? _toNumber : _curNumber;
        int digitCount = number.ToString().Length;
        for (int i = 0; i < _showText.Count; i++)
        {
            _showText[i].gameObject.SetActive(i < digitCount);
        }
    }
}
