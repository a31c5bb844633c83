/*
 * A small menu dialog that leads to three other dialogs: change name, head frame and name plate.
 * OnShow sets the localised labels, hides the head-frame image and attaches the three button
 * handlers. Each handler opens its target dialog and then closes this one on the next frame
 * through PerformInNextFrame. Cancel is wired once in OnCreate.
 */
using UnityEngine;
using UnityEngine.UI;

public class _D_Top_ModifyPlayerInfo : Dialog
{
    private Button _btnModifyName;

    private Button _btnModifyHeadFrame;

    private Button _btnModifyPlate;

    private Button _btnCancel;

    private Text _txtTitle;

    private Text _txtDesc;

    private Text _txtNameTxt;

    private Text _txtChangeHead;

    private GameObject _objImg;

    private int currentTeamId;

    public override DialogDestroyPattern DestroyPattern =>
        DialogDestroyPattern.Delay;

    protected override void InitRef()
    {
        _btnModifyName = transform.Find<Button>("Main/Main/BtnModifyName", isLanguageText: true);
        _btnModifyHeadFrame = transform.Find<Button>("Main/Main/BtnModifyHeadFrame", isLanguageText: true);
        _btnModifyPlate = transform.Find<Button>("Main/Main/BtnModifyPlate", isLanguageText: true);
        _btnCancel = transform.Find<Button>("Main/BtnCancel", isLanguageText: true);
        _txtTitle = transform.Find<JDText>("Main/Bg/Text_Title", isLanguageText: true);
        _txtDesc = transform.Find<JDText>("Main/TextTitle", isLanguageText: true);
        _txtNameTxt = transform.Find<JDText>("Main/Main/BtnModifyName/Text", isLanguageText: true);
        _txtChangeHead = transform.Find<JDText>(
            "Main/Main/BtnModifyHeadFrame/Text",
            isLanguageText: true
        );
        _objImg = transform.Find("Main/Main/BtnModifyHeadFrame/Image").gameObject;
    }

    public override bool IsFullScreen()
    {
        return false;
    }

    protected override void OnCreate()
    {
        _btnCancel.onClick.AddListener(Close);
    }

    private void OnModifyHeadFrame()
    {
        DialogManager.Show<_D_HeadFrame>().OnShow();
        // Close is queued for the next frame, so this dialog is still open during the frame in
        // which the head-frame dialog is shown.
        PerformInNextFrame(Close);
    }

    private void OnClickModifyName()
    {
        // Unlike the other two targets, the name dialog is opened without calling OnShow on it.
        DialogManager.Show<_D_Top_ChangePlayerName>();
        PerformInNextFrame(Close);
    }

    private void OnClickModifyPlate()
    {
        DialogManager.Show<_D_Top_NamePlate>().OnShow();
        PerformInNextFrame(Close);
    }

    public void OnShow()
    {
        _txtTitle.text = Lang.Get("修改指挥官信息");
        _txtDesc.text = Lang.Get("修改指挥官名字需要消耗身份芯片");
        _txtNameTxt.text = Lang.Get("修改名字");
        _txtChangeHead.text = Lang.Get("更换头像框");
        // The image under the head-frame button is hidden every time this dialog is shown.
        _objImg.SetActive(value: false);
        _btnModifyName.onClick.SetListener(OnClickModifyName);
        _btnModifyHeadFrame.onClick.SetListener(OnModifyHeadFrame);
        _btnModifyPlate.onClick.SetListener(OnClickModifyPlate);
    }
}
