/*
 * Drives the world map's main HUD: coordinates and sector name, search energy, soldier count,
 * fleet and collection tags, galaxy warp, world mission button and a battle guide. Init binds
 * widgets from a UI ObjectGroup, creates helpers and sets the static Instance. Awake registers
 * event listeners, and Start, which needs Init done, wires buttons and does the first refreshes.
 * SceneUpdate forwards to Update each frame, which ticks the energy tip, the mask-camera countdown
 * and the active mission. OpenSceneMask and CloseSceneMask swap the scene camera for mask cameras
 * rendering into a temporary texture; the battle guide is given both as callbacks.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

namespace HotFix
{
    /// <summary>
    /// World HUD controller; one instance is exposed through Instance once Init runs.
    /// </summary>
    public class _WorldMainMenu : HelperBase
    {
        /// <summary>
        /// Assigned in Init; the last initialised menu wins.
        /// </summary>
        public static _WorldMainMenu Instance { get; private set; }
        
        ObjectGroup UI;
        [SerializeField, Tooltip("国战演示按钮")]
        Button _btnBattleGuide;
        [SerializeField, Tooltip("国战演示")]
        _SpaceBattleGuide _battleGuide;
        [SerializeField]
        Image _screenMask;
        _Tip_SpecialEng _tip_SpecialEng;
        _WorldMiniMap _miniMap;
        [SerializeField]
        GameObject _cameraScreen;
        [SerializeField]
        GameObject _cameraMask;
        [SerializeField]
        _World _myWorld;
        _BuffIconBar _buffBar;
        Text _txtSpecialEng;
        GameObject _flashing;
        Button _btnWarpToGalaxy;
        /// <summary>
        /// Value from the "canFreeGotoMiddle" request; only 1, together with area level 0, shows
        /// the galaxy warp button.
        /// </summary>
        int _enableIntoMiddle = 0;
        Transform _actList;
        GameObject _tagFleet;
        Text _txtFleetNum;
        [Tooltip("后备士兵数量文字")]
        Text _textSoldierNum;
        GameObject _tagCollection;
        [SerializeField, Tooltip("当前星区")]
        Text _txtArea;
        Text _txtPosition;
        _WorldCompassFold _compassFold = new _WorldCompassFold();
         [SerializeField, Tooltip("收藏坐标")]
        Button _btnCollection;
        [SerializeField, Tooltip("战舰按钮")]
        Button _btnFleetAction;
        [SerializeField, Tooltip("迁移至中心区域")]
        Button _btnWarpToCenter;
         [SerializeField, Tooltip("世界任务按钮")]
        Button _btnWorldMission;
        [SerializeField, Tooltip("世界任务标签")]
        GameObject _tagWorldMission;
        [SerializeField, Tooltip("世界任务按钮图片")]
        Image _imgWorldMission;
        [SerializeField, Tooltip("世界任务按钮文本")]
        Text _txtWorldMission;
        _LabelChange _dbLabel;
        _PlanetContendBuildingScore _contendPoint = new _PlanetContendBuildingScore();

        /// <summary>
        /// _areaIndex is the current sector and _area_record the last one shown. Both start at -1
        /// so the first differing index writes the sector name.
        /// </summary>
        int _areaIndex = -1;
        int _area_record = -1;
        /// <summary>
        /// Must run before Start, which uses the buttons, buff bar and canvas bound here. It also
        /// instantiates the energy tip and flashing effect from resources and registers the minimap
        /// as a helper on the world.
        /// </summary>
        public void Init(ObjectGroup uigroup, ObjectGroup cameraObj, _World world)
        {
            Instance = this;
            _cameraScreen = cameraObj.Get<Transform>("Camera_Scene").gameObject;
            _cameraMask = cameraObj.Get<Transform>("Camera_UItarget").gameObject;
            UI = uigroup;
            this.gameObject = UI.gameObject;
            _btnBattleGuide = UI.Get<Button>("_btnBattleGuide");
            _screenMask = UI.Get<Image>("_screenMask");
            _myWorld  = world;
            _textSoldierNum = UI.Get<Text>("Text_SoldierCount");

            _txtPosition = UI.Get<Text>("_txtPosition");
            _GuideBase.Inst.Init(UI.Get<ObjectGroup>("GuideBase"));
            _btnCollection = UI.Get<Button>("_btnCollection");
            _tagCollection = UI.Get<GameObject>("_tagCollection");
            _btnWarpToCenter = UI.Get<Button>("_btnWarpToCenter");
            // Hidden from the start; nothing shown here turns it back on.
            _btnWarpToCenter.gameObject.SetActive(false);
            _btnWarpToGalaxy = UI.Get<Button>("_btnWarpToGalaxy");
            _actList = UI.Get<Transform>("MapActList");
            _btnWorldMission = UI.Get<Button>("_btnWorldMission");
            // Moves the mission button into the activity list while keeping its local layout.
            _btnWorldMission.transform.SetParent(_actList, false);
            _tagWorldMission = UI.Get<GameObject>("_tagWorldMission").gameObject;
            _imgWorldMission = UI.Get<Image>("_btnWorldMission");
            _txtWorldMission = UI.Get<Text>("_txtWorldMission");


            _txtSpecialEng = UI.Get<Text>("Text_SpecialEng");
            _tip_SpecialEng = new _Tip_SpecialEng(UnityEngine.Object.Instantiate<ObjectGroup>(JDResources.Load<ObjectGroup>("Tip_SpecialEng")));
            _tip_SpecialEng.gameObject.transform.SetParent(UI.transform, false);
            _txtSpecialEng.GetComponent<Button>().onClick.AddListener(()=> 
            {
                _tip_SpecialEng.Show();
            });
            _flashing = GameObject.Instantiate(JDResources.Load<GameObject>("Pfb_MenuFlashing_SpecialEng"));
            // The flashing effect sits under the energy text and is toggled whenever energy
            // reaches its maximum.
            _flashing.transform.SetParent(_txtSpecialEng.transform, false);

            _btnFleetAction = UI.Get<ObjectGroup>("_fleetMod").Get<Button>("FleetAction");
            _tagFleet = UI.Get<ObjectGroup>("_fleetMod").Get<GameObject>("_tagFleet");
            _txtFleetNum = UI.Get<ObjectGroup>("_fleetMod").Get<Text>("_txtFleetNum");
            // Hidden until CheckFleetNum finds active fleet actions.
            _tagFleet.gameObject.SetActive(false);

            UI.Get<Button>("_btnJump").onClick.AddListener(delegate () {
                DialogManager.Show<_D_CoordSearch>().OnShow();
            });

            _miniMap = _myWorld.AddHelper(new _WorldMiniMap());
            _miniMap.Init(UI.Get<ObjectGroup>("MiniMap"));
            _txtArea = UI.Get<ObjectGroup>("MiniMap").Get<Text>("_txtAreaName");
            _FleetAction_Mod.Inst.Init( UI.Get<ObjectGroup>("_fleetMod"));

            _dbLabel = new _LabelChange();
            _dbLabel.Init(_actList.gameObject);
            _compassFold.Init(UI);
            _contendPoint.Init(UI);
            UI.Get<GameObject>("ServerTime").AddBehaviour<_ServerTime>();
            _buffBar = new _BuffIconBar(UI.Get<ObjectGroup>("Buff"));
        }

        /// <summary>
        /// The collection tag shows when a free mine position exists.
        /// </summary>
        void CheckTagMineShip()
        {
            SetCollectionTag(Singleton<ExploreShipsInfo>.Instance.HasFreeMinePos());
        }

        void SetCollectionTag(bool show)
        {
            if (_tagCollection != null)
            {
                _tagCollection.SetActive(show);
            }
        }

        /// <summary>
        /// Called from Start. The mission click forwards only when a mission is active, and opening
        /// the collection dialog with -1 also rechecks the tag.
        /// </summary>
        void InitButtons()
        {
            _btnWorldMission.onClick.AddListener(new UnityEngine.Events.UnityAction(delegate ()
            {
                if (_activedWorldMission != null)
                {
                    _activedWorldMission.OnClick();
                }
            }));
            _btnBattleGuide.onClick.AddListener(delegate () { 
                ShowBattleGuide();
            });
            _btnCollection.onClick.AddListener(
                delegate ()
                {
                    var dialog = DialogManager.Show<_D_World_Collection>();
                    dialog.OnShow(-1);
                    CheckTagMineShip();
                }
            );

            _btnWarpToGalaxy.onClick.AddListener(()=>{
                WorldUtils.MoveBaseToNextGalaxy();
            });

            //战舰
            _btnFleetAction.onClick.AddListener(delegate {
                _FleetAction_Mod.Inst.Show();
            });

            // Sets initial fleet visibility and the mine tag.
            CheckFleetNum();
        }

        /// <summary>
        /// The position text is rewritten on every call, but the sector name is looked up only when
        /// the area index changes.
        /// </summary>
        public void SetDefaulPos(float defaultPosx, float defaultPosy)
        {
            _txtPosition.text = string.Format(Lang.Get("坐标 {0}"), WorldPosition.Inst.ShowPositionFormat());
            _areaIndex = WorldPositionCul.GetAreaIndex(WorldPosition.Inst.GetX(), WorldPosition.Inst.GetY()); 
            if (_areaIndex != _area_record)
            {
                _txtArea.text = Cfg.CastleName.GetAreaName(_areaIndex);
                _area_record = _areaIndex;
            }
        }

        /// <summary>
        /// The fleet button and tag show only when PLAYER_ACTION_COUNT &gt; 0. In that case, if the
        /// JumpGate building is not active, the fleet panel opens on its own.
        /// </summary>
        void CheckFleetNum() {
            _btnFleetAction.gameObject.SetActive(WorldFleetInfo.PLAYER_ACTION_COUNT > 0);
            _tagFleet.SetActive(WorldFleetInfo.PLAYER_ACTION_COUNT > 0);
            CheckTagMineShip();
            _txtFleetNum.text = WorldFleetInfo.PLAYER_ACTION_COUNT.ToString();

            if (WorldFleetInfo.PLAYER_ACTION_COUNT > 0 && !Uinfo.Instance.Building.IsBuildingActive((int)BuildingID.JumpGate))
            {
                _FleetAction_Mod.Inst.Show();
            }
        }

        /// <summary>
        /// Mine unlock and refresh events update the collection tag, fleet changes rerun
        /// CheckFleetNum, and planet moves and map steps recheck the galaxy warp button.
        /// </summary>
        public void Awake()
        {
            InitEvents();
            EventCenter.Instance.MineSlotUnlock.AddListener(delegate(){
                CheckTagMineShip();
            });
            EventCenter.Instance.MineShipRefresh.AddListener(delegate(int slot)
            {
                CheckTagMineShip();
            });

            EventCenter.Instance.FleetActionChange.AddListener(delegate(P_FleetAction_common actionInfo)
            {
                CheckFleetNum();
            });

            EventCenter.Instance.MovePlanet.AddListener(delegate(int lastPos,P_MovePlanet newPos)
            {
                CheckFreeWarpToGalaxy();
            });            
            WorldUtils.Inst.RefreshMapStep(delegate(int data)
            {
                CheckFreeWarpToGalaxy();
            });

            // On the first switch into World after start or after a logout, the mission button is
            // built and energy refreshed; _initMission keeps this to once per login.
            EventCenter.Instance.SceneSwitch.AddListener((before, after) => {
                if (_initMission)
                {
                    if (after == "World")
                    { 
                        _initMission = false;
                        InitWorldMission();
                        RefreshSpecialEng();
                    }
                }
            });

            EventCenter.Instance.Logout.AddListener(()=>{
                _initMission = true;
            });
        }

        /// <summary>
        /// True until that first World entry; Logout sets it back so the next login runs it again.
        /// </summary>
        bool _initMission = true;
        void InitEvents()
        {
            EventCenter.Instance.SearchEnergy.AddListener(
                delegate (int newEng)
                {
                    _txtSpecialEng.text = string.Format(Lang.Get("{0} {1}"), Cfg.Item.GetItemName(ItemId.SearchEnergy), newEng);
                    // The effect flashes once energy is at or above the player's maximum.
                    _flashing.SetActive(newEng >= Uinfo.Instance.Player.Info.max_u_search_energy);
                }
            );
            EventCenter.Instance.UpdateGold.AddListener(RefreshGold);
            EventCenter.Instance.UpdateSoldierNum.AddListener(RefreshSoldierNum);
            EventCenter.Instance.OnIconUnlock.AddListener(
                delegate (int unlockId)
                {
                    
                }
            );
            
            EventCenter.Instance.PlayerLvUp.AddListener(
                delegate ()
                {
                    // Deferred: the next Update runs the guide check and clears the flag.
                    _checkBattleGuide = true;
                }
            );
        }

        void RefreshSoldierNum()
        {
            _textSoldierNum.text = Lang.Get("兵力") + " " + Singleton<SoldierInfo>.Instance.GetAllSoldierNum().ToString();
        }

        void RefreshGold()
        {
        }

        /// <summary>
        /// Builds the guide once from its prefab, parented beside the HUD. It receives
        /// CloseSceneMask and OpenSceneMask as callbacks, plus the player's league id and name.
        /// </summary>
        void CheckBattleGuideInit()
        {
            if (_battleGuide == null)
            {
                _battleGuide = UnityEngine.Object.Instantiate<GameObject>(JDResources.Load<GameObject>("SpaceBattle_Guide/PFB_SpaceBattleGuide")).GetComponent< _SpaceBattleGuide >();
                _battleGuide.transform.SetParent(this.UI.transform.parent);
                _battleGuide.InitParams(()=>{
                    CloseSceneMask();
                }, ()=> {
                   
                    OpenSceneMask();
                }, Uinfo.Instance.Player.Info.league_id, Uinfo.Instance.Player.Info.uname);
            }
        }

        /// <summary>
        /// The button is visible only when the server allowed it (value 1) and the player's current
        /// area has level 0; otherwise it is hidden.
        /// </summary>
        public void CheckFreeWarpToGalaxy()
        {
            if(_enableIntoMiddle == 1 && WorldConfig.GetAreaLevel(WorldPosition.GetPlayerAreaIndex()) == 0)
                _btnWarpToGalaxy.gameObject.SetActive(true);
            else
                _btnWarpToGalaxy.gameObject.SetActive(false);
        }        
        
        /// <summary>
        /// Async; the reply stores the permission and re-evaluates the button, and no error handler
        /// is passed.
        /// </summary>
        public void CheckFreeWarp()
        {
            Rpc.Send<int>("canFreeGotoMiddle", null, (int v) => {
                _enableIntoMiddle = v;
                CheckFreeWarpToGalaxy();
            }, null);
        }

        /// <summary>
        /// Order matters: the buff bar and buttons come from Init, and the canvas renders with the
        /// menu camera from GameSceneLoading.
        /// </summary>
        public override void Start()
        {
            _buffBar.Start();
            gameObject.GetComponent<UnityEngine.Canvas>().worldCamera = GameSceneLoading.Instance._menuCamera;
            CheckFreeWarp();
            InitButtons();
            RefreshGold();
            RefreshSoldierNum();
            EventCenter.Instance.SceneSwitch.AddListener((before, after) => {
                if (after == "World")
                {
                    if (_firstSwitchWorld)
                    {
                        _firstSwitchWorld = false;
                        CheckBattleGuideNeedDisplay();
                    }
                }
            });
            RefreshSpecialEng();
        }

        void RefreshSpecialEng()
        {
            _txtSpecialEng.text = string.Format(Lang.Get("{0} {1}"), Cfg.Item.GetItemName(ItemId.SearchEnergy), Uinfo.Instance.Player.Info.u_search_energy);
            _flashing.SetActive(Uinfo.Instance.Player.Info.u_search_energy >= Uinfo.Instance.Player.Info.max_u_search_energy);
        }

        /// <summary>
        /// Storing 1 under a key per user uid marks the guide as seen, so DisPlayBattleGuide will
        /// not auto-open it for that user again.
        /// </summary>
        void ShowBattleGuide()
        {
            CheckBattleGuideInit();
            _battleGuide.OnShow(1);
            PlayerPrefs.SetInt("DisplayBattleGuide" + User.Uid.ToString(), 1);
        }

        bool _firstSwitchWorld;
        RenderTexture _renderTexture;

        /// <summary>
        /// The 750x1334 temporary texture with a 16-bit depth buffer is allocated once and reused
        /// until CloseSceneMask. All mask cameras render into it and the mask image shows it.
        /// Setting the countdown to 2 makes Update deactivate the mask cameras after two updates;
        /// the texture keeps the last rendered image.
        /// </summary>
        public void OpenSceneMask()
        {
            if (_renderTexture == null)
            {
                var _RT = RenderTexture.GetTemporary(750, 1334, 16, 0);
                this._renderTexture = _RT;
                var Cameras = _cameraMask.GetComponentsInChildren<Camera>();
                for (int i = 0; i < Cameras.Length; ++i)
                {
                    Cameras[i].targetTexture = _RT;
                }
                _screenMask.material.mainTexture = _RT;
            }

            _cameraMask.SetActive(true);
            _cameraScreen.SetActive(false);
            _screenMask.gameObject.SetActive(true);
            _checkCloseMaskCamera = 2;
        }

        /// <summary>
        /// Undoes OpenSceneMask: releases the texture, detaches cameras and image from it, and
        /// restores the scene camera.
        /// </summary>
        public void CloseSceneMask()
        {
            if (_renderTexture != null)
            {
                RenderTexture.ReleaseTemporary(_renderTexture);
                _renderTexture = null;
                var Cameras = _cameraMask.GetComponentsInChildren<Camera>();
                for (int i = 0; i < Cameras.Length; ++i)
                {
                    Cameras[i].targetTexture = null;
                }
                _screenMask.material.mainTexture = null;
            }
            
            _cameraMask.SetActive(false);
            _cameraScreen.SetActive(true);
            _screenMask.gameObject.SetActive(false);
        }

        /// <summary>
        /// Always reveals the guide button, and auto-opens the guide only when this user's flag is
        /// still 0.
        /// </summary>
        void DisPlayBattleGuide()
        {
            int display = PlayerPrefs.GetInt("DisplayBattleGuide" + User.Uid.ToString(), 0);
            _btnBattleGuide.gameObject.SetActive(true);
            if (display == 0)
            {
                ShowBattleGuide();
            }
            _checkBattleGuide = false;
        }


        void CheckBattleGuideNeedDisplay()
        {
           
        }


        /// <summary>
        /// Set in Init to the UI group's object; Start reads its Canvas.
        /// </summary>
        public GameObject gameObject { get; private set; }

        /// <summary>
        /// A new mission is chosen only when none is active or the active one reports finished
        /// after Refresh. The single _worldMission object is reused for each new mission id.
        /// Finding one also rechecks free warp; finding none hides the button.
        /// </summary>
        void RefreshWorldMission()
        {
            if (_activedWorldMission == null || _activedWorldMission.Refresh().IsFinish())
            {
                var mission = Singleton<MissionInfo>.Instance.FindFirstWorldMission();
                if (mission != null)
                {
                    _activedWorldMission = _worldMission;
                    _activedWorldMission.SetMissionId(mission.tid);
                    _activedWorldMission.Refresh();
                    _btnWorldMission.gameObject.SetActive(true);
                    CheckFreeWarp();
                }
                else
                {
                    _activedWorldMission = null;
                    _btnWorldMission.gameObject.SetActive(false);
                }
            }
        }

        WorldMission _worldMission;

        /// <summary>
        /// Creates the mission view, binds its image, text and tag, and refreshes whenever the
        /// mission list changes.
        /// </summary>
        void InitWorldMission()
        {
            EventCenter.Instance.MissionRefresh.AddListener((P_MissionList _list) => {
                RefreshWorldMission();
            });
            _worldMission = new WorldMission();
            _worldMission.SetItem(_imgWorldMission, _txtWorldMission, _tagWorldMission);
            RefreshWorldMission();
        }


        bool _checkBattleGuide = false;
        /// <summary>
        /// Frames left before the mask cameras are turned off; 0 means idle.
        /// </summary>
        int _checkCloseMaskCamera;
        WorldMission _activedWorldMission;
        /// <summary>
        /// Each call ticks the energy tip, handles a pending guide check, counts down the mask
        /// camera and updates the active mission.
        /// </summary>
        public void Update()
        {
            if (_tip_SpecialEng != null)
            {
                _tip_SpecialEng.RefreshTime(false);
            }

            if (_checkBattleGuide)
            {
                CheckBattleGuideNeedDisplay();
                _checkBattleGuide = false;
            }

            if (_checkCloseMaskCamera > 0)
            {
                _checkCloseMaskCamera--;
                if (0 == _checkCloseMaskCamera)
                    _cameraMask.SetActive(false);
            }

            if (null != _activedWorldMission)
            {
                _activedWorldMission.OnUpdate();
            }
        }

        public override bool IsSceneUpdateWork
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Per-frame work arrives here and is forwarded to Update.
        /// </summary>
        public override void SceneUpdate()
        {
            Update();
        }
    }
}
