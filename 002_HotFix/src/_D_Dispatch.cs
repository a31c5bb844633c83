/*
 * Lets the player choose which of their bases sends ships toward a chosen base. Base codes are 20
 * for the main base and 1020, 2020 and 3020 for the moons, and code / 1000 gives the base index.
 * OnShow shows the chosen base's area, name and 3D model in the middle. It then shows a
 * DispatchItem entry for every other base that is available, together with a frame image that
 * matches how many entries are visible. Clicking an entry opens the ship dispatch dialog and
 * closes this one. The static Instance lets each DispatchItem reuse GetPlanteName and
 * AddStarModel, so InitRef must have run before any entry refreshes.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class _D_Dispatch : Dialog
{
    /// <summary>
    /// AddStarModel uses the first pair for the centre model (start true) and the second pair for
    /// the entry models. Within each pair it picks the main or moon scale by pos / 1000 == 0.
    /// </summary>
    Vector3 _mainBaseScale = new Vector3(5, 5, 5);
    Vector3 _moonBaseScale = new Vector3(3, 3, 3);
    Vector3 _mainBaseScale2 = new Vector3(8, 8, 8);
    Vector3 _moonBaseScale2 = new Vector3(5, 5, 5);

    GameObject _main;
    GameObject _moon1;
    GameObject _moon2;
    GameObject _moon3;
    DispatchItem _mainScr;
    DispatchItem _moon1Scr;
    DispatchItem _moon2Scr;
    DispatchItem _moon3Scr;
    Button _closeBtn;
    Text _txtName;
    Text _txtPos;

    Transform _root;
    /// <summary>
    /// OnShow turns on only the image at index (visible entries - 1). One entry shows Image01 and
    /// three show Image03. With zero or four entries, none of the images is shown.
    /// </summary>
    GameObject[] _objImgs;

    /// <summary>
    /// Set in InitRef and read by DispatchItem.Refresh. When several dialogs are created, the
    /// latest one is the one held here.
    /// </summary>
    public static _D_Dispatch Instance;
    int league;

    protected override void InitRef()
    {
        Instance = this;
        _main = transform.Find("Main/Main/01").gameObject;
        _moon1 = transform.Find("Main/Main/02").gameObject;
        _moon2 = transform.Find("Main/Main/03").gameObject;
        _moon3 = transform.Find("Main/Main/04").gameObject;
        _closeBtn = transform.Find<Button>("CloseButton");
        _txtName = transform.Find<JDText>("Main/Midinf/TextName");
        _txtPos = transform.Find<JDText>("Main/Midinf/TextPos");
        _root = transform.Find("Main/Midinf/ImageBase/Root");
        _objImgs = new GameObject[]
        {
            transform.Find("Main/Midinf/Image01").gameObject,
            transform.Find("Main/Midinf/Image02").gameObject,
            transform.Find("Main/Midinf/Image03").gameObject,
        };

        // Each slot gets its DispatchItem added first and then fetched, so the four script fields
        // refer to those added components.
        _main.AddBehaviour<DispatchItem>();
        _moon1.AddBehaviour<DispatchItem>();
        _moon2.AddBehaviour<DispatchItem>();
        _moon3.AddBehaviour<DispatchItem>();
        _mainScr = _main.GetBehaviour<DispatchItem>();
        _moon1Scr = _moon1.GetBehaviour<DispatchItem>();
        _moon2Scr = _moon2.GetBehaviour<DispatchItem>();
        _moon3Scr = _moon3.GetBehaviour<DispatchItem>();
    }

    public override bool IsFullScreen()
    {
        return false;
    }

    protected override void OnCreate()
    {
        // The ids fix each entry's own base code, matching the cases in GetPlanteName, GetAreaId
        // and DispatchItem.Refresh.
        _mainScr.Init(20);
        _moon1Scr.Init(1020);
        _moon2Scr.Init(2020);
        _moon3Scr.Init(3020);

        _closeBtn.onClick.AddListener(Close);
    }

    public void OnShow(int pos)
    {
        int area = 0;
        string path = "Planets/" + GetPlanteName(pos);
        // Codes below 1000 are the main base, so the area comes from the player's castle. Moon
        // codes look up the moon's planet id through GetAreaId.
        if (pos / 1000 == 0)
        {
            area = WorldPositionCul.GetAreaIndex(Singleton<PlayerInfo>.Instance.Info.castle_id);
        }
        else
        {
            area = GetAreaId(pos);
        }
        _txtName.text = Cfg.CastleName.GetAreaName(area);
        // The base index passed here is pos / 1000; for example, 2020 gives 2 and 20 gives 0.
        _txtPos.text = GameText.GetBaseName(pos / 1000);
        // Removes the previous centre model so that repeated OnShow calls build a fresh one for
        // the new position.
        if (_root.childCount > 0)
        {
            JDBehaviour.Destroy(_root.GetChild(0).gameObject);
        }
        AddStarModel(pos, _root, true);

        // An entry is hidden when its code equals the shown position. A moon entry also needs its
        // building active and its moon present. For example, with pos 1020 the main entry shows,
        // the first moon is hidden, and the other moons depend on their checks.
        _main.SetActive(_mainScr.TargetPos != pos);
        _moon1.SetActive(Singleton<BuildingInfo>.Instance.IsBuildingActive(1020) && Singleton<MoonsInSpace>.Instance.CheckMoonExists(BaseType.Moon1) && _moon1Scr.TargetPos != pos);
        _moon2.SetActive(Singleton<BuildingInfo>.Instance.IsBuildingActive(2020) && Singleton<MoonsInSpace>.Instance.CheckMoonExists(BaseType.Moon2) && _moon2Scr.TargetPos != pos);
        _moon3.SetActive(Singleton<BuildingInfo>.Instance.IsBuildingActive(3020) && Singleton<MoonsInSpace>.Instance.CheckMoonExists(BaseType.DeadStar) && _moon3Scr.TargetPos != pos);

        // index counts the visible entries, and each one is refreshed with pos so that its click
        // carries the shown position.
        int index = 0;
        if (_main.activeSelf)
        {
            _mainScr.Refresh(pos);
            index++;
        }
        if (_moon1.activeSelf)
        {
            _moon1Scr.Refresh(pos);
            index++;
        }
        if (_moon2.activeSelf)
        {
            _moon2Scr.Refresh(pos);
            index++;
        }
        if (_moon3.activeSelf)
        {
            _moon3Scr.Refresh(pos);
            index++;
        }

        for (int i = 0; i < _objImgs.Length; i++)
        {
            _objImgs[i].SetActive(i == (index - 1));
        }
    }

    /// <summary>
    /// Maps a moon code to the area of that moon's planet id. Any other code gives area 0.
    /// </summary>
    int GetAreaId(int pos)
    {
        switch (pos)
        {
            case 1020:
                return WorldPositionCul.GetAreaIndex(Singleton<MoonsInSpace>.Instance.MoonList[BaseType.Moon1]);
            case 2020:
                return WorldPositionCul.GetAreaIndex(Singleton<MoonsInSpace>.Instance.MoonList[BaseType.Moon2]);
            case 3020:
                return WorldPositionCul.GetAreaIndex(Singleton<MoonsInSpace>.Instance.MoonList[BaseType.DeadStar]);
            default:
                return 0;
        }
    }

    /// <summary>
    /// Loads the prefab named by GetPlanteName and parents it with SetParent(root, false), so it
    /// takes the root's local space. It then sets the scale from the start flag and the main/moon
    /// test, places it at a fixed local offset, and moves the whole hierarchy to layer 12 before
    /// activating it.
    /// </summary>
    public void AddStarModel(int pos, Transform root, bool start)
    {
        bool isMain = (pos / 1000 == 0);
        GameObject prefab = JDResources.Load<GameObject>("Planets/" + GetPlanteName(pos));
        GameObject go = GameObject.Instantiate(prefab);
        go.transform.SetParent(root, false);
        go.AddComponent<EffectOrderUtil>();
        go.GetComponent<EffectOrderUtil>().MeshType = MeshTypeFliter.ProjectPlanet;
        if (start)
        {
            go.transform.localScale = isMain ? _mainBaseScale : _moonBaseScale;
        }
        else
        {
            go.transform.localScale = isMain ? _mainBaseScale2 : _moonBaseScale2;
        }
        go.transform.localPosition = new Vector3(2.5f, 1, 0);
        //调整最初的角度，与游戏保持一致
        go.transform.GetChild(0).localRotation = Quaternion.Euler(0, 0, 0);
        go.SetLayerToChildren(12);
        go.SetActive(true);
    }

    /// <summary>
    /// Builds a temporary P_WorldUnitInfo for the code and asks WorldResourceNameHelper for the
    /// prefab name. The land level comes from a related building (10 for the main base, and 1010,
    /// 2010 or 3010 for the moons), so the model follows that building's level. Any other code
    /// returns an empty string, which gives the path "Planets/".
    /// </summary>
    public string GetPlanteName(int pos)
    {
        string name = "";
        //以下获取name的结果已经与游戏同步
        P_WorldUnitInfo info = new P_WorldUnitInfo();
        info.league_id = Singleton<PlayerInfo>.Instance.Info.league_id;
        switch (pos)
        {
            case 20:
                name = WorldResourceNameHelper.GetPlanetTypeName(new P_WorldUnitInfo()
                {
                    land_type = 10001,
                    land_lv = Singleton<BuildingInfo>.Instance.GetBuildingLv(10),
                    league_id = Singleton<PlayerInfo>.Instance.Info.league_id,
                });
                break;
            case 1020:
                info.land_type = PlanetTypeID.GetTypeID(PlanetType.Asteroid);
                info.land_lv = Singleton<BuildingInfo>.Instance.GetBuildingLv(1010);
                name = WorldResourceNameHelper.GetPlanetTypeName(info);
                break;
            case 2020:
                info.land_type = PlanetTypeID.GetTypeID(PlanetType.Moon);
                info.land_lv = Singleton<BuildingInfo>.Instance.GetBuildingLv(2010);
                name = WorldResourceNameHelper.GetPlanetTypeName(info);
                break;
            case 3020:
                info.land_type = PlanetTypeID.GetTypeID(PlanetType.DeadStar);
                info.land_lv = Singleton<BuildingInfo>.Instance.GetBuildingLv(3010);
                name = WorldResourceNameHelper.GetPlanetTypeName(info);
                break;
        }
        return name;
    }
}

/// <summary>
/// One selectable source base. Init fixes its base code and its click handler once, and Refresh
/// updates its labels each time the dialog is shown.
/// </summary>
public class DispatchItem : JDBehaviour
{
    Text _txtName;
    Text _txtPos;
    Text _txtShip;
    Button _btnSelect;
    Transform _root;

    /// <summary>
    /// The position passed to the last Refresh. The click sends it to the dispatch dialog as the
    /// first argument, with TargetPos as the second.
    /// </summary>
    int _buildingPos;
    /// <summary>
    /// Holds this entry's own base code set by Init. _D_Dispatch compares it with the shown
    /// position to hide the matching entry.
    /// </summary>
    public int TargetPos;

    public override void Awake()
    {
        _txtName = transform.Find<JDText>("TextName");
        _txtPos = transform.Find<JDText>("TextPos");
        _txtShip = transform.Find<JDText>("TextShip");
        _btnSelect = transform.Find<Button>("Button");
        _root = transform.Find("ImageBase/Root");
    }

    public void Init(int id)
    {
        TargetPos = id;
        // The listener is added once per Init, and _D_Dispatch calls Init only from OnCreate.
        _btnSelect.onClick.AddListener(() =>
        {
            DialogManager.Show<_D_DispatchShip>().OnShow(_buildingPos, TargetPos);
            DialogManager.CloseDialog<_D_Dispatch>();
        });
    }

    public void Refresh(int pos)
    {
        _buildingPos = pos;
        int area;
        string basename;
        string path = "Planets/";
        // Each case reads the area from its base's planet id, shows the base name, and counts idle
        // ships at its location code (100 for the main base, and 1000, 2000 or 3000 for the
        // moons).
        switch (TargetPos)
        {
            case 20:
                area = WorldPositionCul.GetAreaIndex(Singleton<PlayerInfo>.Instance.Info.castle_id);
                basename = GameText.GetBaseName(BaseType.MainBase);
                // The main-base entry rebuilds its model on every Refresh.
                if (_root.childCount > 0)
                {
                    JDBehaviour.Destroy(_root.GetChild(0).gameObject);
                }
                path += _D_Dispatch.Instance.GetPlanteName(TargetPos);
                _D_Dispatch.Instance.AddStarModel(20, _root, false);
                _txtName.text = Cfg.CastleName.GetAreaName(area);
                _txtPos.text = basename;
                List<P_ShipInfo> ps = Singleton<ShipYardInfo>.Instance.GetIdleShipsByPos(100);
                _txtShip.text = Lang.Get("空闲战舰：") + ps.Count.ToString();
                break;
            case 1020:
                area = WorldPositionCul.GetAreaIndex(Singleton<MoonsInSpace>.Instance.MoonList[BaseType.Moon1]);
                basename = GameText.GetBaseName(BaseType.Moon1);
                _txtName.text = Cfg.CastleName.GetAreaName(area);
                _txtPos.text = basename;
                List<P_ShipInfo> p1 = Singleton<ShipYardInfo>.Instance.GetIdleShipsByPos(1000);
                _txtShip.text = Lang.Get("空闲战舰：") + p1.Count.ToString();
                // The moon entries keep their first model and return early once one exists. The
                // labels above are still updated before that return.
                if (_root.childCount > 0)
                {
                    return;
                }
                path += _D_Dispatch.Instance.GetPlanteName(TargetPos);
                _D_Dispatch.Instance.AddStarModel(1020, _root, false);
                break;
            case 2020:
                area = WorldPositionCul.GetAreaIndex(Singleton<MoonsInSpace>.Instance.MoonList[BaseType.Moon2]);
                basename = GameText.GetBaseName(BaseType.Moon2);
                _txtName.text = Cfg.CastleName.GetAreaName(area);
                _txtPos.text = basename;
                List<P_ShipInfo> p2 = Singleton<ShipYardInfo>.Instance.GetIdleShipsByPos(2000);
                _txtShip.text = Lang.Get("空闲战舰：") + p2.Count.ToString();
                if (_root.childCount > 0)
                {
                    return;
                }
                path += _D_Dispatch.Instance.GetPlanteName(TargetPos);
                _D_Dispatch.Instance.AddStarModel(2020, _root, false);
                break;
            case 3020:
                area = WorldPositionCul.GetAreaIndex(Singleton<MoonsInSpace>.Instance.MoonList[BaseType.DeadStar]);
                basename = GameText.GetBaseName(BaseType.DeadStar);
                _txtName.text = Cfg.CastleName.GetAreaName(area);
                _txtPos.text = basename;
                List<P_ShipInfo> p3 = Singleton<ShipYardInfo>.Instance.GetIdleShipsByPos(3000);
                _txtShip.text = Lang.Get("空闲战舰：") + p3.Count.ToString();
                if (_root.childCount > 0)
                {
                    return;
                }
                path += _D_Dispatch.Instance.GetPlanteName(TargetPos);
                _D_Dispatch.Instance.AddStarModel(3020, _root, false);
                break;
        }
    }
}
