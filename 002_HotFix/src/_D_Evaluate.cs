/*
 * Shows a rating prompt whose message is set each time the dialog is shown. Both buttons play the
 * same sound. No simply closes the dialog, while Yes opens the store page that matches the
 * platform type string before closing. If the type is neither "ios" nor "android", Yes only closes
 * the dialog.
 */
using UnityEngine;
using UnityEngine.UI;

/**
 * 评分提示
**/
[NeedDialog]
public class _D_Evaluate : Dialog
{
    Text _contentText;
    Button _cancelBtn;
    Button _okBtn;
    public override bool IsFullScreen()
    {
        return false;
    }

    protected override void InitRef()
    {
        _contentText = transform.Find<Text>("Main/Scroll View/Viewport/Content",true);
        _cancelBtn = transform.Find<Button>("Main/Button/BtnNo",true);
        _okBtn = transform.Find<Button>("Main/Button/BtnYes",true);
    }
    
    public void OnShow()
    {
        // The leading newline adds an empty line above the message inside the scroll view.
        _contentText.text = "\n" + Lang.Get("亲爱的指挥官，如果您喜欢我们的游戏，可以在商店留下您的评分和意见帮助我们改进哦~");
    }

    protected override void OnCreate()
    {
        InitListener();
    }
    void InitListener()
    {
        _cancelBtn.onClick.SetListener(() =>
        {
            Game.Instance.AudioManager.PlaySound(AudioType.SE_CTRL, 8);
            Close();
        });
        _okBtn.onClick.SetListener(() =>
        {
            Game.Instance.AudioManager.PlaySound(AudioType.SE_CTRL, 8);
            // The platform type is queried again for each comparison, up to twice per click.
            if (PlatformSdk.GetInstance().GetPlatformOSType() == "ios")
            {
                Application.OpenURL("itms-apps://itunes.apple.com/app/idYOUR_APP_STORE_ID");
            }
            else if (PlatformSdk.GetInstance().GetPlatformOSType() == "android")
            {
                Application.OpenURL("market://details?id=YOUR_PACKAGE_ID");
            }
            // The dialog closes whether or not a store page was opened.
            Close();
        });
    }
}
