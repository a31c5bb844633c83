/*
 * The space tunnel building dialog. It explains the tunnel, shows its action buttons only if one
 * of three buildings is unlocked, and opens either the dispatch dialog or the transfer details.
 * OnShow records the building position, which GetBuildingPos reports and the OK button passes to
 * _D_Dispatch.
 */
using UnityEngine;
using UnityEngine.UI;

public class _D_Tunnel : BuildingDialog
{
    private Button _btnOK;
    private Button _btnCheck;
    private GameObject _objButton;
    private GameObject _objTxtSub;
    private JDText _textDesc;

    private Button _closeBtn;

    /// <summary>
    /// Starts at 20 and is replaced by the position given to OnShow.
    /// </summary>
    private int _curBuildingPos = 20;

    protected override void InitRef()
    {
        _btnOK = UguiExtension.Find<Button>(transform, "Main/Button/ButtonOK");
        _btnCheck = UguiExtension.Find<Button>(transform, "Main/Button/ButtonCheck");
        _objButton = transform.Find("Main/Button").gameObject;
        _objTxtSub = transform.Find("Main/TexSub").gameObject;
        _closeBtn = UguiExtension.Find<Button>(transform, "CloseButton");
        _textDesc = UguiExtension.Find<JDText>(transform, "Main/InputField/Text");
    }

    public override bool IsFullScreen()
    {
        return false;    
    }

    protected override void OnCreate()
    {
        _btnOK.onClick.AddListener(() =>
        {
            AudioManager.Instace.PlaySound(AudioType.UIAudioID, 9, 1f, 0f, 0f, 1f, true);
            DialogManager.Show<_D_Dispatch>().OnShow(_curBuildingPos);
        });

        _btnCheck.onClick.AddListener(() =>
        {
            AudioManager.Instace.PlaySound(AudioType.UIAudioID, 141, 1f, 0f, 0f, 1f, true);
            DialogManager.Show<_D_TunnelDetails>().OnShow();
        });
        _closeBtn.onClick.AddListener(Close);
    }

    public override int GetBuildingType()
    {
        return 20;
    }

    public override int GetBuildingPos()
    {
        return _curBuildingPos;
    }

    public void OnShow(int pos)
    {
        _curBuildingPos = pos;
        _objTxtSub.SetActive(false);
		
		// While buff type 29 is active, the description says dispatch needs no waiting; otherwise
		// it lists the tunnel's two uses.
		if (Singleton<RemainsEffInfo>.Instance.IsBuffTypeActive(29))
        {
            _textDesc.text = Lang.Get("超空间隧道已建立，无需等待时间即可调度主基地和分基地的战舰分配。");
        }
        else
        {
            _textDesc.text = Lang.Get("1.经由空间隧道，指挥官可以灵活的调度主基地和分基地间的战舰配置；\n" +
                                      "2.经由空间隧道调度战舰时，可以有效节省航行时间；");
        }
        
        // Any one of the three building ids being unlocked shows the buttons. The hint text,
        // hidden above, appears only when none is unlocked.
        if (Uinfo.Instance.Building.IsBuildingUnlock(1020))
        {
            _objButton.SetActive(true);
        }
        else if (Uinfo.Instance.Building.IsBuildingUnlock(2020))
        {
            _objButton.SetActive(true);
        }
        else if (Uinfo.Instance.Building.IsBuildingUnlock(3020))
        {
            _objButton.SetActive(true);
        }
        else
        {
            _objTxtSub.SetActive(true);
            _objButton.SetActive(false);
        }
    }

    protected override void OnClose()
    {
    }
}
