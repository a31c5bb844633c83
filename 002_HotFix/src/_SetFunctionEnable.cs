/*
 * Drives an on/off switch made of two buttons plus paired images and texts. Button_Open is visible
 * while the function is on. Clicking it flips the visuals to off and runs the disable callback,
 * and Button_Close does the reverse and runs the enable callback. SetDefaultState sets the visuals
 * without running either callback. The setters return this, so calls can be chained.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class _SetFunctionEnable
{
    public _SetFunctionEnable(Transform trs)
    {
        transform = trs;
        _btn_Enable = transform.FindButton("Button_Open");
        _btn_Disable = transform.FindButton("Button_Close");
        _imgDefault = transform.Find("Image_Default").gameObject;
        _imgSelected = transform.Find("Image_Selected").gameObject;
        _txtDefault = transform.Find("Text_Default").gameObject;
        _txtSelected = transform.Find("Text_Selected").gameObject;
        _btn_Enable.onClick.AddListener(() =>
        {
            _btn_Enable.gameObject.SetActive(false);
            _btn_Disable.gameObject.SetActive(true);
            _imgSelected.SetActive(false);
            _imgDefault.SetActive(true);
            _txtSelected.SetActive(false);
            _txtDefault.SetActive(true);
            _setDisable();
        });
        _btn_Disable.onClick.AddListener(() =>
        {
            _btn_Enable.gameObject.SetActive(true);
            _btn_Disable.gameObject.SetActive(false);
            _imgSelected.SetActive(true);
            _imgDefault.SetActive(false);
            _txtSelected.SetActive(true);
            _txtDefault.SetActive(false);
            _setEnable();
        });
    }

    /// <summary>
    /// Field initializers run before the constructor body, so a click that comes before
    /// OnEnableClick or OnDisableClick is set calls a no-op.
    /// </summary>
    Action _setEnable = () => { };
    Action _setDisable = () => { };

    #region Unity
    Button _btn_Enable;
    Button _btn_Disable;

    GameObject _imgDefault;
    GameObject _imgSelected;
    GameObject _txtDefault;
    GameObject _txtSelected;
    private Transform transform;
    #endregion

    public _SetFunctionEnable OnEnableClick(Action _action)
    {
        // Replaces any earlier action rather than adding to it.
        _setEnable = _action;
        return this;
    }

    public _SetFunctionEnable OnDisableClick(Action _action)
    {
        _setDisable = _action;
        return this;
    }

    public _SetFunctionEnable SetDefaultState(bool _isEnable)
    {
        _btn_Enable.gameObject.SetActive(_isEnable);
        _btn_Disable.gameObject.SetActive(!_isEnable);
        _imgSelected.SetActive(_isEnable);
        _imgDefault.SetActive(!_isEnable);
        _txtSelected.SetActive(_isEnable);
        _txtDefault.SetActive(!_isEnable);
        return this;
    }
}
