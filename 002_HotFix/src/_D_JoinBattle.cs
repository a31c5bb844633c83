/*
 * Shows a non-fullscreen, unblurred dialog for joining a battle against a target body: InitRef
 * builds a _PlanetWar_mod bound to this dialog, and OnShow hands it the planet info, or alerts and
 * closes when that info is null.
 */
using UnityEngine;
using UnityEngine.UI;

public class _D_JoinBattle : Dialog
{
    private _PlanetWar_mod _warMod;
    protected override void InitRef()
    {
        BtnClose = FindButton("Main/BtnClose");
        _warMod = new _PlanetWar_mod();
        _warMod.Init(this, cuh);
    }

    public override bool IsFullScreen()
    {
        return false;
    }

    public override bool NeedBlurBackground()
    {
        return false;
    }

    protected override void OnCreate()
    {

    }

    public void OnShow(P_WorldUnitInfo _info)
    {
        if (_info == null)
        {
            Alert.Ok(Lang.Get("目标天体信息不存在"));
            Close();
            return;
        }

        _warMod.SetPlanetInfo(_info);
    }
}
