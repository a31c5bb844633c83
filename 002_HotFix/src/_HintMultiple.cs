/*
 * Shows one floating hint: a background child of Root is picked by a colour key and filled with
 * text. After an optional delay it squashes in, rises by Distance and fades out through that
 * background's CanvasGroup, then is handed back through the destroy callback. Calls must run in
 * order: SetActiveObj, then SetText, which reads its choice and caches the CanvasGroup, then Show.
 * Awake registers the object for updates, and Update runs the delay countdown. Reset restores
 * position, timing and alpha so an instance can be shown again.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class _HintMultiple : JDBehaviour, IUpdate
{
    /// <summary>
    /// Named Time, this field hides UnityEngine.Time inside the class, so Update has to spell out
    /// the engine type in full.
    /// </summary>
    private float Time;
    private float Distance;

    /// <summary>
    /// Values Reset restores: a 2 second rise over 300 local units.
    /// </summary>
    private const int DefaultTime = 2;
    private const int DefaultDistance = 300;

    /// <summary>
    /// 动画播放结束回调
    /// </summary>
    private Action<_HintMultiple> _onDestroy;
    private Vector3 _initPosition;
    public Transform Root { get; set; }

    private bool _toShow;
    private Action _onShow;
    private float _delay;

    public override void Awake()
    {
        Root = transform.Find<Transform>("Root", true);
        // World position captured once; Reset and SetInsideOfScreen return Root here, and
        // SetOutsideOfScreen mirrors it.
        _initPosition = Root.position;
        JDBehaviourManager.RegisterUpdateBehaviour(this);
        // Runs before _dicColorBg exists; _group is still null here, so alpha is skipped.
        Reset();
       Root.HideAllChildren();
       // Only keys 1, 2, 3, 4, 7 and 10 have backgrounds; SetActiveObj sends any other key to 1.
       _dicColorBg=new Dictionary<int, GameObject>();
       _dicColorBg.Add(1,transform.Find<GameObject>("Root/01", true));
        _dicColorBg.Add(2,transform.Find<GameObject>("Root/02", true));
        _dicColorBg.Add(3,transform.Find<GameObject>("Root/03", true));
        _dicColorBg.Add(4,transform.Find<GameObject>("Root/04", true));
        _dicColorBg.Add(7,transform.Find<GameObject>("Root/07", true));
        _dicColorBg.Add(10,transform.Find<GameObject>("Root/10", true));
        

    }
    /// <summary>
    /// Static, so shared by every hint: a 0.6 s lead-in before the rise, of which the scale-in
    /// takes 30% (0.18 s).
    /// </summary>
    private static float _waitTime = 0.6f;
    private GameObject _objActive;
    private Text _txtMsg;
    private CanvasGroup _group;
    private Dictionary<int,GameObject> _dicColorBg;
    /// <summary>
    /// All backgrounds stay hidden here, the chosen one included; it is activated only when the
    /// rise tween starts. Example: colour 5 is not a key, so background 01 is used.
    /// </summary>
    public void SetActiveObj(int color)
    {
        Root.HideAllChildren();
        if (_dicColorBg.ContainsKey(color))
        {
            _objActive = _dicColorBg[color];
            return;
        }
        _objActive = _dicColorBg[1];
    }

    public void SetText(string txt, string txtEct)
    {
        var text = _objActive.transform.Find<Text>("Text", true);
        // Looked up as optional, so backgrounds without an effect label are skipped.
        var textEct = _objActive.transform.Find<Text>("Effect/Text", false);
        if (textEct != null)
        {
            textEct.text = txtEct;
        }
        _group= _objActive.GetComponent<CanvasGroup>();
        text.text = txt;
    }

    /// <summary>
    /// 开始播放，先预留出一个窗口，然后再启动动画
    /// </summary>
    /// <param name="delay">启动动画的延迟时间</param>
    public void Show(float delay = 0)
    {
        _toShow = true;
        _delay = delay;

        // With a delay, Root is parked at the mirrored position while waiting; with no delay, the
        // next Update calls DoShow directly.
        if (_delay > 0)
        {
            SetOutsideOfScreen();
        }
    }

    private void DoShow()
    {
        SetInsideOfScreen();

        if (_onShow != null)
        {
            _onShow();
        }
        // Starts at scale (1.5, 0, 1); the relative tween adds (-0.5, 1, 0), ending at (1, 1, 1).
        Root.localScale=new Vector3(1.5f,0,1);
        Root.DOScale(new Vector3(-0.5f, 1, 0), _waitTime * 0.3f).SetRelative();
        var rise = Root.DOLocalMoveY(Distance, Time).SetRelative();
        // The 0.6 s interval comes first, so the rise appended after it begins once the scale-in
        // is done.
        var seq = DOTween.Sequence().PrependInterval(_waitTime);
        rise.OnStart(() =>
        {
            _objActive.SetActive(true);
            // The fade runs for the whole rise with InCubic easing, so the hint stays mostly
            // opaque early and clears near the end.
            _group.DOFade(0, Time).SetEase(Ease.InCubic);
        });
        seq.Append(rise);
        rise.OnComplete(() =>
        {
            Root.HideAllChildren();
            // The callback must be set beforehand through SetDestroyCallback, since it is invoked
            // without a check.
            _onDestroy(this);
        });
    }

    public void Update()
    {
        if (_toShow)
        {
            // Counts down by frame time until the delay is at or below zero, then shows once and
            // clears the flag.
            if (_delay > 0)
            {
                _delay -= UnityEngine.Time.deltaTime;
            }
            else
            {
                DoShow();
                _toShow = false;
            }
        }
    }

    public void Reset()
    {
        Root.position = _initPosition;
      
        Time = DefaultTime;
        if (_group != null)
        {
            _group.alpha = 1;
        }
        Distance = DefaultDistance;
    }

    private void SetOutsideOfScreen()
    {
        Root.position = _initPosition * -1;
    }

    private void SetInsideOfScreen()
    {
        Root.position = _initPosition;
    }

  

    public void SetDestroyCallback(Action<_HintMultiple> callback)
    {
        _onDestroy = callback;
    }
}
