/*
 * Calls every registered render callback at once when StartBlur runs; SetVisible shows or hides
 * the object.
 */
using System;
using UnityEngine;

/// <summary>
/// 弹窗背后的模糊背景。StartBlur 截取当前画面并模糊，完成后调用 RegisterRenderedCallback 登记的回调；
/// 这里没有画面可截，模糊图立即完成
/// </summary>
public class BlurBg : MonoBehaviour
{
    private Action _onRendered;

    public void RegisterRenderedCallback(Action callback)
    {
        // Callbacks accumulate and stay; every StartBlur runs them all again.
        _onRendered += callback;
    }

    public void StartBlur()
    {
        if (_onRendered != null)
        {
            _onRendered();
        }
    }

    public void SetVisible(bool visible)
    {
        gameObject.SetActive(visible);
    }
}
