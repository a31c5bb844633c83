/*
 * Shows a harvest button over obsolete bases only while the planet has a conqueror; clicking it
 * opens _D_Top_Star for the current planet. Load takes the pooled button once and starts it
 * hidden, and RefreshInfo toggles it.
 */
using UnityEngine;
using UnityEngine.UI;

public class ObsoleteBaseUnitPanel : UnitPanel
{
    private GameObject _pfbHarvest;

    private Button _btnHarvest;

    public override void Load()
    {
        if (_pfbHarvest == null)
        {
            GameObject planetUIObj = GetPlanetUIObj("Button_NpcHarvest1");
            InitInf(planetUIObj);
        }
    }

    private void InitInf(GameObject go)
    {
        _pfbHarvest = go;
        _pfbHarvest.transform.localScale = new Vector3(0.06f, 0.06f, 0.06f);
        _btnHarvest = _pfbHarvest.transform.GetComponent<Button>();
        _btnHarvest.onClick.AddListener(delegate
        {
            DialogManager.Show<_D_Top_Star>().OnShow(_planetInfo);
        });
        _pfbHarvest.SetActive(value: false);
    }

    public override void RefreshInfo(P_WorldUnitInfo info, PlanetType planetType, PlanetType npcPlanetType)
    {
        base.RefreshInfo(info, planetType, npcPlanetType);
        if (_pfbHarvest != null)
        {
            _pfbHarvest.SetActive(IsOcuppied());
        }
    }

    /// <summary>
    /// 是否已被占领
    /// </summary>
    private bool IsOcuppied()
    {
        // Any cqr_uid above zero counts as occupied; zero or below means no conqueror.
        return _planetInfo.cqr_uid > 0;
    }
}
