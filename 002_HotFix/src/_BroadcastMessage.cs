/*
 * Drives the marquee view for one instantiated prefab. The constructor finds the text, mask,
 * clickable root and effect, and records the root's resting positions. Show places the text just
 * past the mask's right edge and tweens it at constant speed until it clears the left edge. When
 * the tween ends, or the root is clicked, the object hides and the completion callback passed to
 * Show runs.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System;

public class _BroadcastMessage
{
    /// <summary>
    /// Scroll speed in local units per second; the tween duration is distance divided by this
    /// value.
    /// </summary>
    private float _speed = 120f;
    private Text _text;
    private Button _closeBtn;
    private Transform _mask;
    private GameObject _effect;
    private GameObject gameObject;
    private float _maskWidth;
    private RectTransform _transform;
    private Tween _tween;
    private Action completeOneMsg;

    /// <summary>
    /// 文本初始的本都坐标
    /// </summary>
    static private Vector3 _txtRoot_localPosition;
    /// <summary>
    /// These fields are static, so they hold the positions recorded by the most recently
    /// constructed instance.
    /// </summary>
    static private Vector3 _txtRoot_localPosition2;

    public _BroadcastMessage(GameObject go)
    {
        gameObject = go;
        Transform transform = gameObject.transform;

        _text = transform.Find<Text>("UI/TextRoot/Mask/Text_Msg", true);
        _closeBtn = transform.Find<Button>("UI/TextRoot", true);
        _mask = transform.Find<Transform>("UI/TextRoot/Mask", true);
        _effect = transform.Find("UI/TextRoot/PFB_star radio_start").gameObject;
        _txtRoot_localPosition = _closeBtn.transform.localPosition;
        // The alternative position sits 70 units higher than the resting one.
        _txtRoot_localPosition2 = new Vector3(_txtRoot_localPosition.x, _txtRoot_localPosition.y+70, _txtRoot_localPosition.z);
        if (_transform == null)
        {
            _transform = _mask.GetComponent<RectTransform>();
        }
        _maskWidth = _transform.sizeDelta.x;
        _closeBtn.onClick.AddListener(Close);
    }
    public void PalyEffect()
    {
        // Turning the effect off and then on restarts it from the beginning.
        _effect.SetActive(false);
        _effect.SetActive(true);
    }

    public void NotShowEffect()
    {
        _effect.SetActive(false);
    }

    /// <summary>
    /// 检查并调整公告的显示位置.
    /// <remarks>这里主要是战斗界面有6个按钮
    /// 走马灯局中的话会被遮挡.</remarks>
    /// </summary>
    private void CheckTextRootPosition()
    {
        if (DialogManager.IsDialogShown("_D_BlackHoleBattle"))
        {
            _closeBtn.transform.localPosition = _txtRoot_localPosition2;
        }
        else
        {
            _closeBtn.transform.localPosition = _txtRoot_localPosition;
        }

    }
    public void Show(string msg, Action onComplete)
    {

        CheckTextRootPosition();

        // Killing the tween does not complete it, so the interrupted message's OnComplete callback
        // never fires.
        if (_tween != null)
        {
            _tween.Kill();
        }
        gameObject.SetActive(true);
        _text.text = msg;
        // Sizes the text to its content so the preferred width drives the start position and
        // travel distance.
        _text.rectTransform.sizeDelta = new Vector2(_text.preferredWidth, _text.preferredHeight);
        InitPosition();
        DoMove(onComplete);
    }

    /// <summary>
    /// 点击关闭
    /// </summary>
    public void Close()
    {
        if (_tween != null)
        {
            _tween.Kill();
        }
        gameObject.SetActive(false);
        // Runs the callback stored by the most recent DoMove, which lets BroadcastManager move to
        // the next queued message.
        if (completeOneMsg != null)
        {
            completeOneMsg();
        }
    }

    //View
    private void DoMove(Action onComplete)
    {
        completeOneMsg = onComplete;
        //定义起点终点坐标
        float leftOutsidePosition = -_maskWidth / 2 - _text.preferredWidth / 2;
        // Travel covers the mask width plus the text width. For example, with a 600-wide mask and
        // 300-wide text the text starts at x 450 and ends at -450, travelling 900 units in 7.5
        // seconds.
        float distance = _maskWidth + _text.preferredWidth;

        //动画过程
        Tweener move = _text.transform.DOLocalMoveX(leftOutsidePosition, distance / _speed, true).SetEase(Ease.Linear).OnComplete(() =>
        {
            gameObject.SetActive(false);
            onComplete();
        });

        //动画序列动画开始
        _tween = DOTween.Sequence().Append(move).SetUpdate(true);
    }

    private void InitPosition()
    {
        _text.transform.localPosition = new Vector3(_maskWidth / 2 + _text.preferredWidth / 2, 0, 0);
    }
}
