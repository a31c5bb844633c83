/*
 * A gift code dialog where the player types or pastes a code. Confirm sends it in a getCdkeyGift
 * request, then adds the returned items and shows them as rewards. OnShow clears the field.
 */
using UnityEngine;
using UnityEngine.UI;

public class _D_Cdkey : Dialog
{
    public override DialogDestroyPattern DestroyPattern => DialogDestroyPattern.Delay;

    private Button _btnConfirm;
    private Button _btnPaste;
    private InputField _inputField;

    private Button _closeBtn;

    public override bool IsFullScreen() { return false; }

    protected override void InitRef()
    {
        _btnConfirm = cuh.Button("Btn_Confirm");
        _btnPaste = cuh.Button("Btn_Paste");
        _inputField = cuh.Get<InputField>("Input_Field");
        _closeBtn = cuh.Button("CloseButton");
    }

    protected override void OnCreate()
    {
        _btnConfirm.onClick.AddListener(() =>
        {
            string cdkey = _inputField.text;
            // The code is sent as a JSON object with a single cdkey field holding the raw input
            // text.
            Rpc.Send<string>("getCdkeyGift", Json.ToJsonString(new { cdkey = cdkey }), (data) =>
            {
                Uinfo.Instance.AddItem(data, true);
                MessageManager.ShowRewards(data);
            }, null, true, false);
        });
        // Returning the null character makes InputField drop the typed character, so each
        // surrogate half, as found in emoji, is refused.
        _inputField.onValidateInput += delegate (string text, int charIndex, char addedChar)
        {
            //需要过滤movekeyboard的鼠标光标控制符和Event_UseKey的emoji表情符
            return char.GetUnicodeCategory(addedChar) == System.Globalization.UnicodeCategory.Surrogate ? '\0' : addedChar;
        };
        _btnPaste.onClick.AddListener(() =>
        {
            string str = PlatformSdk.GetInstance().GetClipBoardString();
            // An empty clipboard leaves the typed text unchanged.
            if (!string.IsNullOrEmpty(str))
                _inputField.text = str;
        });

        _closeBtn.onClick.AddListener(Close);
    }

    public void OnShow()
    {
        _inputField.text = "";
    }


}
