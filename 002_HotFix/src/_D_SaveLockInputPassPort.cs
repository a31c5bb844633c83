/*
 * Dialog that asks for the save-lock password before an action. OnShow stores the caller's
 * callback and clears the field. OK sends the typed text to SaveLockInfo.CheckPassPort and, only
 * on success, closes the dialog and runs the callback. Forgot switches to the force-reset dialog
 * without running the callback.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class _D_SaveLockInputPassPort : Dialog
{
    private P_SaveLockInfo _info;
    private InputField _input1;
    private Button _forgot;
    private Button _ok;

    private Action _callback;

    protected override void InitRef()
    {
        _input1 = Find<InputField>("Main_01/Main/Input_01/InputField");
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
            if (string.IsNullOrEmpty(_input1.text))
            {
                MessageManager.Show(Lang.Get("请输入密码"));
                return;
            }
            
            Singleton<SaveLockInfo>.Instance.CheckPassPort(_input1.text,success =>
            {
                if (success)
                {
                    Close();
                    _callback?.Invoke();
                }
                else
                {
                    MessageManager.Show(Lang.Get("密码输入错误"));
                }
            });
        });
    }

    public void OnShow(Action callback)
    {
        // Each OnShow replaces the callback, so only the latest caller's action runs. A null
        // callback is allowed because it is invoked with ?.
        _callback = callback;
        _input1.text = global::System.String.Empty;
    }

    public override bool IsFullScreen()
    {
        return false;
    }
}
