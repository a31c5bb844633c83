/*
 * Shows a win or loss percentage on a Text, picking its font from the ObjectGroup. The value can
 * be set directly or counted up from 100% with a DOTween tween.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class _RebelPercent
{
    public Transform transform;
	ObjectGroup _ui;
    Text _textPercent;

    public GameObject gameObject { get { return transform.gameObject; } }
    public _RebelPercent(Transform t)
    {
        transform = t;
        _textPercent = t.GetComponent<Text>();
        _ui = t.GetComponent<ObjectGroup>();
    }

    public void SetValue(int value, bool isWin)
    {
        transform.gameObject.SetActive(true);
        // The value is added on a win and subtracted on a loss: 30 gives 130% or 70%. Only results
        // below 100 use LoseFont, so 100% uses WinFont.
        int result = 100 + value * (isWin ? 1 : -1);
        _textPercent.text = string.Format("{0}%", result);
        _textPercent.font = result < 100 ? _ui.Ref<Font>("LoseFont") : _ui.Ref<Font>("WinFont");
    }

    Tween _tween;
    public void DoCountDown(int finalValue, bool isWin, float time = 1f)
    {
        // Killing the running tween stops two count-downs from writing the text at the same time.
        if (_tween != null)
            _tween.Kill();

        int tmpPercent = 0;
        SetValue(tmpPercent, isWin);
        _tween = DOTween.To(()=> tmpPercent, (v)=> {
            tmpPercent = v;
            SetValue(tmpPercent, isWin);
        }, finalValue, time).OnComplete(() => {
            // Completion sets the exact final value and clears _tween so the next call has nothing
            // to kill.
            SetValue(finalValue, isWin);
            _tween = null;
        });
    }

    public void Hide()
    {
        transform.gameObject.SetActive(false);
    }
}
