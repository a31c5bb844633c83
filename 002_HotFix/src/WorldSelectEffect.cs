/*
 * Shows the selection marker and click panels for a chosen map tile. Init builds a frame under the
 * given anchor and puts the mini and large selection effects under its effect root. It also loads
 * the empty-area, stellar and circle-ruins panels under its UI root, all hidden. Each Show method
 * displays one panel and hides the other two, and Hide turns off both markers and all panels. Init
 * must be called first, because the show and hide paths use the effects without null checks.
 */
using UnityEngine;

/// <summary>
/// Neither update flag is overridden, so a WorldHelpersManager calls only Start on it.
/// </summary>
public class WorldSelectEffect : HelperBase
{
    #region Data
    /// <summary>
    /// The effect currently shown, switched by ShowAtPosition; it starts as the mini effect.
    /// </summary>
    public WorldEffect Select { get; private set; }
    WorldEffect _miniSelect = null;
    WorldEffect _largeSelect = null;

    OnClickEmpty _clickEmpty;
    OnClickStellarPlanet _clickStellarPlanet;
    OnClickCircleRuins _clickCircleRuins;

    WorldUnitFrame _frame;
    #endregion

    #region Public
    public void Init(Transform unitAnchr)
    {
        GameObject uiRoot = Object.Instantiate(WorldUnitFrame.LoadPrefab(), unitAnchr, false);
        _frame = new WorldUnitFrame();
        _frame.Init(uiRoot);

        _miniSelect = WorldEffect.Get("world_selected_mini");
        InitEffect(_miniSelect);

        _largeSelect = WorldEffect.Get("world_selected_large");
        InitEffect(_largeSelect);

        Select = _miniSelect;
        
        LoadEmptyArea(_frame._uiRoot.transform);
        LoadStellarArea(_frame._uiRoot.transform);
        LoadCircleRuinsArea(_frame._uiRoot.transform);
    }

    void InitEffect(WorldEffect effect)
    {
        effect.transform.SetParent(_frame._effectRoot);
        effect.transform.localPosition = Vector3.zero;

        // Effects stay hidden until ShowAtPosition picks one.
        effect.gameObject.SetActive(false);
    }

    /// <summary>
    /// Afterwards exactly one of the two effects is active, and the frame has moved to the world
    /// position.
    /// </summary>
    public void ShowAtPosition(bool isLarge, Vector2 worldPos)
    {
        Select = (isLarge ? _largeSelect : _miniSelect);

        _miniSelect.gameObject.SetActive(!isLarge);
        _largeSelect.gameObject.SetActive(isLarge);

        _frame.SetPosition(worldPos);
    }

    public void ShowAtPosition(bool isLarge, int planetId)
    {
        Vector2 worldPos = WorldPosition.PlanetId_to_WorldPos_V2(planetId);
        ShowAtPosition(isLarge, worldPos);
    }

    public void Hide()
    {
        _miniSelect.gameObject.SetActive(false);
        _largeSelect.gameObject.SetActive(false);

        HideEmptyClick();
        HideStellarClick();
        HideCircleRuinsClick();
    }
    #endregion

    #region Empty Area
    void LoadEmptyArea(Transform uiRoot)
    {
        ObjectGroup group = WorldObjPool.Inst.GetPlanetUIObj("EmptyArea", uiRoot).GetComponent<ObjectGroup>();
        // The empty-area panel is a plain object built from the pooled object's ObjectGroup. The
        // stellar and circle-ruins panels are behaviours added to their pooled objects.
        _clickEmpty = new OnClickEmpty();
        _clickEmpty.InitUI(group);
        HideEmptyClick();
    }

    void LoadStellarArea(Transform uiRoot)
    {
        GameObject clickStellarGo = WorldObjPool.Inst.GetPlanetUIObj("ClickStellarPlanet", uiRoot);
        _clickStellarPlanet = clickStellarGo.AddBehaviour<OnClickStellarPlanet>();
        HideStellarClick();
    }

    void LoadCircleRuinsArea(Transform uiRoot)
    {
        GameObject clickStellarGo = WorldObjPool.Inst.GetPlanetUIObj("ClickCircleRuins", uiRoot);
        _clickCircleRuins = clickStellarGo.AddBehaviour<OnClickCircleRuins>();
        HideCircleRuinsClick();
    }

    /// <summary>
    /// 关闭空地点击效果
    /// </summary>
    public void CloseClickEmpy()
    {
        HideEmptyClick();
    }

    void HideEmptyClick() { if (_clickEmpty != null) { _clickEmpty.HideUI(); } }

    void HideStellarClick() { if (_clickStellarPlanet != null) { _clickStellarPlanet.HideUI(); } }

    void HideCircleRuinsClick() { if (_clickCircleRuins != null) { _clickCircleRuins.HideUI(); } }
    #endregion

    #region Stellar
    public void ShowClickStellar(P_WorldUnitInfo stellarPoint)
    {
        _clickStellarPlanet.OnClick(stellarPoint);
        HideEmptyClick();
        HideCircleRuinsClick();
    }
    #endregion

    #region Circle Ruins
    public void ShowCircleRuins(P_WorldUnitInfo planetInfo)
    {
        _clickCircleRuins.OnClick(planetInfo);
        HideEmptyClick();
        HideStellarClick();
    }
    #endregion

    /// <summary>
    /// Picks one of three panel modes, checked in this order. Inside the contended star area, the
    /// panel gets a stellar point found within range 2, else a focus planet within range 2, else
    /// null. Otherwise, if the tile's area equals Cfg.Activity2108.WorldPos, it gets the activity
    /// mode. Any other tile gets the normal click.
    /// </summary>
    public void ShowClickEmpty(int planetId)
    {
        var wPos = WorldPositionCul.PlanetId_to_WorldPosV2(planetId);
        var actStellarStatus = Singleton<PlanetContendBattle>.Instance.IsInContendStarArea(wPos);

        int areaId = WorldPositionCul.GetAreaIndex(planetId);

        if (actStellarStatus)
        {
            P_WorldUnitInfo palnetInfo = null;
            _WorldUnit stellar;
            if (WorldConfig.WorldController.FindLandTypeInRange(planetId, PlanetType.StellarPoint, 2, out stellar))
            {
                palnetInfo = stellar.GetPlanetInfo();
            }
            else if (WorldConfig.WorldController.FindLandTypeInRange(planetId, PlanetType.FocusPlanet, 2, out stellar))
            {
                palnetInfo = stellar.GetPlanetInfo();
            }
            _clickEmpty.StellarActAreaClick(planetId, palnetInfo);
        }
        else if (areaId == Cfg.Activity2108.WorldPos)
        {
            _clickEmpty.ObsoleteActAreaClick(planetId);
        }
        else
        {
            _clickEmpty.NormalClick(planetId);
        }
        

        HideStellarClick();
        HideCircleRuinsClick();
    }
}
