/*
 * Drives a star-map view of one area: it places the area's planets, labels, shields, attack
 * arrows, ownership grid cells and fleet lines, and lets the player tap to choose a focus point
 * and jump to the world scene. Init must run first, since it looks up every scene object and
 * builds the pools and the touch plane. Awake then wires the buttons and listeners and registers
 * Update with a timer, and Start restores the saved show-player choice. Refresh(areaIndex) clears
 * old content, bumps a request version and asks the server for the area's planets; the reply lays
 * them out through AddPlanet and then sets the focus. Each Update redraws fleet lines when the
 * fleet data version moves on, turns short mouse taps into raycasts on a flat plane, and advances
 * the labels and the camera.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class _Galaxy 
{

    /// <summary> 组 </summary>
    private ObjectGroup UI, Map;
    /// <summary>
    /// Set in Refresh only while activity 2040 is enabled, otherwise null; AddNameText uses it to
    /// mark planets the activity is acting on.
    /// </summary>
    private ActInfo_2040 _actInfo2040;

	/// <summary>
	/// Template image; AddNpcGrid clones it under _gridCanvas once per planet_id and reuses that
	/// clone on later refreshes.
	/// </summary>
	private Image _gridImg;
    private Canvas _gridCanvas;
    private Canvas _gridEffectCanvas;
    private Sprite[] _gridSp;
    /// <summary>
    /// Grid cells are never destroyed: CleanUp only hides them, and FindGrid matches by planet_id
    /// so the same cell is shown again with fresh data.
    /// </summary>
    private List<GridImage> _grids;
    private List<Act2089GridEffect> _gridEffects;

    /// <summary>
    /// Indexes into _planetAnchor; the values must match the order of the array built in Init.
    /// </summary>
    private const int AnchorIndex_NPC = 0;
    private const int AnchorIndex_Player = 1;

    /// <summary>
    /// CleanUp skips this index, so the grid canvas keeps its children between refreshes.
    /// </summary>
    private const int AnchorIndex_Grid = 2;

    private const int AnchorIndex_Fleet = 3;

	/// <summary>
	/// Pairs a cloned grid image with the planet it marks, so the image can be found again by
	/// planet_id and toggled.
	/// </summary>
	private class GridImage
    {
		public P_getAreaMap info;
		public Image image;
		private GameObject gameObject;

		public void Init(Image img)
		{
			gameObject = img.gameObject;
			image = img;
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }

		/// <summary>
		/// When big is true the cell is set to 464 by 464; when it is false the current size is
		/// left as it is.
		/// </summary>
		public void Show(bool big)
		{
            if (big)
            {
                image.rectTransform.sizeDelta = new Vector2(464, 464);
            }
			gameObject.SetActive(true);
		}
	}

    /// <summary>
    /// Pairs a glow object with its planet so Add2089GridEffect can reuse it by planet_id.
    /// </summary>
    private class Act2089GridEffect
    {
        public P_getAreaMap info;
        private GameObject gameObject;

        public void Init(GameObject go)
        {
            gameObject = go;
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }

        public void Show()
        {
            gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Version of the fleet data last drawn; Update redraws whenever WorldFleetInfo reports a
    /// higher version, and Start resets it to 0.
    /// </summary>
    private int fleetInfoVer = 0;

    /// <summary>
    /// Gates touch input in Update; Awake sets it true and the Logout event sets it false.
    /// </summary>
    private bool _isActive = false;

    private GameObject _infPanle;
    /// <summary> GO </summary>
    public GameObject gameObject { get; private set; }
    /// <summary> 星球名列表(部分星球才有) </summary>
    private readonly List<_Galaxy_PlanetTag> _3dtextList = new List<_Galaxy_PlanetTag>();

    //2040
    /// <summary> 头像+充值上方的金额按钮 </summary>
    public Button BtnRecharge;
    /// <summary> UI </summary>
    private Rect                _UIrect;
    /// <summary> 三星系统的UI Canvas </summary>
    private Canvas              _uiCanvas;
    /// <summary> 名字 </summary>
    private Text                _txt_Galaxy;
    /// <summary> 关闭按钮 </summary>
    private Button              _btn_Close;
    /// <summary> 帮助按钮 </summary>
    private Button              _btn_Help;
    /// <summary> 显示/隐藏自己 </summary>
    private Button              _btn_ShowPlayer, _btn_UnShowPlayer;
    /// <summary> 回宇宙按钮 </summary>
    private Button              _btn_Universe;
    /// <summary> 回银河按钮 </summary>
    private Button              _btn_UniverseUnlock;
    /// <summary> 这遍为视角中心按钮 </summary>
    private Button              _btn_Focus;
    /// <summary> 预制体text </summary>
    private ObjectGroup         _planetName0;
    /// <summary> 箭头GO </summary>
    private Transform           _arrow_Me;
    /// <summary> 我基地的箭头GO </summary>
    private List<Transform>     _arrow_MyBase;
    /// <summary> 镜头 </summary>
    private _CameraMoveGalaxy   _cameraMove;
    /// <summary> 2D摄像机 </summary>
    private Camera              _planetCamera;
    /// <summary> Galaxy 组件</summary>
    private Transform           _anchorRoot;
    /// <summary> 全部摄像机 </summary>
    private Camera[]            _allCamera;
    /// <summary> 星球资源 </summary>
    private GameObject[]        _planets;
    /// <summary> 星球锚点 </summary>
    private Transform[]         _planetAnchor;
    /// <summary> 飞线组件 </summary>
    private GameObject          _fleetLine0;
    /// <summary> 飞线数据 </summary> 
    private List<_mapFleetLine> _fleetList = new List<_mapFleetLine>();
    /// <summary> 一个单元跨越的大小 </summary>
    private const float         UNIT_SIZE = 1.55f;
    /// <summary> 星球名列表 </summary>
    private List<P_getAreaMap>  _npcList;
    /// <summary> 3d字 对象池 </summary>
    private ObjectPool<_Galaxy_PlanetTag> _3dtextpool;
    /// <summary> 当前区域的星系中心 </summary>
    private Vector2             _galaxyCenter = Vector2.zero;
    /// <summary> 本地存储是否显示自己的key </summary>
    private static readonly string KeyWorld_Player = "_GalaxyShowPlayer";
    /// <summary> 是否显示玩家 </summary>
    private bool                _bShow = false;
    /// <summary> 区域序号 </summary>
    private int                 _areaIndex;
    /// <summary> 选中位置 </summary>
    private Vector2             _clickPos = Vector2.zero;
    /// <summary>
    /// Set together with _galaxyCenter in AddPlanet; UpdateUIPosition uses it to place the base
    /// arrows.
    /// </summary>
    private Vector2             _areaCenter = Vector2.zero;
    /// <summary> 2D旋转角度 </summary>
    private const float         COS = 0.707f;

    /// <summary>
    /// Message shown by the locked-universe button; Refresh picks it from the map step.
    /// </summary>
    private string _str_UniverseUnlock;

    /// <summary> 是否刷新玩家 </summary>
    private bool refreshPlayer;

    /// <summary>
    /// Bumped by every Refresh; replies to getAreaMap that carry an older value are dropped.
    /// </summary>
    private int _areaRequestVer;

    /// <summary>
    /// One nebula object per level; Refresh2108DebuffEffect shows at most one of them.
    /// </summary>
    private List<GameObject> _obj2108DebuffEffect = new List<GameObject>();



    /// <summary> 初始化 </summary>
    public void Init(ObjectGroup xmap, ObjectGroup xui)
    {
        // The two groups hold every named object looked up below; if a name is missing, that field
        // is left without a usable object.
        Map = xmap;
        UI = xui;

        gameObject          = Map.gameObject;
        // 2040
        BtnRecharge = UI.Get<Button>("BtnRecharge");
        _uiCanvas           = UI.Get<Canvas>("Star_map");
        // The rect is read once here; WorldToUIPoint scales by it, so later size changes of
        // Star_map are not picked up.
        _UIrect             = UI.Get<RectTransform>("Star_map").rect;
        _txt_Galaxy         = UI.Get<Text>("Text_Galaxy");
        _btn_Close          = UI.Get<Button>("_btn_Close");
        _btn_Help           = UI.Get<Button>("_btn_Help");
        _btn_ShowPlayer     = UI.Get<Button>("_btn_ShowPlayer");
        _btn_UnShowPlayer   = UI.Get<Button>("_btn_UnShowPlayer");
        _btn_Universe       = UI.Get<Button>("_btn_Universe");
        _btn_UniverseUnlock = UI.Get<Button>("_btn_UniverseUnlock");
        _btn_Focus          = UI.Get<Button>("Focus");
        _planetName0        = UI.Get<ObjectGroup>("_planetName0");
        _arrow_Me           = Map.Get<Transform>("Arrow_Me");
        _arrow_MyBase       = new List<Transform>();
        // The camera mover calls UpdateUIPosition, so buttons and labels follow the view when it
        // moves.
        _cameraMove         = new _CameraMoveGalaxy(Map.Get<Transform>("PFB_StarMap"));
        _cameraMove.SetUpdateCall(UpdateUIPosition);
        _planetCamera       = Map.Get<Camera>("GCamera_PLANET");
        _anchorRoot         = Map.Get<Transform>("location_ROOT");
        // Both cameras get the same field of view in SetPlayerShow.
        _allCamera          = new Camera[] 
        {
            Map.Get<Camera>("GCamera_PLANET"),
            Map.Get<Camera>("GCamera_UI")
        };
        _planets            = new GameObject[] {
            JDResources.Load<GameObject>("Planets/MiniImg/PFB_world_circular_halo_green_4"),
            JDResources.Load<GameObject>("Planets/MiniImg/PFB_world_circular_halo_blue_1")
        };
        // Order matters: the NPC, Player, Grid and Fleet anchors sit at indexes 0 to 3, matching
        // the AnchorIndex constants.
        _planetAnchor       = new Transform[]
        {
            Map.Get<Transform>("PlanetAnchor_NPC"),
            Map.Get<Transform>("PlanetAnchor_Player"),
            Map.Get<Transform>("GridCanvas"),   //2040中用于表示阵营的标记锚点
            Map.Get<Transform>("PlanetAnchor_FLEET"),
        };
        _fleetLine0         = Map.Get<GameObject>("PlaneFleetLine");
        _infPanle           = UI.Get<GameObject>("Inf");
        
        _gridImg            = Map.Get<Image>("Grid");
        _gridCanvas         = Map.Get<Canvas>("GridCanvas");
        _gridEffectCanvas   = Map.Get<Canvas>("GridEffectCanvas");
        _grids              = new List<GridImage>(25);
        _gridSp             = new Sprite[4];
        // Loads four grid sprites, img_726 to img_729; GetGridSprite chooses among them.
        for (int i = 0; i < 4; i++)
        {
            _gridSp[i] = JDResources.Load<Sprite>(GetGalaxyNPCGirdIcon(i));
        }

        _gridEffects        = new List<Act2089GridEffect>(25);

        //触摸平面
        var touchPlane      = Map.Get<Transform>("TouchPanel");
        // With a downward normal and distance d, this plane is horizontal at height y = TouchPanel
        // y + 0.5; only the plane is kept, and the panel object is destroyed right after.
        _touchPlane         = new Plane(Vector3.down, touchPlane.position.y + 0.5f);
        UnityEngine.Object.Destroy(touchPlane.gameObject);

        // The pool callbacks create a clone of the name template, show it and bring it to the
        // front on Get, and hide it on Push.
        _3dtextpool         = new ObjectPool<_Galaxy_PlanetTag>(On3DTextCreate, On3DTextGet, On3DTextPush);    //对象池
        _obj2108DebuffEffect = new List<GameObject>() { Map.Get<GameObject>("PFB_StarMapNebula_LV1"), Map.Get<GameObject>("PFB_StarMapNebula_LV2"), Map.Get<GameObject>("PFB_StarMapNebula_LV3") };
    }

    private string GetGalaxyNPCGirdIcon(int leagueId)
    {
        // Adds the index to 726, so index 2 gives "World/img_728".
        return string.Format("World/img_{0}", 726 + leagueId);
    }

    /// <summary> 前往选中位置 </summary>
    private void GotoClickPos()
    {
		// Hands the focused point, as a planet id, to the world trigger before changing scene; if
		// the world scene is already open, only the target is set.
		WorldTrigger.Inst.SetNextTargetPos(_clickPos.ToPlanetID());	//url跳转去世界
		if (_GameSceneManager.Instance.CurrentScene.Name != "World")   //切换场景
        {
			_GameSceneManager.Instance.SwitchScene("World");
		}
    }

    /// <summary> 按钮监听 </summary>
    private void SetButtonClick()
    {
        // Puts the focus button one sorting order above its canvas so it draws over the map
        // labels.
        _btn_Focus.gameObject.SetSortingOrderToChildren(_btn_Focus.gameObject.SeekCanvas().sortingOrder + 1);
        _btn_Focus.onClick.AddListener(()=> { GotoClickPos(); });
        _btn_Close.onClick.AddListener(() => { _GameSceneManager.Instance.SwitchToLastScene(); });
        _btn_Universe.onClick.AddListener(OpenUniverse);
        _btn_UniverseUnlock.onClick.AddListener(() => { Alert.Ok(_str_UniverseUnlock); });
        _btn_UniverseUnlock.GetComponentInChildren<Text>().text = Lang.Get("暂未开放");
        _btn_ShowPlayer.onClick.AddListener(() => { SetPlayerShow(true,true); });
        _btn_UnShowPlayer.onClick.AddListener(() => { SetPlayerShow(false,true); });
        _btn_Help.onClick.AddListener(() => { DialogManager.Show<_D_Top_HelpDesc>().OnShow(HelpType.StarMap, () => { }); });
    }

    /// <summary> 显示or隐藏自己 </summary>
    private void SetPlayerShow(bool show,bool showDuration)
    {
        // Saved as 1 or 0 under KeyWorld_Player; Start reads it back so the choice survives
        // restarts.
        _bShow = show;
        if (_bShow)
        {
            PlayerPrefs.SetInt(KeyWorld_Player, 1);
        }
        else
        {
            PlayerPrefs.SetInt(KeyWorld_Player, 0);
        }

        _planetAnchor[GetAnchorIndexByType(PlanetType.Player)].gameObject.SetActive(_bShow);

        // Player planets are requested only on the first show after each Refresh, which resets
        // refreshPlayer; the reply's AddPlanet calls SetPlayerShow again, and by then the flag is
        // set, so no second request is sent.
        if(show && !refreshPlayer)
        {
            UpdateAreaMap(PlanetType.Player);
            refreshPlayer = true;
        }
        _btn_ShowPlayer.gameObject.SetActive(!_bShow);
        _btn_UnShowPlayer.gameObject.SetActive(_bShow);

        // Both branches set the field of view to 60; only hiding also resets the camera to its
        // default position.
        if (!show)
        {
            foreach(var cam in _allCamera)
            {
                cam.fieldOfView = 60;
            }
            _cameraMove.SetDefaultPos();
        }
        else
        {
            foreach(var cam in _allCamera)
            {
                cam.fieldOfView = 60;
            }
        }
        UpdateUIPosition();
    }
	/// <summary>
	/// Needs Init to have run; the menu camera has to exist before this canvas can render in camera
	/// space.
	/// </summary>
	public void Start() 
    {
        _uiCanvas.worldCamera = GameSceneLoading.Instance._menuCamera;
        // 2040
        if (BtnRecharge)
        {
            BtnRecharge.onClick.AddListener(() =>
            {
                DialogManager.Show<_D_Recharge>().OnShow(0);
            });

            Text money = BtnRecharge.GetComponentInChildren<Text>();
            if (money)
            {
                // Shows the gold amount now and updates it on every UpdateGold event for as long
                // as the listener stays registered.
                money.text = Uinfo.Instance.Player.Info.ugold + "";

                //监听金币变化
                EventCenter.Instance.UpdateGold.AddListener(() =>
                {
                    money.text = Uinfo.Instance.Player.Info.ugold + "";
                });
            }
        }
        // Restores the saved show-player flag; it takes effect when AddPlanet calls SetPlayerShow.
        _bShow          = PlayerPrefs.GetInt(KeyWorld_Player) == 1;
        fleetInfoVer    = 0;
	}

    private void InitEvnetListener()
    {
        // Each switch into the "Galaxy" scene calls Reset, which reloads the area the player is
        // in.
        EventCenter.Instance.SceneSwitch.AddListener((arg1, arg2) =>
        {
            if (arg2 == "Galaxy")
            {
                Reset();
            }
        });
        EventCenter.Instance.Logout.AddListener(() =>
        {
            _isActive = false;
        });
    }

    /// <summary> Unity消息 </summary>
    public void Awake()
    {
        // _Galaxy is not a MonoBehaviour, so Awake, Start and Update are plain methods; here the
        // buttons are wired, the camera is reset, the listeners are added, and Update is handed to
        // ZensaDexObjectTimer with this gameObject.
        SetButtonClick();
        _cameraMove.SetDefaultPos();
        InitEvnetListener();
        _isActive = true;

        ZensaDexObjectTimer.StartNew(gameObject, 0.0f, Update);
    }
    /// <summary> 根据类型获取到对应的锚点索引 </summary>
    private int GetAnchorIndexByType(PlanetType type)
    {
        // Only NPC and Player have their own anchors; any other type throws, so callers must pass
        // one of these two.
        if (type == PlanetType.NPC) return AnchorIndex_NPC;
        if (type == PlanetType.Player) return AnchorIndex_Player;
        throw new ArgumentOutOfRangeException("type", "必须是 NPC 或者 Player");
    }

    /// <summary> 世界坐标 -> 银河星图坐标 </summary>
    public Vector3 WorldToGalaxyPosition(Vector2 worldPos)
    {
        // Converts a world grid position into a local map position, offset from _galaxyCenter,
        // scaled by UNIT_SIZE and rotated through COS on both axes.
        return WorldPosition.WorldPosToScenePosBase(worldPos, _galaxyCenter, UNIT_SIZE, COS, COS);
    }
    /// <summary> 星球ID -> 世界坐标-> 银河星图坐标 </summary>
    public Vector3 WorldToGalaxyPosition(int planetId)
    {
        var worldPos       = WorldPosition.PlanetId_to_WorldPos_V2(planetId);
        return WorldToGalaxyPosition(worldPos);
    }

    /// <summary> 设定位置 </summary>
    private void SetUIPosition(RectTransform rctTsm,Vector2 mapPos)
    {
        // Adds the anchor root's world position to the local map position, then projects it
        // through the planet camera into canvas coordinates.
        Vector3 GalaxyPos   = WorldPosition.WorldPosToScenePosBase(mapPos, _galaxyCenter, UNIT_SIZE, COS, COS) + _anchorRoot.position;
        Vector3 UIPOS       = WorldToUIPoint(_planetCamera, GalaxyPos);
        rctTsm.anchoredPosition3D = UIPOS;
    }

    /// <summary> 修正UI位置 </summary>
    public void UpdateUIPosition()
    {
        // Returns early until player info is loaded, because the castle position is read below.
        if (Uinfo.Instance == null || Uinfo.Instance.Player == null || Uinfo.Instance.Player.Info == null)
            return;

        _btn_Focus.gameObject.SetActive(true);
        // The focus button is shown and placed at _clickPos each time positions are refreshed, so
        // it appears only after SetFocus or a camera move.
        SetUIPosition(_btn_Focus.GetComponent<RectTransform>(),_clickPos);

        foreach(var txt in _3dtextList)
        {
            if (txt != null)
            {
                SetUIPosition(txt.RectTransform,txt.Pos);
            }
        }

        #region 设置 玩家基地箭头显示位置
        // The player's own arrow is shown only in the area that holds the player's castle, but it
        // is placed every time.
        if(_areaIndex == WorldPosition.GetPlayerAreaIndex())
        {
            _arrow_Me.gameObject.SetActive(true);
        }
        else
        {
            _arrow_Me.gameObject.SetActive(false);
        }
        var planetCastle = WorldPosition.PlanetId_to_WorldPos_V2(Uinfo.Instance.Player.Info.castle_id);
        Vector3 arrowPos = WorldPosition.WorldPosToScenePosBase(planetCastle, _areaCenter, UNIT_SIZE, COS, COS);
        _arrow_Me.localPosition = arrowPos;
        

        // Every base arrow is hidden first; the loop below shows only those for moons in this
        // area.
        for (int i = 0; i < _arrow_MyBase.Count; i++)
        {
            _arrow_MyBase[i].gameObject.SetActive(false);
        }

        // Counts the moons placed so far; arrows are cloned from _arrow_Me only when the list runs
        // short.
        int indexOfList = 0;

        foreach(var pair in Singleton<MoonsInSpace>.Instance.MoonList)
        {
            // A value of 0 or less means the slot holds no planet and is skipped.
            if( pair.Value > 0
                  && _areaIndex == WorldPositionCul.GetAreaIndex(pair.Value))
            {
                if(_arrow_MyBase.Count <= indexOfList)
                {
                    Transform newObj = UnityEngine.Object.Instantiate(_arrow_Me);
                    newObj.SetParent(_arrow_Me.parent, false);
                    _arrow_MyBase.Add(newObj);
                }

                var planetMoon = WorldPosition.PlanetId_to_WorldPos_V2(pair.Value);
                arrowPos = WorldPosition.WorldPosToScenePosBase(planetMoon, _areaCenter, UNIT_SIZE, COS, COS);
                _arrow_MyBase[indexOfList].localPosition = arrowPos;
                _arrow_MyBase[indexOfList].gameObject.SetActive(true);

                ++indexOfList;
            }
        }
        // Keeps the list at least one longer than the moon list, so the last arrow is never one
        // just placed on a moon. Example: 3 moons with 1 in this area leaves 1 arrow, which is
        // under 4, so a second is added and index 1 is used for the 2108 base.
        if(_arrow_MyBase.Count < Singleton<MoonsInSpace>.Instance.MoonList.Count + 1)//添加幽灵船显示
        {
            var newObj = UnityEngine.Object.Instantiate(_arrow_Me, _arrow_Me.parent, false);
            _arrow_MyBase.Add(newObj);
        }

        // The last arrow marks the activity 2108 base only while that activity runs and its
        // castle_id is positive; otherwise it is hidden.
        if(Singleton<ActivityManager>.Instance.IsActDuration(2108) && ActInfo_2108.Instance.BaseInfo != null && ActInfo_2108.Instance.BaseInfo.castle_id > 0)
        {
            _arrow_MyBase[_arrow_MyBase.Count - 1].gameObject.SetActive(true);
            // WorldToGalaxyPosition measures from _galaxyCenter, which AddPlanet sets to the same
            // value as _areaCenter.
            _arrow_MyBase[_arrow_MyBase.Count - 1].localPosition = WorldToGalaxyPosition(ActInfo_2108.Instance.BaseInfo.castle_id);
        }
        else
        {
            _arrow_MyBase[_arrow_MyBase.Count - 1].gameObject.SetActive(false);
        }

        #endregion


    }


    /// <summary> 星球名字展示 </summary>
    private void AddNameText(P_getAreaMap info)
    {
        // Tags come from the pool and are returned by Clear; Pos is kept so UpdateUIPosition can
        // place the tag again after each camera move.
        _Galaxy_PlanetTag tag = _3dtextpool.Get();
        bool isFocused = false;

        if(_actInfo2040 != null)
        {
            isFocused = _actInfo2040.CheckPlanetIDinAction(info.planet_id);
        }

        tag.SetInfo(info,isFocused);                                                               //写入数据
        tag.Pos = info.planet_id.VectorForPlanetID();
        _3dtextList.Add(tag);
    }

    /// <summary> 2040_网格背景, bool 一个网格占1级格子(false)力还是4级格子(true)大 </summary>
    private GridImage AddNpcGrid(P_getAreaMap planet, Vector3 position, bool big)
    {
        // Reuses the cell already made for this planet_id; a new clone is placed only once, at its
        // first position.
        GridImage grid = FindGrid(planet);
        if (grid == null)
        {
            Image img = UnityEngine.Object.Instantiate(_gridImg);
            img.transform.SetParent(_gridCanvas.transform, false);
            // Map x, z and y are written to the canvas x, y and z, scaled by 10, which lays the
            // cell onto the canvas plane.
            img.transform.localPosition = new Vector3(position.x * 10, position.z * 10, position.y * 10);
            grid = new GridImage();
            grid.Init(img);
            grid.info = planet;
            _grids.Add(grid);
        }
		// Info and sprite are refreshed on reuse, so a change of owner league shows after the next
		// Refresh.
		grid.info = planet;
		grid.image.sprite = GetGridSprite(planet.league_id);
		grid.Show(big);
        return grid;
    }
    /// <summary> 2040_网格背景  </summary>
    private Sprite GetGridSprite(int leagueId)
    {
        // Own league is tested before the no-league case, so if the player's league id is 0, a
        // league_id of 0 also gets sprite 2.
        if(leagueId == Singleton<LeagueInfo>.Instance.Info.id) { return _gridSp[2]; }   //己方
        if(leagueId == 0)  { return _gridSp[0]; }   //无联盟
        return _gridSp[3];  //敌方
    }

    /// <summary> 2040_网格背景  </summary>
    private GridImage FindGrid(P_getAreaMap info)
    {
        // Linear search by planet_id; returns null when no cell has been made for it.
        int     size = _grids.Count;
        for (int i = 0; i < size; i++)
        {
            GridImage grid = _grids[i];
            if (grid.info.planet_id == info.planet_id)
            {
                return grid;
            }
        }
        return null;
    }

    /// <summary> 加载防护盾 </summary>
    private void AddMapShield(Transform targetParent)
    {
        // A new shield is loaded and placed at the planet's origin for each protected planet;
        // CleanUp destroys it along with the planet.
        GameObject go = UnityEngine.Object.Instantiate(JDResources.Load<GameObject>("Planets/PFB_world_Regional_map_shield"));
        go.transform.SetParent(targetParent);
        go.transform.localPosition = Vector3.zero;
    }

    /// <summary> 临时方案，规定了最多不超过3个箭头 </summary>
    private void AddArrow(string atkLeague, Transform targetParent)
    {
        // Splits the comma list of league ids and draws at most three arrows, blue for the
        // player's league and red otherwise; a non-numeric item makes int.Parse throw.
        int leagueId = 0;
        int arrowCount = 0;
        string color;
        int iconCount = 0;
        foreach (string item in atkLeague.Split(','))
        {
            if (iconCount >= 3)
                break;
            iconCount++;
            leagueId = int.Parse(item);
            color = Uinfo.Instance.Player.IsMyLeague(leagueId) ? "blue" : "red";
            GameObject prefab = UnityEngine.Object.Instantiate(JDResources.Load<GameObject>("PFB_arrow_" + color));
            // The position is set while the arrow sits in the planet's parent space; the next
            // SetParent keeps that world position, so the offset is applied at the planet's own
            // scale.
            prefab.transform.SetParent(targetParent.parent);
            prefab.transform.localPosition = _posOffset[arrowCount] * 0.8f + targetParent.localPosition;
            prefab.transform.SetParent(targetParent);
            // Divides by the parent's x scale so the arrow ends up about 10 in world size; a
            // parent scale of 2 gives a local scale of 5.
            prefab.transform.localScale = Vector3.one * 10 / targetParent.localScale.x;        //先统一10倍
            prefab.transform.localRotation = Quaternion.Euler(_rotaOffset[arrowCount]);
            prefab.layer = 23;
            // Picks the next entry of _posOffset and _rotaOffset and never goes past index 2.
            arrowCount = Math.Min(arrowCount + 1, 2);
        }
    }



    /// <summary> 添加星球 </summary>
    private void AddPlanet(List<P_getAreaMap> _npcList, PlanetType planetType)
    {
        // The middle of the area's center cell (the +0.5 on each axis); both centers are
        // overwritten here on every NPC or Player reply.
        var center = WorldPosition.PlanetId_to_WorldPos_V2(WorldUtils.GetAreaCenterPlanetId(_areaIndex)) + new Vector2(0.5f,0.5f);
        _areaCenter = center;                                                                                   //设置区域中心
        _galaxyCenter = center;
        
        int         count = _npcList.Count;
        for (int i = 0; i < count; i++)
        {
            P_getAreaMap info   = _npcList[i];
            string  text        = "";
            if (planetType == PlanetType.Player)
            {
                //王城需要特殊显示，+10加载不同头像
                if(info.land_type == 606)
                {
                    int lv = info.land_lv;
                    info.land_lv *= 10;
                    text = WorldResourceNameHelper.GetPlanetIconName_player(info);
                    info.land_lv = lv;
                }
                else
                    text = WorldResourceNameHelper.GetPlanetIconName_player(info);
            }
            else if(planetType == PlanetType.NPC)
            {
                // Writes the configured name into the shared info before the icon is chosen;
                // AddNameText later reads it from the same object.
                info.planet_name = Cfg.CastleName.GetPlanetNameByPos(info.pos_x, info.pos_y, info.land_type, info.league_id, 0);    //获取星球的名称
                text             = WorldResourceNameHelper.GetPlanetIconName_npc(info);
            }

            GameObject go       = UnityEngine.Object.Instantiate(JDResources.Load<GameObject>(text));
            Vector3 localPos    = WorldPosition.WorldPosToScenePosBase(new Vector2(info.pos_x,info.pos_y), center, UNIT_SIZE, COS, COS);
            go.transform.SetParent(_planetAnchor[GetAnchorIndexByType(planetType)]);
            go.transform.localPosition = localPos;
            if(planetType == PlanetType.NPC)
            {
                AddNameText(info);                                          //加载星球名字
				if (info.in_protect > 0) {                                  //防护状态
					AddMapShield(go.transform);
                }
                if (!string.IsNullOrEmpty(info.atk_league))                 //进攻方向状态
                {
                    AddArrow(info.atk_league, go.transform);
                }

                PlanetType currType = PlanetTypeID.GetPlanetType(info.land_type);
                // In the center area, a league-owned planet gets a small cell unless it is a focus
                // planet or stellar point; focus planets get a big cell in any area.
                if (_areaIndex == WorldConfig.CENTER_AREA_INDEX && info.league_id > 0
                    && currType != PlanetType.FocusPlanet && currType != PlanetType.StellarPoint)
                {
                    AddNpcGrid(info, go.transform.localPosition, false);
				}

				if (currType == PlanetType.FocusPlanet) {
                    AddNpcGrid(info, go.transform.localPosition, true);
                }
                else if (currType == PlanetType.Act2108StarGate || currType == PlanetType.CircularRuins)
                {
                    // A star gate or ruin in the center area may reach AddNpcGrid twice; FindGrid
                    // returns the same cell, so only one is drawn.
                    AddNpcGrid(info, go.transform.localPosition, false);
                }

                // Highlights planets on the activity 2089 route only while that activity is in its
                // crusade step.
                ActInfo_2089 act2089 = ActInfo_2089.Instance;
                //2089溃逃网格框
                if (act2089 != null && act2089.Info.step_info.step == Act2089Step.STEP_CRUSADE
                    && act2089.Info.GetFormPath().Contains(info.planet_id))
                {
                    Add2089GridEffect(info, go.transform.localPosition);
                }
            }
            else if(planetType == PlanetType.Player)
            {
                // Player icons are halved after placement, which sets them apart from NPC planets.
                float scale = 0.5f;
                go.transform.localScale *= scale;       //玩家图标比例调小
            }

        }
        // Runs after every planet is placed so that labels and arrows use the new area center.
        UpdateUIPosition();                                                 //修正UI现在位置
        SetPlayerShow(_bShow,false);                                        //显示/隐藏自己
    }

    /// <summary> 2089溃逃阶段网格高亮 </summary> 
    private Act2089GridEffect Add2089GridEffect(P_getAreaMap planet, Vector3 position)
    {
        // Reuses the glow for this planet_id; a new one is rotated 45 degrees to match the grid
        // and moved to layer 8 with all its children.
        Act2089GridEffect grid = FindGridEffect(planet);
        if (grid == null)
        {
            GameObject obj = UnityEngine.Object.Instantiate(JDResources.Load<GameObject>("Pfb_GridGlow"));
            obj.transform.SetParent(_gridEffectCanvas.transform);
            obj.transform.localPosition = new Vector3(position.x * 10, position.z * 10, position.y * 10);
            obj.transform.localEulerAngles = new Vector3(0, 0, 45);
            obj.transform.localScale = Vector3.one;
            obj.SetLayerToChildren(8);
            grid = new Act2089GridEffect();
            grid.Init(obj);
            grid.info = planet;
            _gridEffects.Add(grid);
        }
        grid.info = planet;
        grid.Show();
        return grid;
    }

    /// <summary> 2089溃逃阶段网格高亮 </summary> 
    private Act2089GridEffect FindGridEffect(P_getAreaMap info)
    {
        int size = _gridEffects.Count;
        for (int i = 0; i < size; i++)
        {
            Act2089GridEffect grid = _gridEffects[i];
            if (grid.info.planet_id == info.planet_id)
            {
                return grid;
            }
        }
        return null;
    }

    /// <summary> 清理该区域的npc </summary>
    private void Clear()
    {
        // Returns every label to the pool, which hides it; the list is then emptied so UpdateText
        // and UpdateUIPosition skip it.
        foreach (_Galaxy_PlanetTag item in _3dtextList)
        {
            _3dtextpool.Push(item);
        }
        _3dtextList.Clear();
    }

    /// <summary> 更新区域 </summary>
    private void UpdateAreaMap(PlanetType planetType)
    {
        // Only NPC planets carry labels, so a Player request keeps the labels already shown.
        if(planetType == PlanetType.NPC)
        {
            Clear();
        }
        // The reply arrives later; a reply sent before a later Refresh is dropped.
        int requestVer = _areaRequestVer;
        Rpc.Send<List<P_getAreaMap>>("getAreaMap", Json.ToJsonString(_areaIndex, PlanetTypeID.GetTypeID(planetType)), (List<P_getAreaMap> data) =>
        {
            if (requestVer != _areaRequestVer) return;
            _npcList = data;
            // After placing planets, the focus goes to the player's position when it lies in this
            // area, otherwise to the area's center planet; this runs for Player replies too.
            AddPlanet(_npcList,planetType);                                           //将位置显示出来
            var playerPos = WorldPosition.Inst.PositionV2();
            if (_areaIndex == WorldPositionCul.GetAreaIndex(playerPos.x, playerPos.y))
            {
                SetFocus(playerPos);
            }
            else
            {
                SetFocus(WorldPosition.PlanetId_to_WorldPos_V2(WorldUtils.GetAreaCenterPlanetId(_areaIndex)));
            }
        });
    }

    /// <summary> 清理数据 </summary>
    private void CleanUp()
    {
        // Grid cells and glows are hidden for reuse, while planets, shields, arrows and fleet
        // children under anchors 0, 1 and 3 are destroyed.
        _grids.ForEach((GridImage grid) => { grid.Hide(); });

        //银河星图球体组件
        const int           PLANETS_SIZE = 4;
        const int           ANCHORINDEX    = 2;
        for (int i = 0; i < PLANETS_SIZE; i++)
        {
            if (i == ANCHORINDEX)
            {
                continue;
            }
            _planetAnchor[i].DestroyChildren();
        }
        _cameraMove.ResetToDefaultPos();
        _gridEffects.ForEach((Act2089GridEffect effect) => { effect.Hide(); });
    }

    /// <summary> 设置中心坐标 </summary>
    public void SetFocus(Vector2 pos)
    {
        _clickPos = pos;
        // Keeps the focus within 49 cells of the center; with center (150.5, 250.5), x is held
        // between 101.5 and 199.5.
        _clickPos.x = Mathf.Clamp(_clickPos.x, _galaxyCenter.x - 49, _galaxyCenter.x + 49);
        _clickPos.y = Mathf.Clamp(_clickPos.y, _galaxyCenter.y - 49, _galaxyCenter.y + 49);
        UpdateUIPosition();
    }


    /// <summary> 刷新 </summary>
    public void Refresh(int areaIndex)
    {
        CleanUp();                                          //清理旧数据
        // Bumped after CleanUp and before UpdateAreaMap, so the new request captures the new
        // version.
        _areaRequestVer++;

        if (Singleton<ActivityManager>.Instance.IsActivityEnable(2040))
		{
			_actInfo2040 = (ActInfo_2040)Singleton<ActivityManager>.Instance.GetActivityInfo(2040);    //检查8级建筑是否被攻占
		} 
        else 
        {
			_actInfo2040 = null;
		}
        _areaIndex                  = areaIndex;                                                                          //缓存下该区域的序号
        _txt_Galaxy.text            = Cfg.CastleName.GetAreaName(_areaIndex);                                       //文字
        UpdateAreaMap(PlanetType.NPC);                                                                                      //加载区域NPC军团星体
        // Cleared after the NPC request so the next show of the player reloads the player planets
        // for the new area.
        refreshPlayer               = false;                                                                                //不刷新自己

        _anchorRoot.gameObject.SetActive(true);                                                                             //显示
        _arrow_Me.gameObject.SetActive(false);                                                                              //默认隐藏区域箭头
        _btn_Focus.gameObject.SetActive(false);                                                                             //隐藏中心按钮
        _btn_Universe.gameObject.SetActive(false);
        _btn_UniverseUnlock.gameObject.SetActive(false);
        // A map step of 50 or more opens the universe button; from 40 to 49 the locked button
        // shows the pirate message; below 40 it names this area.
        var mapStep = WorldUtils.Inst.GetMapStep();
        if(mapStep >= 50)
            _btn_Universe.gameObject.SetActive(true);                                                                      //开通银河按钮可点击
        else if(mapStep >= 40)
        {
            _btn_UniverseUnlock.gameObject.SetActive(true);
            _str_UniverseUnlock = Lang.Get("击败海盗联队后开启宇宙!");
        }
        else
        {
            _btn_UniverseUnlock.gameObject.SetActive(true);
            _str_UniverseUnlock = string.Format(Lang.Get("攻占{0}后开启宇宙!"), Cfg.CastleName.GetAreaName(_areaIndex));
        }

        // The info panel is hidden only in the center area.
        _infPanle.SetActive(_areaIndex != WorldConfig.CENTER_AREA_INDEX);
        ShowFleetLine();
        Refresh2108DebuffEffect();
    }

    private void ShowFleetLine()
    {
        // Old lines are destroyed and rebuilt in full; no line object is reused.
        if (_fleetList.Count>0)
        {
            for (int i = 0; i < _fleetList.Count; i++)
            {
                UnityEngine.Object.Destroy(_fleetList[i].gameObject);
            }
            _fleetList.Clear();
        }
        // Hostile fleets are merged by attacker uid; when the player's list already has that key,
        // the player's entry stays.
        Dictionary<int, P_FleetAction_common> totalFleets = Singleton<WorldFleetInfo>.Instance.GetPlayerFleetActionS();
        List<P_FleetAction_common> hostileFleets = Singleton<WorldFleetInfo>.Instance.GetHostileFleesInfo();
        if (hostileFleets != null && hostileFleets.Count > 0)
        {
            for(int i = 0; i < hostileFleets.Count; i ++)
            {
                if(!totalFleets.ContainsKey(hostileFleets[i].uid_atk))
                {
                    totalFleets.Add(hostileFleets[i].uid_atk, hostileFleets[i]);
                }
            }
        }
        // Recording the version here stops Update from redrawing until the fleet data changes
        // again.
        fleetInfoVer = Singleton<WorldFleetInfo>.Instance.GetFleetUpdVer();
        if (totalFleets.Count > 0)
        {
            var center = WorldPosition.PlanetId_to_WorldPos_V2(WorldUtils.GetAreaCenterPlanetId(_areaIndex)) + new Vector2(0.5f, 0.5f);

            foreach (var actObj in totalFleets)
            {
                // Lines are drawn only for fleets with a positive origin that are not resource,
                // friend-defense or garrison actions.
                if (actObj.Value.ori_pos > 0 && actObj.Value.GetActionType() != FleetActionType.Res 
                    && actObj.Value.GetActionType() != FleetActionType.DefenseFriend && actObj.Value.GetActionType() != FleetActionType.GarrisonOrRepair)
                {
                    Vector3 localPos = WorldPosition.WorldPosToScenePosBase(actObj.Value.GetStartPos(), center, UNIT_SIZE, COS, COS);
                    Vector3 targetPos = WorldPosition.WorldPosToScenePosBase(actObj.Value.GetEndPos(), center, UNIT_SIZE, COS, COS);
                    _mapFleetLine line = new _mapFleetLine();
                    line.Init(UnityEngine.Object.Instantiate(_fleetLine0));
                    line.gameObject.transform.SetParent(_planetAnchor[AnchorIndex_Fleet]);
                    line.gameObject.SetActive(true);
                    // Own attacks draw as Friend, attacks on the player as Hostile, and all others
                    // as Group.
                    if (actObj.Value.uid_atk == User.Uid)
                    {
                        line.SetLine(localPos, targetPos,FleetLineType.Friend,0.4f);
                    }
                    else if (actObj.Value.uid_def== User.Uid)
                    {
                        line.SetLine(localPos, targetPos,FleetLineType.Hostile, 0.4f);
                    }
                    else
                    {
                        line.SetLine(localPos, targetPos,FleetLineType.Group, 0.4f);
                    }
                    
                    _fleetList.Add(line);
                }
            }
        }
    }

    private void Refresh2108DebuffEffect()
    {
        // Nebulae show only in the activity 2108 area; step 2 shows level 1, step 4 shows level 3,
        // and any other step shows none.
        bool show = ActInfo_2108.Instance != null && _areaIndex == Cfg.Activity2108.WorldPos;

        for(int i = 0; i < _obj2108DebuffEffect.Count; i++)
        {
            _obj2108DebuffEffect[i].SetActive(show && i == ActInfo_2108.Instance.ActStep - 2);
        }
    }

    private void Reset()
    {
        // Reloads the area holding the player and then focuses the player's own position.
        var playerPos                       = WorldPosition.Inst.PositionV2();
        Refresh(WorldPositionCul.GetAreaIndex(playerPos.x, playerPos.y));
        SetFocus(playerPos);
    }

    //------------------------------ 拖拽地图 - 2D版本 -------------------------
    /// <summary> Input执行状态 </summary> 
    private bool                _touching                               = false;
    /// <summary> 拖动的累计距离 </summary> 
    private Vector2             moveDistance;
    /// <summary> 触摸最近的点坐标 </summary>
    private Vector3             lastTouchPos;
    /// <summary> 射线平面 </summary>
    private Plane               _touchPlane;

    /// <summary>
    /// Starts a new gesture: the drag distance is reset and the start point recorded.
    /// </summary>
    private void OnTouchDown()
    {
        lastTouchPos        = Input.mousePosition;
        moveDistance        = Vector2.zero;
    }

    private void OnTouchMove()
    {
        // Adds the absolute move on each axis, so moving back and forth still counts toward the
        // drag limit.
        moveDistance.x      +=  Mathf.Abs(lastTouchPos.x - Input.mousePosition.x);
        moveDistance.y      +=  Mathf.Abs(lastTouchPos.y - Input.mousePosition.y);
        lastTouchPos        =   Input.mousePosition;
    }

    private void OnTouchUp()
    {
        //判断为正常点击-没有移动太多
        if (moveDistance.x < 20 && moveDistance.y < 20)
        {
            CheckRayHit();
        }
    }

    ///<summary> 检查射线碰撞 </summary>
    private void CheckRayHit()
    {
        //碰撞到UI时不处理
        if (GLobal.IsTouchOnUI())
        {
            return;
        }
        // Uses Camera.main, not the planet camera, to build the ray.
        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
        float len;
        if (_touchPlane.Raycast(ray, out len))
        {
            var          localPos        = ray.GetPoint(len);
            var          center          = _galaxyCenter;
            // Converts the hit's x and z back into world coordinates around _galaxyCenter;
            // SetFocus then clamps the result to the area.
            SetFocus(WorldPosition.LocalPosToWorldPos_Base(new Vector2(localPos.x,localPos.z), center, UNIT_SIZE, COS, COS));
        }
    }

    /// <summary>
    /// Moves the screen origin to the center, then scales to the UI rect. Example: on a 1920x1080
    /// screen with a 1280x720 rect, point (1440, 540) becomes (480, 0) and then (320, 0).
    /// </summary>
    public Vector3 WorldToUIPoint(Camera camera,Vector3 position)
    {
        Vector3 screenPos           = camera.WorldToScreenPoint(position);
        screenPos.x                 = screenPos.x - Screen.width / 2;
        screenPos.y                 = screenPos.y - Screen.height / 2;
        screenPos.x                 *= _UIrect.width / Screen.width;
        screenPos.y                 *= _UIrect.height / Screen.height;
        screenPos.z                 = 0;
        return screenPos;
    }

    public void Update() 
    {
        // Runs even while input is inactive, so fleet lines stay current.
        if(fleetInfoVer < Singleton<WorldFleetInfo>.Instance.GetFleetUpdVer())
        {
            ShowFleetLine();
        }
        if(_isActive)
        {
            // A press or release over UI is ignored; a release over UI leaves _touching set until
            // a later release elsewhere.
            if (Input.GetMouseButtonDown(0) && !GLobal.IsTouchOnUI())
            {
                OnTouchDown();
                _touching = true;
            }
            else if (Input.GetMouseButtonUp(0) && !GLobal.IsTouchOnUI())
            {
                OnTouchUp();
                _touching = false;
            }
            else if (_touching && !GLobal.IsTouchOnUI()) //hold the mouse button
            {
                OnTouchMove();
            }
        }
        UpdateText();
        _cameraMove.Update();
	}
    /// <summary> 更新文本 </summary>
    private void UpdateText()
    {
        int size = _3dtextList.Count;
        for (int i = 0; i < size; i++)
        {
            _3dtextList[i].Update();
        }
    }

    /// <summary>
    /// Clones the name template under the same parent, keeping local layout, so new tags match the
    /// template's canvas setup.
    /// </summary>
    private _Galaxy_PlanetTag On3DTextCreate()
    {
        _Galaxy_PlanetTag           txt  = new _Galaxy_PlanetTag();
        txt.Init(UnityEngine.Object.Instantiate(_planetName0));
        txt.gameObject.transform.SetParent(_planetName0.transform.parent, false);
        return txt;
    }

    private void On3DTextGet(_Galaxy_PlanetTag txt)
    {
        txt.gameObject.SetActive(true);
        // Moves the reused tag last among its siblings so it draws above the earlier ones.
        txt.RectTransform.SetAsLastSibling();
    }

    private void On3DTextPush(_Galaxy_PlanetTag txt)
    {
        txt.gameObject.SetActive(false);
    }

    #region 箭头方向
    /// <summary>
    /// Indexed by arrow count: straight, then rotated 51 degrees to one side and to the other,
    /// matching _posOffset.
    /// </summary>
    private static readonly  Vector3[] _rotaOffset = new Vector3[] 
    {
        new Vector3(90f, 0, 0),
        new Vector3(90f, 0, 51),
        new Vector3(90f, 0, -51)
    };
    /// <summary>
    /// Places the first arrow below the planet and the next two below it to the right and left,
    /// before the 0.8 scaling in AddArrow.
    /// </summary>
    private static readonly Vector3[] _posOffset = new Vector3[] 
    {
        new Vector3(0f, 0, -12f),
        new Vector3(10, 0, -8.3f),
        new Vector3(-10, 0, -8.3f)
    };
    #endregion

    #region 银河版 - 跳转到宇宙页面
    /// <summary> 跳转到宇宙页面 </summary>
    public void OpenUniverse()
	{
		// Passes Refresh as the callback, so the dialog can reload this view for another area
		// index.
		DialogManager.Show<_D_UniverseMap>().OnShow(Refresh, _areaIndex);
	}
#endregion
}
