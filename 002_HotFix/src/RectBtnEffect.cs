/*
 * Shows a pointer effect on a UI element and runs a one-shot callback the next time that element's
 * Button is clicked. The constructor sets the layer on the effect hierarchy, attaches
 * EffectOrderUtil, parents the effect at the element's local origin with unit scale, then calls
 * ShowEffect. ShowEffect and HideEffect do nothing when the base class DefaultCheck fails.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class RectBtnEffect : EffectManageable, IEffectOnOff, IEffectLayer, IEffectCanvas
{
    private const string _path = "PFB_direct_point_01";

    private GameObject _effect;
    private Action _onClicked;

    public RectBtnEffect(Transform parent, int layer, int iconTag) : base(parent, iconTag)
    {
        var prefab = JDResources.Load<GameObject>(_path);

        _effect = GameObject.Instantiate(prefab);
        OnLayer(layer);
        OnCanvas();

        _effect.transform.SetParent(parent);
        _effect.transform.localPosition = Vector3.zero;
        _effect.transform.localScale = Vector3.one;
        ShowEffect();
    }

    public void OnLayer(int layer)
    {
        _effect.layer = layer;
        var childTrans = _effect.GetComponentsInChildren<Transform>();
        foreach (var child in childTrans)
        {
            child.gameObject.layer = _effect.layer;
        }
    }

    public void OnCanvas()
    {
        _effect.AddComponent<EffectOrderUtil>();
    }

    public void ShowEffect()
    {
        if (!DefaultCheck())
            return;

        _effect.SetActive(true);
        var btn = this.Parent.gameObject.GetComponent<Button>();
        if (btn != null)
        {
            // Removing before adding keeps exactly one OnClick listener no matter how often
            // ShowEffect runs.
            btn.onClick.RemoveListener(OnClick);
            btn.onClick.AddListener(OnClick);
        }
    }

    void OnClick()
    {
        var parent = this.Parent.gameObject.GetComponent<Button>();
        // The listener removes itself and the callback is cleared after it runs, so a callback set
        // with SetClickCallback fires once; ShowEffect must run again to hook the button.
        parent.onClick.RemoveListener(OnClick);
        if (this._onClicked != null)
        {
            this._onClicked();
            this._onClicked = null;
        }
    }

    public void HideEffect()
    {
        if (!DefaultCheck())
            return;
        _effect.SetActive(false);
    }

    public void SetClickCallback(Action onClicked)
    {
        _onClicked = onClicked;
    }
}
