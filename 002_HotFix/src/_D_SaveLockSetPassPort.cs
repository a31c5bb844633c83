/*
 * Dialog for setting the save-lock password. The password and its confirmation must be non-empty,
 * equal and at least 4 characters before SaveLockInfo.SetPassPort is called.
 */
using UnityEngine.UI;

public class _D_SaveLockSetPassPort : Dialog
{
    private P_SaveLockInfo _info;
    private InputField _input1;
    private InputField _input2;
    private Button _ok;

    protected override void InitRef()
    {
        _input1 = Find<InputField>("Main_01/Main/Input_01/InputField");
        _input2 = Find<InputField>("Main_01/Main/Input_02/InputField");
        _ok = Find<Button>("Main_01/Btn_ok");
    }

    protected override void OnCreate()
    {
        _ok.onClick.AddListener(() =>
        {
            if (string.IsNullOrEmpty(_input1.text))
            {
                MessageManager.Show(Lang.Get("请输入密码"));
                return;
            }

            // Only the first field is checked for emptiness. An empty confirmation next to a
            // filled first field fails this match test instead.
            if (_input1.text != _input2.text)
            {
                MessageManager.Show(Lang.Get("密码不一致，请重新输入"));
                return;
            }
            
            if (_input1.text.Length < 4)
            {
                MessageManager.Show(Lang.Get("密码最少4位"));
                return;
            }

            // SetPassPort takes no callback here, so the dialog closes and shows the success
            // message right after the call.
            Singleton<SaveLockInfo>.Instance.SetPassPort(_input1.text,_input2.text);
            Close();
            MessageManager.Show(Lang.Get("财产安全锁设置成功"));
        });
    }

    public void OnShow()
    {
        _input1.text = global::System.String.Empty;
        _input2.text = global::System.String.Empty;
    }

    public override bool IsFullScreen()
    {
        return false;
    }
}
