/*
 * Overrides RefreshInfoUI only to call the base version unchanged.
 */
using UnityEngine;
using UnityEngine.UI;

[HotFix]
public class _PlanetInfoMod_Grid : _PlanetInfoMod_base
{
    public override void RefreshInfoUI(P_WorldUnitInfo _planetInfo)
    {
        base.RefreshInfoUI(_planetInfo);
    }
}
