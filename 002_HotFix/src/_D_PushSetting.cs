/*
 * Non-fullscreen settings dialog that builds the push-setting controls into its scroll content and
 * closes from its top-right button; it uses the Delay destroy pattern.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 推送设置和游戏设置
/// </summary>
public class _D_PushSetting : Dialog
{
    private Button _closeBtn;

    public override DialogDestroyPattern DestroyPattern { get { return DialogDestroyPattern.Delay; } }

    protected override void InitRef()
    {
        // The instance is not kept; it only receives the content transform it works on.
        new _GameSetting_Push(transform.Find("Main/Scroll View/Viewport/Content"));
        _closeBtn = UguiExtension.Find<Button>(transform, "CloseButton", true);//右上角关闭按钮
    }

    public override bool IsFullScreen()
    {
        return false;
    }

    protected override void OnCreate()
    {
        _closeBtn.onClick.AddListener(Close);
    }
}
