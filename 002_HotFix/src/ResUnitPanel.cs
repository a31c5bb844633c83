/*
 * Shows one of two resource buttons over a resource planet: _btnRes when the current player holds
 * it, _btnRes_InHarvest when another player does. Both open a mine dialog chosen by the detailed
 * resource type, _D_Top_AtkMine2 for Res_Soldier and _D_Top_AtkMine for any other. Load wires them
 * once.
 */
using UnityEngine;
using UnityEngine.UI;

public class ResUnitPanel : UnitPanel
{
    private Button _btnRes;

    private Button _btnRes_InHarvest;

    public override void Load()
    {
        if (_btnRes == null)
        {
            GameObject planetUIObj = GetPlanetUIObj("ResButtons");
            _btnRes = planetUIObj.transform.Find<Button>("Button_Res", isRecursively: true);
            _btnRes_InHarvest = planetUIObj.transform.Find<Button>("Button_ResInHarvest", isRecursively: true);
            _btnRes.onClick.AddListener(delegate
            {
                Game.Instance.AudioManager.PlaySound(AudioType.UISound, 71);
                if (PlanetTypeID.GetResPlanetType_Detail(_planetInfo.land_type) == PlanetType.Res_Soldier)
                {
                    DialogManager.Show<_D_Top_AtkMine2>().OnShow(_planetInfo);
                }
                else
                {
                    DialogManager.Show<_D_Top_AtkMine>().OnShow(_planetInfo);
                }
            });
            _btnRes_InHarvest.onClick.AddListener(delegate
            {
                Game.Instance.AudioManager.PlaySound(AudioType.UISound, 71);
                if (PlanetTypeID.GetResPlanetType_Detail(_planetInfo.land_type) == PlanetType.Res_Soldier)
                {
                    DialogManager.Show<_D_Top_AtkMine2>().OnShow(_planetInfo);
                }
                else
                {
                    DialogManager.Show<_D_Top_AtkMine>().OnShow(_planetInfo);
                }
            });
        }
    }

    public override void RefreshInfo(P_WorldUnitInfo info, PlanetType planetType, PlanetType npcPlanetType)
    {
        base.RefreshInfo(info, planetType, npcPlanetType);
        bool value = false;
        bool value2 = false;
        // Neither button shows unless the planet has a conqueror and a non-empty in_res_uname.
        // Example: cqr_uid equal to User.Uid shows _btnRes; any other positive uid shows
        // _btnRes_InHarvest.
        if (_planetInfo.cqr_uid > 0 && !string.IsNullOrEmpty(_planetInfo.in_res_uname))
        {
            if (_planetInfo.cqr_uid == User.Uid)
            {
                value = true;
            }
            else
            {
                value2 = true;
            }
        }
        _btnRes_InHarvest.gameObject.SetActive(value2);
        _btnRes.gameObject.SetActive(value);
    }
}
