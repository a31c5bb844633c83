/*
 * Ties one world unit's UI group to its name panel, empty-cell click panel and a
 * planet-type-specific UnitPanel. InitUI must run first, since every other method uses UI or
 * _nameMe. SetPlanetInfo stores the planet data and calls RefreshUIs. RefreshUIs creates and loads
 * the UnitPanel on its first call only, refreshes it on every call, then shows the name panel.
 * ShowClickEmpty picks one of three OnClickEmpty calls: stellar contest area, Activity2108 area,
 * or neither.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class Main_PP
{
    public void InitUI(ObjectGroup obj, _WorldUnit unit)
    {
        UI = obj;
        worldUnit = unit;

        _nameMe = new NameMe_pp();
        _nameMe.InitUI(UI.Get<ObjectGroup>("MyName"));
    }


    #region 星球名字

    public void HideNamePanel()
    {
        _nameMe.HideUI_fade();
    }
    /// <summary>
    /// Fade gives a fade-out; any other value hides the panel at once.
    /// </summary>
    public void HideNamePanel(NameMe_PP_FadeType fade)
    {
        if (fade == NameMe_PP_FadeType.Fade)
        {
            _nameMe.HideUI_fade();
        }
        else
        {
            _nameMe.HideUI();
        }
    }
    public void ShowNamePanel()
    {
        _nameMe.ShowUI_fade();
    }
    #endregion

    #region 星球事件

    private void LoadEmptyArea(Transform uiRoot)
    {
        GameObject emptyArea = WorldObjPool.Inst.GetPlanetUIObj("EmptyArea", uiRoot);
        _clickEmpty = new OnClickEmpty();
        _clickEmpty.InitUI(emptyArea.GetComponent<ObjectGroup>());

        HideEmptyClick();
    }

    private void LoadStellarArea(Transform uiRoot)
    {
        GameObject obj = WorldObjPool.Inst.GetPlanetUIObj("ClickStellarPlanet", uiRoot);
        _clickStellarPlanet = obj.AddBehaviour<OnClickStellarPlanet>();
        HideStellarClick();
    }

    public void SetPlanetInfo(P_WorldUnitInfo info, PlanetType planetType, PlanetType npcPlanetType)
    {
        _planetInfo = info;
        RefreshUIs(planetType, npcPlanetType);
    }

    public void SetPlanetInfo(P_WorldUnitInfo info)
    {
        // NPC planets also get a detailed NPC type derived from land_type and land_lv; all others
        // pass Undefined.
        if (info.GetPlanetType() == PlanetType.NPC)
        {
            this.SetPlanetInfo(info, PlanetType.NPC, PlanetTypeID.GetNpcPlanetType_Detail(info.land_type, info.land_lv));
        }
        else
        {
            this.SetPlanetInfo(info, info.GetPlanetType(), PlanetType.Undefined);
        }
    }

    public void HidePanel()
    {
        HideEmptyClick();
        _nameMe.HideUI();
    }

    public void CloseClickEmpy()
    {
        HideEmptyClick();
    }

    private void HideEmptyClick()
    {
        // The null check is needed because the empty-click panel exists only after LoadEmptyArea
        // has run.
        if (_clickEmpty != null)
        {
            _clickEmpty.HideUI();
        }
    }

    private void HideStellarClick()
    {
        if (_clickStellarPlanet != null)
        {
            _clickStellarPlanet.HideUI();
        }
    }

    public void ShowClickEmpty(int planetId)
    {
        Vector2 v2 = WorldPositionCul.PlanetId_to_WorldPosV2(planetId);
        bool stellarActArea = Singleton<PlanetContendBattle>.Instance.IsInContendStarArea(v2);
        int areaIndex = WorldPositionCul.GetAreaIndex(planetId);

        // The stellar contest area is checked before the Activity2108 area index, so a cell in
        // both gets stellar handling.
        if (stellarActArea)
        {
            P_WorldUnitInfo info = null;
            _WorldUnit unit;
            // Searches within range 2 for a StellarPoint first, then a FocusPlanet; info stays
            // null if neither is found.
            if (WorldConfig.WorldController.FindLandTypeInRange(planetId, PlanetType.StellarPoint, 2, out unit))
            {
                info = unit.GetPlanetInfo();
            }
            else if (WorldConfig.WorldController.FindLandTypeInRange(planetId, PlanetType.FocusPlanet, 2, out unit))
            {
                info = unit.GetPlanetInfo();
            }
            _clickEmpty.StellarActAreaClick(planetId, info);
        }
        else if (areaIndex == Cfg.Activity2108.WorldPos)
        {
                _clickEmpty.ObsoleteActAreaClick(planetId);
        }
        else
        {
            _clickEmpty.NormalClick(planetId);
        }

        HideStellarClick();
    }

    private GameObject GetPlanetUIObj(string name)
    {
        return WorldObjPool.Inst.GetPlanetUIObj(name, UI.transform);
    }

    private void RefreshUIs(PlanetType planetType, PlanetType npcPlanetType)
    {
        // The flag is set even when Create returns null, so creation is tried only once. The panel
        // type is fixed by the first types passed, and later calls with other types reuse that
        // panel.
        if (!_checkedUnitPanel)
        {
            _checkedUnitPanel = true;
            _unitPanel = UnitPanel.Create(planetType, npcPlanetType);
            if (_unitPanel != null)
            {
                _unitPanel.InitUI(UI, worldUnit);
                _unitPanel.Load();
            }
        }
        _unitPanel?.RefreshInfo(_planetInfo, planetType, npcPlanetType);

        if (_unitPanel != null)
        {
            _unitPanel.IsShowing = true;
        }

        _nameMe.ShowInfo(_planetInfo);
        _nameMe.ShowUI();
        HideEmptyClick();
    }

    public void Store()
    {
        // Store is forwarded only when a unit panel was created.
        _unitPanel?.Store();
    }

    #endregion

    ObjectGroup UI;
    _WorldUnit worldUnit;
    UnitPanel _unitPanel;
    bool _checkedUnitPanel = false;

    NameMe_pp _nameMe;
    OnClickEmpty _clickEmpty;
    OnClickStellarPlanet _clickStellarPlanet;

    P_WorldUnitInfo _planetInfo;
}
