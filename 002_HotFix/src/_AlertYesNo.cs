/*
 * A yes/no alert with a close button. Awake finds the texts, raises the canvas order and wires the
 * three buttons, each running its own callback and the shared click callback in a fixed order. The
 * chainable setters store the callbacks and button labels, and callbacks left null are skipped by
 * Run.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// “是/否”弹窗。点“否”先关闭再回调；点“是”只回调，由回调决定是否关闭；
/// 右上角关闭按钮回调 back 后关闭。三个按钮都会触发 _buttonClickCallback
/// </summary>
public class _AlertYesNo : _AlertBase
{
    public Text AlertText;
    private Text _textBtnYes;
    private Text _textBtnNo;
    private Action _yesCallback;
    private Action _noCallback;
    private Action _backCallback;
    /// <summary>
    /// Public, so callers can also assign it directly instead of going through
    /// SetButtonClickCallback.
    /// </summary>
    public Action _buttonClickCallback;

    //打开时的回调，对所有 _AlertYesNo 生效
    private static Action _openCallback;
    public static void SetOpenCallback(Action callback)
    {
        _openCallback = callback;
    }

    void Awake()
    {
        AlertText = transform.Find<Text>("Main/Scroll View/Viewport/Content/Text", true);
        _textBtnYes = transform.Find<Text>("Main/Button/BtnYes/Text", true);
        _textBtnNo = transform.Find<Text>("Main/Button/BtnNo/Text", true);
        // Sort order 500 keeps the alert above canvases with a lower order.
        GetComponent<Canvas>().sortingOrder = 500;
        transform.Find<Button>("Main/Button/BtnYes", true).onClick.AddListener(() =>
        {
            Run(_yesCallback);
            Run(_buttonClickCallback);
        });
        transform.Find<Button>("Main/Button/BtnNo", true).onClick.AddListener(() =>
        {
            Close();
            Run(_noCallback);
            Run(_buttonClickCallback);
        });
        transform.Find<Button>("Main/CloseBtn", true).onClick.AddListener(() =>
        {
            // Unlike the yes and no buttons, this one runs the shared click callback before its
            // own back callback.
            Run(_buttonClickCallback);
            Run(_backCallback);
            Close();
        });
        if (_openCallback != null)
        {
            _openCallback();
        }
    }

    /// <summary>
    /// Invokes callback only when it is set, so any button may be left without a callback.
    /// </summary>
    static void Run(Action callback)
    {
        if (callback != null)
        {
            callback();
        }
    }

    public override void SetText(string msg)
    {
        AlertText.text = msg;
    }

    public _AlertYesNo SetYesCallback(Action callback)
    {
        _yesCallback = callback;
        return this;
    }

    public _AlertYesNo SetNoCallback(Action callback)
    {
        _noCallback = callback;
        return this;
    }

    public _AlertYesNo SetBackCallBack(Action callback)
    {
        _backCallback = callback;
        return this;
    }

    public _AlertYesNo SetButtonClickCallback(Action callback)
    {
        _buttonClickCallback = callback;
        return this;
    }

    public _AlertYesNo SetYesButonText(string text)
    {
        _textBtnYes.text = text;
        return this;
    }

    public _AlertYesNo SetNoButonText(string text)
    {
        _textBtnNo.text = text;
        return this;
    }
}
