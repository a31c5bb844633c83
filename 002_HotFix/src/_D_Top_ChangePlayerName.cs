/*
 * Lets the player rename themselves. The field is filled with the current name when the dialog is
 * created, the random button asks for a generated name and places it in the field, and confirm
 * sends any non-empty name. After a successful change it shows a message, refills the field from
 * the stored player info and closes.
 */
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

public class _D_Top_ChangePlayerName : Dialog
{
    private           InputField _inputName;
    private           Button     _btnRandName;
    private           Button     _btnConfirm;
    private           Button     _closeBtn;

    public override DialogDestroyPattern DestroyPattern => DialogDestroyPattern.Delay;

    protected override void InitRef()
    {
        _inputName   = transform.Find<InputField>("Main/Main/Input/InputField");
        _btnRandName = transform.Find<Button>("Main/Main/Btn_rand");
        _btnConfirm  = transform.Find<Button>("Main/Button");
        _closeBtn    = transform.Find<Button>("CloseButton");
    }

    public override bool IsFullScreen() => false;

    protected override void OnCreate()
    {
        _btnConfirm.onClick.AddListener(OnClickComfirm);
        _btnRandName.onClick.AddListener(OnClickRandName);
        // Returning '\0' makes the InputField reject the typed character. This blocks surrogate
        // code units, so characters outside the Basic Multilingual Plane, such as most emoji,
        // cannot be entered.
        _inputName.onValidateInput += (text, charIndex, addedChar) =>
        {
            if (char.GetUnicodeCategory(addedChar) == UnicodeCategory.Surrogate)
            {
                return '\0';
            }
            return addedChar;
        };

        // Set once in OnCreate, not on each show.
        _inputName.text = Uinfo.Instance.Player.Info.uname;
        _closeBtn.onClick.AddListener(Close);
    }
    
    private void OnClickRandName()
    {
        Uinfo.Instance.Player.GetRandName(data =>
        {
            _inputName.text = data;
        });
    }

    private void OnClickComfirm()
    {
        // Only emptiness is checked here; any other rule on the name is left to the ChangeName
        // request.
        if (!string.IsNullOrEmpty(_inputName.text))
        {
            RequestChangeName();
        }
        else
        {
            Alert.Ok(Lang.Get("请输入名字！"));
        }
    }

    private void RequestChangeName()
    {
        Uinfo.Instance.Player.ChangeName(_inputName.text,() =>
        {
            MessageManager.Show(Lang.Get("个人信息修改成功"));
            // Reloaded from the stored player info rather than kept as typed, so the field matches
            // what was saved.
            _inputName.text = Uinfo.Instance.Player.Info.uname;
            Close();
        });
    }
}
