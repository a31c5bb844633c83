/*
 * Shows a floating hint under Root. It sets its background transparent, then opaque and sized to
 * the text, slides up by Distance over Time seconds and finally reports itself through the destroy
 * callback. Show schedules the setup on _Scheduler after the given delay, and the setup starts
 * coroutines that each wait until _toShow is true. _toShow acts as a hand-off flag: setup raises
 * it to release the reveal, the reveal lowers it while the slide runs, and the tween's completion
 * raises it again to release the destroy callback.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public partial class _Hint : MonoBehaviour
{
    /// <summary>
    /// Inside this class, Time names this float field, so UnityEngine.Time cannot be reached by
    /// that short name here.
    /// </summary>
    public float Time = 1;
    public float Distance = 20;

    [SerializeField]
    private Image _back;

    private Transform _transform;
    private const int DefaultFontSize = 28;
    private const int DefaultTime = 2;
    private const int DefaultDistance = 300;

    private System.Action<_Hint> _onDestroy;

    private bool _toShow;
    private System.Action _onShow;

    private float _delay;
    public Transform Root { get; set; }

    private static float _waitTime;

    void Awake()
    {
    }

    public void Show(float delay = 0)
    {
        _delay = delay;
        DoShow();
    }

    private void DoShow()
    {
        {
            gameObject.SetActive(true);

            _transform = this.transform;
            _transform.SetParent(Root,false);
            // Last sibling draws the hint over the other children of Root.
            _transform.SetAsLastSibling();

            _Scheduler.Instance.PerformWithDelay(0.01f + _delay, delegate()
            {
                Reset();

                // The rise grows by how much taller the bottom layer's hint text is than this
                // background; an ActBottomLayer must exist in the scene.
                SetTime(Time).SetDistance(Distance + GameObject.FindObjectOfType<ActBottomLayer>().txtHint.preferredHeight - _back.rectTransform.sizeDelta.y);

                SetOutsideOfScreen();

                // Runs only once _toShow becomes true; it is set right after the coroutines start.
                StartCoroutine(PerformInNextFrame(delegate ()
                    {
                        SetInsideOfScreen();
                    }));
                _toShow = true;
            });
        }
    }

    void LateUpdate()
    {
       
    }

    /// <summary>
    /// 指定字体大小
    /// </summary>
    public _Hint SetFontSize(int fontSize)
    {
        return this;
    }

    /// <summary>
    /// 指定上升距离
    /// </summary>
    public _Hint SetDistance(float dis)
    {
        Distance = dis;
        return this;
    }

    /// <summary>
    /// 指定动画时间
    /// </summary>
    public _Hint SetTime(float time)
    {
        Time = time;
        return this;
    }
    /// <summary>
    /// 根据文本调整Hint背景的高度
    /// </summary>
    private void OnSetText()
    {
        var hintText = GetComponentInChildren<Text>();
        var clueTxt = hintText.text;
        // When the text holds backquotes, only the part after the first one, up to the next, is
        // measured: "a`b`c" is sized for "b".
        var strs = clueTxt.Split('`');
        if (strs.Length >= 2)
        {
            clueTxt = strs[1];
        }

        TextGenerationSettings tetSetting = hintText.GetGenerationSettings(hintText.cachedTextGenerator.rectExtents.size);
        var preferredHeight = hintText.cachedTextGenerator.GetPreferredHeight(clueTxt, tetSetting);
        // Adds 10 units of padding to the measured height; the width comes from GOW.txtHintWdith.
        _back.rectTransform.sizeDelta = new Vector2(GOW.txtHintWdith, preferredHeight + 10);
    }


    private IEnumerator PerformInNextFrame(Action callback)
    {
        // Hints that carry a _PirateAnim wait an extra 0.1 s, and the wait yields at least one
        // frame either way.
        float freezeTime = gameObject.GetComponent<_PirateAnim>() == null ? 0f : 0.1f;
        yield return new WaitForSeconds(freezeTime);

        while (true)
        {
            if (_toShow)
            {
                callback();
                break;
            }

            yield return 0;
        }
    }

    public void Reset()
    {
        _toShow = false;
        _onShow = null;
    }

    void SetOutsideOfScreen()
    {
        _waitTime = 0;
        // Stopping all coroutines first drops waits left over from an earlier show, so a reused
        // hint does not run old callbacks.
        StopAllCoroutines();
        StartCoroutine(PerformInNextFrame(delegate ()
            {
                _back.color = new Color(_back.color.r, _back.color.g, _back.color.b, 0);
            }));
    }

    void SetInsideOfScreen()
    {
        var startPos = _transform.localPosition;

        _back.color = new Color(_back.color.r, _back.color.g, _back.color.b, 1);

        OnSetText();

        _toShow = false;
        // Moves to local X 0 and up by Distance from the starting height, easing out, whatever X
        // the hint started at.
        _transform.DOLocalMove(new Vector3(0, startPos.y + Distance, startPos.z), Time).SetEase(Ease.OutSine).OnComplete(() => _toShow = true);

        // The destroy callback waits for _toShow again, which is set when the slide finishes.
        StartCoroutine(PerformInNextFrame(delegate ()
        {
            Reset();
            if (_onDestroy != null)
            {
                _onDestroy(this);
            }
        }));
    }

    public void SetDestroyCallback(System.Action<_Hint> callback)
    {
        _onDestroy = callback;
    }

    public void SetOnShowCallback(System.Action callback)
    {
        _onShow = callback;
    }
}
