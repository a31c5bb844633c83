/*
 * A chat settings menu. Two buttons each play UI sound 9 and open the head-frame or blacklist
 * dialog, and a close button shuts the menu.
 */
using UnityEngine;
using UnityEngine.UI;

public class _D_ChatSetting : Dialog
{
    private Button _headFrame;

    private Button _blackList;

    private Button _closeBtn;

    protected override void InitRef()
    {
        _headFrame = transform.Find<Button>("Main/Btn_head");
        _blackList = transform.Find<Button>("Main/Btn_black");
        _closeBtn = transform.Find<Button>("CloseButton");
    }

    public override bool IsFullScreen()
    {
        return false;
    }

    protected override void OnCreate()
    {
        _headFrame.onClick.AddListener(() =>
        {
            AudioManager.Instace.PlaySound(AudioType.UI, 9);
            DialogManager.Show<_D_HeadFrame>().OnShow();
        });

        _blackList.onClick.AddListener(() =>
        {
            AudioManager.Instace.PlaySound(AudioType.UI, 9);
            DialogManager.Show<_D_Blacklist>().OnShow();
        });

        _closeBtn.onClick.AddListener(Close);
    }

    /// <summary>
    /// Has nothing to refresh, since the buttons are wired once in OnCreate.
    /// </summary>
    public void OnShow()
    {
    }
}
