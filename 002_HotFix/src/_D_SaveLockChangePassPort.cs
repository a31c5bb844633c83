/*
 * Dialog for changing the save-lock password. It reads the old password and the new one typed
 * twice, checks them locally, then asks SaveLockInfo to make the change and reports the result.
 * The forgot button closes this dialog and opens the force-reset dialog, calling its OnShow so
 * that dialog reads the current lock state. Callers call OnShow after showing this dialog, which
 * clears all three fields.
 */
using UnityEngine;
using UnityEngine.UI;

public class _D_SaveLockChangePassPort : Dialog
{
    private P_SaveLockInfo _info;
    private InputField _input1;
    private InputField _input2;
    private InputField _input3;
    private Button _forgot;
    private Button _ok;

    protected override void InitRef()
    {
        _input1 = Find<InputField>("Main_01/Main/Input_01/InputField");
        _input2 = Find<InputField>("Main_01/Main/Input_02/InputField");
        _input3 = Find<InputField>("Main_01/Main/Input_03/InputField");
        _forgot = Find<Button>("Main_01/Btn_forgot");
        _ok = Find<Button>("Main_01/Btn_ok");
    }

    protected override void OnCreate()
    {
        _forgot.onClick.AddListener(() =>
        {
            Close();
            DialogManager.Show<_D_SaveLockForceReset>()
                .OnShow();
        });
        
        _ok.onClick.AddListener(() =>
        {
            // Checks run in order and stop at the first failure: old password present, new
            // password present, new matches confirmation, new at least 4 characters. Because the
            // match test comes before the length test, '12' typed twice gets the length message,
            // while '12' and '13' get the mismatch message.
            if (string.IsNullOrEmpty(_input1.text))
            {
                MessageManager.Show(Lang.Get("请输入旧密码"));
                return;
            }
            if (string.IsNullOrEmpty(_input2.text))
            {
                MessageManager.Show(Lang.Get("请输入新密码"));
                return;
            }
            if (_input2.text != _input3.text)
            {
                MessageManager.Show(Lang.Get("新密码不一致，请重新输入"));
                return;
            }
            if (_input2.text.Length < 4)
            {
                MessageManager.Show(Lang.Get("新密码最少4位"));
                return;
            }

            // The old password is checked inside SaveLockInfo, not here. When the result is false,
            // the dialog stays open with the typed text kept so the user can retry.
            Singleton<SaveLockInfo>.Instance.ChangePassPort(_input1.text, _input2.text,_input3.text,success =>
            {
                if (success)
                {
                    MessageManager.Show(Lang.Get("安全锁密码更改成功"));
                    Close();
                }
                else
                {
                    MessageManager.Show(Lang.Get("旧密码不正确，请重新输入"));
                }
            });
        });
    }

    public void OnShow()
    {
        _input1.text = global::System.String.Empty;
        _input2.text = global::System.String.Empty;
        _input3.text = global::System.String.Empty;
    }

    public override bool IsFullScreen()
    {
        return false;
    }
}
