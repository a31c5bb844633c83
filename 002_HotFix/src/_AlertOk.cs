/*
 * A one-button alert: Awake wires the button and raises the canvas order, and the chainable
 * setters fill in the message, the button label and the click callback.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 只有“确定”按钮的弹窗；点击确定先回调再关闭
/// </summary>
public class _AlertOk : _AlertBase
{
    private Text _alertText;
    private Text _txtBtn;
    private Action _callback;

    //打开时的回调，对所有 _AlertOk 生效
    private static Action _openCallback;
    public static void SetOpenCallback(Action callback)
    {
        _openCallback = callback;
    }

    void Awake()
    {
        _alertText = transform.Find<Text>("Main/Scroll View/Viewport/Content/Text", true);
        _txtBtn = transform.Find<Text>("Main/Button/Button/Text_Button", true);
        // Sort order 500 draws the alert above canvases with a lower order.
        GetComponent<Canvas>().sortingOrder = 500;
        transform.Find<Button>("Main/Button/Button", true).onClick.AddListener(OnClick);
        // The static callback is read when each instance wakes, so setting it affects every alert
        // created afterwards.
        if (_openCallback != null)
        {
            _openCallback();
        }
    }

    private void OnClick()
    {
        if (_callback != null)
        {
            _callback();
        }
        Close();
    }

    public override void SetText(string msg)
    {
        _alertText.text = msg;
    }

    public _AlertOk SetCallback(Action callback)
    {
        _callback = callback;
        return this;
    }

    public _AlertOk SetButtonText(string str)
    {
        _txtBtn.text = str;
        return this;
    }
}
