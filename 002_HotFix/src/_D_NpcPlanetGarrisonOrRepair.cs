/*
 * Dialog shell around _NpcPlanetRepair, which it builds on the Main_Other node and forwards show,
 * close and destroy calls to. The dialog itself only adds the close button and the help type.
 */
using UnityEngine;
using UnityEngine.UI;

public class _D_NpcPlanetGarrisonOrRepair : Dialog
{
    _NpcPlanetRepair _planetRepair;
    Button _btnClose;

    protected override void InitRef()
    {
        _planetRepair = new _NpcPlanetRepair();
        _planetRepair.OnCreate(transform.Find("Main_Other"));
        _btnClose = transform.FindButton("BtnClose");
    }

    public override bool IsFullScreen()
    {
        return false;
    }

    public override bool NeedBlurBackground()
    {
        return true;
    }

    protected override void OnCreate()
    {
        helpType = HelpType.GarrisonOrRepair;
        _btnClose.onClick.AddListener(Close);
    }

    /// <summary>
    /// The planet parameters go straight to the repair panel, which does all the rendering.
    /// </summary>
    public void OnShow(P_NpcPlanetParams planetInfo)
    {
        _planetRepair.OnShow(planetInfo);
    }

    protected override void OnClose()
    {
        _planetRepair.OnClose();
    }

    public override void OnDestroy()
    {
        base.OnDestroy();
        _planetRepair.OnDestroy();
    }
    
    
}
