/*
 * Builds and drives the building layer of the main scene root and the moon scene root. On Start it
 * walks fixed child containers and turns each child whose name ends in three digits into a
 * position-keyed BuildingItem, a BuildingEntity model and a _BuildingUI with background, level,
 * icon and progress-bar pieces. It then activates the positions listed in the player's building
 * infos, paints tax icons on resource fields, and subscribes to EventCenter events and server
 * pushes. Each event is routed to the matching item, entity or UI by position. A position carries
 * its base in the thousands, so position / 1000 selects the base, and many lookups here rely on
 * that.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LitJson;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;


public class _BuildingManager
{
    /// <summary>
    /// Set only by CreateInstance and cleared by OnDestroy, so it is null before creation and after
    /// teardown.
    /// </summary>
    public static _BuildingManager Instance;

    [Tooltip("所有非资源田建筑")]
    private Transform _buildingRoot;

    private Transform _buildingRootMoon;

    [Tooltip("所有金属资源田")]
    private Transform _metalFields;

    [Tooltip("所有晶体资源田")]
    private Transform _crystalFields;

    [Tooltip("所有能源资源田")]
    private Transform _energyFields;

    [Tooltip("所有建筑UI的根节点")]
    private Transform _buildingUIRoot;
    
    private GameObject _shipAction;

    private Transform _bgRoot;
    private Transform _lvRoot;
    private Transform _lvUpIconRoot;
    private Transform _barRoot;

    /// <summary>
    /// The main scene root passed to the constructor; it is read-only, and InitRef resolves every
    /// main-scene container and the ship action button beneath it.
    /// </summary>
    private readonly Transform transform;
    /// <summary>
    /// The moon scene root; only its MainBuildings child is used, as the source of the per-base
    /// position copies built in InitBuildingItem.
    /// </summary>
    private readonly Transform transform_moon;

    /// <summary>
    /// Keyed by full position including the base offset (for example 5, 1005, 2005), so one scene
    /// object can appear here up to four times.
    /// </summary>
    private readonly Dictionary<int, BuildingItem> _buildings = new Dictionary<int, BuildingItem>(128);
    /// <summary>
    /// Keyed the same way as _buildings, one UI entry per position added by InitBuildingUi.
    /// </summary>
    private readonly Dictionary<int, _BuildingUI> _buildingUi = new Dictionary<int, _BuildingUI>(128);
    /// <summary>
    /// Keyed by the collapsed entity key from InitBuildingEntity, so every base copy of one moon
    /// object shares a single entity.
    /// </summary>
    private readonly Dictionary<int, BuildingEntity> _buildingEntities = new Dictionary<int, BuildingEntity>(128);

    /// <summary>
    /// These three counts are written only when the scene switches to City, where they take the
    /// child counts of the three field containers; until then they stay 0.
    /// </summary>
    public int MetalMineMaxCount;
    public int CrystalMineMaxCount;
    public int EnergyMineMaxCount;
    public _BuildingDetail MetalBuildingDetail;
    public _BuildingDetail CrystalBuildingDetail;
    public _BuildingDetail EnergyBuildingDetail;

    private const int ShipActionEnableLevel = 20;//飞船活动按钮等级显示条件
    
    /// <summary>
    /// Number of base offsets tried per moon object: positions +1000, +2000 and +3000.
    /// </summary>
    private readonly int TotalMoonCount = 3;

    /// <summary>
    /// The constructor only stores the roots and resolves references; no buildings exist until
    /// Start runs.
    /// </summary>
    public _BuildingManager(Transform transform, Transform transformMoon)
    {
        this.transform = transform;
        this.transform_moon = transformMoon;
        InitRef();
    }

    /// <summary>
    /// Each Find here expects that exact child path; a missing one leaves the field null, and the
    /// first use of that field fails.
    /// </summary>
    private void InitRef()
    {
        Transform scene = transform.Find("Scene");
        _buildingRoot = scene.Find("MainBuildings");
        _metalFields = scene.Find("MetalFields");
        _crystalFields = scene.Find("CrystalFields");
        _energyFields = scene.Find("EnergyFields");

        // UI containers are taken from the persistent city UI root, not from the scene roots, so
        // they live independently of the scene objects.
        _buildingUIRoot = SceneDontDestroyOnLoad.CityUIRoot.transform.Find("CityBuildingUI");
        _bgRoot = _buildingUIRoot.Find("BgRoot");
        _lvRoot = _buildingUIRoot.Find("LvRoot");
        _lvUpIconRoot = _buildingUIRoot.Find("LvUpIconRoot");
        _barRoot = _buildingUIRoot.Find("BarRoot");
        _shipAction = transform.Find<Transform>("ShipAction/PFB_Ship_action", true).gameObject;

        scene = transform_moon.Find("Scene");
        _buildingRootMoon = scene.Find("MainBuildings");
    }

    private Transform _tipRoot;

    /// <summary>
    /// This and the following root properties look up their child once and cache it; a null or
    /// destroyed result compares equal to null under Unity's rules, so the Find is retried on the
    /// next access.
    /// </summary>
    public Transform TipRoot
    {
        get
        {
            if (_tipRoot == null)
                _tipRoot = _buildingUIRoot.Find("TipRoot");
            return _tipRoot;
        }
    }

    private Transform _detailNameRoot;

    public Transform DetailNameRoot
    {
        get
        {
            if (_detailNameRoot == null)
                _detailNameRoot = _buildingUIRoot.Find("DetailNameRoot");
            return _detailNameRoot;
        }
    }

    private Transform _detailNameBgRoot;

    public Transform DetailNameBgRoot
    {
        get
        {
            if (_detailNameBgRoot == null)
                _detailNameBgRoot = _buildingUIRoot.Find("DetailNameBgRoot");
            return _detailNameBgRoot;
        }
    }

    private Transform _resTipRoot;

    public Transform ResTipRoot
    {
        get
        {
            if (_resTipRoot == null)
                _resTipRoot = _buildingUIRoot.Find("ResTipRoot");
            return _resTipRoot;
        }
    }

    private Transform _buildingEntryRoot;

    public Transform BuildingEntryRoot
    {
        get
        {
            if (_buildingEntryRoot == null)
                _buildingEntryRoot = _buildingUIRoot.Find("BuildingEntryRoot");
            return _buildingEntryRoot;
        }
    }

    private Transform _techHintRoot;

    public Transform TechHintRoot
    {
        get
        {
            if (_techHintRoot == null)
                _techHintRoot = _buildingUIRoot.Find("TechRoot");
            return _techHintRoot;
        }
    }

    private Transform _buildingLockRoot;

    public Transform BuildingLockRoot
    {
        get
        {
            if (_buildingLockRoot == null)
                _buildingLockRoot = _buildingUIRoot.Find("BuildingLockRoot");
            return _buildingLockRoot;
        }
    }

    private Transform _buildingLockNameBgRoot;

    public Transform BuildingLockNameBgRoot
    {
        get
        {
            if (_buildingLockNameBgRoot == null)
                _buildingLockNameBgRoot = _buildingUIRoot.Find("BuildingLockNameBgRoot");
            return _buildingLockNameBgRoot;
        }
    }

    private Transform _buildingLockNameRoot;

    public Transform BuildingLockNameRoot
    {
        get
        {
            if (_buildingLockNameRoot == null)
                _buildingLockNameRoot = _buildingUIRoot.Find("BuildingLockNameRoot");
            return _buildingLockNameRoot;
        }
    }

   public _BuildingEntry BuildingEntry { get; private set; }

    /// <summary>
    /// Must run before any scene switch, because the SceneSwitch handler calls BuildingEntry.Close.
    /// </summary>
    private void CreateBuildingEntry()
    {
        var go = Object.Instantiate(JDResources.Load<GameObject>("_BuildingEntry"),
            BuildingEntryRoot);
        BuildingEntry = go.gameObject.AddBehaviour<_BuildingEntry>();
    }

    /// <summary>
    /// Every direct child of the container is handed on; children whose names do not end in digits
    /// are filtered out by InitBuildingItem.
    /// </summary>
    private void AddToBuildingList(Transform fields, bool isMoon, bool isResField)
    {
        int len = fields.childCount;
        for (int i = 0; i < len; i++)
        {
            var go = fields.GetChild(i).gameObject;
            InitBuildingItem(go, isMoon, isResField);
        }
    }

    /// <summary>
    /// The position is parsed from the last three characters of the object name, for example a
    /// child named with suffix 005 gives 5. Names of fewer than three characters make Substring
    /// throw, and names whose suffix is not numeric are skipped. _buildings.Add throws if two
    /// objects produce the same position.
    /// </summary>
    private void InitBuildingItem(GameObject building, bool isMoon, bool isResField)
    {
        var buildingObj = building.gameObject;
        int id;
        if (!int.TryParse(buildingObj.name.Substring(buildingObj.name.Length - 3), out id))
            return;
        int buildingPos = id;
        int type = Cfg.Building.GetBuildingTypeByPos(buildingPos);
        // Main-scene objects map one-to-one to their parsed position, and the entity is created
        // before the item.
        if (!isMoon)
        {
            InitBuildingEntity(buildingObj, buildingPos);
            var item = new BuildingItem(buildingPos, type);
            InitBuildingUi(item);
            _buildings.Add(buildingPos, item);
            return;
        }

        // Each moon object is tried at three bases. For suffix 005 the loop checks 1005, 2005 and
        // 3005, and creates an item only where config has level-1 data for that position. The type
        // is still looked up from the unshifted position.
        for (int i = 0, len = TotalMoonCount; i < len; i++)
        {
            buildingPos += 1000;
            if (Cfg.Building.GetData(buildingPos, 1) != null)
            {
                var item = new BuildingItem(buildingPos, type);
                InitBuildingEntity(buildingObj, buildingPos);
                InitBuildingUi(item);
                _buildings.Add(buildingPos, item);
            }
        }
    }
    
    /// <summary>
    /// The four prefabs are loaded on every call, once per position. Each copy is parented to its
    /// own layer root with worldPositionStays false, so the prefab's local layout is kept.
    /// </summary>
    private void InitBuildingUi(BuildingItem item)
    {
        var uiLv = JDResources.Load<GameObject>("pfb_BuildingUILv");
        var uiBg = JDResources.Load<GameObject>("pfb_BuildingUIBg");
        var uiIcon = JDResources.Load<GameObject>("pfb_BuildingUIIcon");
        var uiBar = JDResources.Load<GameObject>("pfb_loadingProduceBar");

        int id = item.BuildingPos;
        // Registered in _buildingUi before its pieces are built, so the entry exists even while
        // the widgets are still being wired.
        var buildingUi = new _BuildingUI(item)
        {
            BuildingUiRoot = _buildingUIRoot
        };
        _buildingUi.Add(id, buildingUi);
        var goBg = Object.Instantiate(uiBg);
        goBg.transform.SetParent(_bgRoot, false);
        var imgBg = goBg.GetComponentInChildren<Image>();
        var goLv = Object.Instantiate(uiLv);
        goLv.transform.SetParent(_lvRoot, false);
        var txtLv = goLv.GetComponentInChildren<Text>();
        var goUpIcon = Object.Instantiate(uiIcon);
        goUpIcon.transform.SetParent(_lvUpIconRoot, false);
        var imgIcon = goUpIcon.GetComponentInChildren<Image>();
        buildingUi.InitBuildingLv(imgBg, imgIcon, txtLv);
        var goBar = Object.Instantiate(uiBar);
        goBar.transform.SetParent(_barRoot, false);
        // The progress bar is placed at the item's transform, and Start is called only after the
        // level widgets and bar are attached.
        buildingUi.progressBar = new BuildingProgressBar(goBar.transform, id, buildingUi);
        buildingUi.progressBar.SetPosition(item.transform);
        buildingUi.Start();
    }

    /// <summary>
    /// Positions of 1000 and above are collapsed to position % 1000 + 1000, so 1005, 2005 and 3005
    /// all map to key 1005. The ContainsKey check makes the first call for a moon object create the
    /// entity and the later base copies reuse it.
    /// </summary>
    private void InitBuildingEntity(GameObject root, int buildingPos)
    {
        int buildPos = buildingPos >= 1000 ? buildingPos % 1000 + 1000 : buildingPos;
        if (_buildingEntities.ContainsKey(buildPos))
            return;
        // Expects the clickable model at the first child of the first child of the building
        // object.
        var model = root.transform.GetChild(0).GetChild(0).gameObject;
        var clickable = model.AddComponent<_ModelClickable>();
        var entity = new BuildingEntity(model.transform, clickable, buildPos)
        {
            Root = root
        };
        // The root starts hidden; SetBuildingActive or the OnBuildingActive event shows the
        // positions the player has.
        root.SetActive(false);
        _buildingEntities.Add(buildPos, entity);
        entity.Start();
    }

    /// <summary>
    /// The order matters. All items must exist before SetBuildingActive and RefreshTaxIcon read
    /// _buildings, and listeners are attached last, so no event reaches a half-built dictionary.
    /// </summary>
    public void Start()
    {
        CreateBuildingEntry();
        AddToBuildingList(_buildingRoot, false, false);
        AddToBuildingList(_metalFields, false, true);
        AddToBuildingList(_crystalFields, false, true);
        AddToBuildingList(_energyFields, false, true);
        AddToBuildingList(_buildingRootMoon, true, false);

        SetBuildingActive();
        RefreshTaxIcon();
        InitEventListeners();
        UpdateShipActionEnable();
    }

    /// <summary>
    /// Only positions present in both the player's building infos and _buildings are shown; unknown
    /// server positions are ignored here.
    /// </summary>
    private void SetBuildingActive()
    {
        var buildingInfo = Uinfo.Instance.Building.Infos;

        for (int i = 0; i < buildingInfo.Count; i++)
        {
            var info = buildingInfo[i];
            if (_buildings.ContainsKey(info.building_pos)) {
                var item = _buildings[info.building_pos];
                item.Root.SetActive(true);
                item.OnSetActive(true);
                item.Start();
                }
            }
        }

    /// <summary>
    /// Only the static reference is cleared; the next CreateInstance then builds a fresh manager.
    /// </summary>
    public void OnDestroy()
    {
        Instance = null;
    }

    private void InitEventListeners()
    {
        var evCenter = EventCenter.Instance;
        evCenter.ConstructingStart.AddListener(OnConstructingStart);
        evCenter.ConstructingTimeUpdate.AddListener(OnConstructingTimeUpdate);
        evCenter.ConstructingTimeUp.AddListener(OnConstructingTimeUp);
        evCenter.ConstructingFinish.AddListener(OnConstructingFinish);
        evCenter.ProduceStart.AddListener(OnProduceStart);
        evCenter.ProduceTimeUpdate.AddListener(OnProduceTimeUpdate);
        evCenter.ProduceFinish.AddListener(OnProduceFinish);
        evCenter.ProduceDisappear.AddListener(OnProduceDisappear);
        evCenter.Harvest.AddListener(OnHarvest);
        evCenter.ChangeFreeState.AddListener(OnChangeFreeState);
        evCenter.UpdateTaxInfo.AddListener(RefreshTaxIcon);

        // Positions strictly between 100 and 500 also refresh the tax icons. FindBuildingItem
        // throws for a position that was never built.
        evCenter.OnBuildingActive.AddListener(pos =>
        {
            if (pos > 100 && pos < 500)
                RefreshTaxIcon();
            FindBuildingItem(pos).OnSetActive(true);
            if (PlatformWrap.IsOversea() && pos == 9)
            {
                //首个商店开启地事件
                PlatformSdk.GetInstance().AFLogEvent("af_mall_opened", "");
            }
        });

        // This is a second ConstructingFinish listener alongside OnConstructingFinish; it
        // refreshes tax icons only when the finished building type is 3 or lower.
        evCenter.ConstructingFinish.AddListener(info =>
        {
            if (info.building_type > 3) return;
            RefreshTaxIcon();
        });
        
        evCenter.PlayerLvUp.AddListener(UpdateShipActionEnable);

        evCenter.AddPushListener(2027, OnPushBuildingUnlock);
        evCenter.Push.AddListener(OnPushSpeedUpRefresh);
        evCenter.OnExpandMoudleUpdate.AddListener(OnExpandMoudleUpdate);

        // Scene names map to base ids 0 to 3, and any other scene name leaves all buildings
        // untouched. For City, every main building and field child is hidden and the three max
        // counts are recorded. For the other bases, every moon-root child is hidden. Each item is
        // then told whether its own base (position / 1000) is current, so 2005 is on base 2 and
        // counts as current only in Moon.
        evCenter.SceneSwitch.AddListener((oldScene, newScene) =>
        {
            int curBaseId;
            if (newScene == "City")
            {
                curBaseId = 0;
            }
            else if (newScene == "Asteroid")
            {
                curBaseId = 1;
            }
            else if (newScene == "Moon")
            {
                curBaseId = 2;
            }
            else if (newScene == "DeadStar")
            {
                curBaseId = 3;
            }
            else
            {
                return;
            }
            switch (curBaseId)
            {
                case 0:
                    for (int i = 0; i < _buildingRoot.childCount; i++)
                    {
                        _buildingRoot.GetChild(i).gameObject.SetActive(false);
                    }

                    this._metalFields.gameObject.SetActive(true);
                    this._crystalFields.gameObject.SetActive(true);
                    this._energyFields.gameObject.SetActive(true);
                    for (int i = 0; i < _metalFields.childCount; i++)
                    {
                        _metalFields.GetChild(i).gameObject.SetActive(false);
                    }
                    for (int i = 0; i < _crystalFields.childCount; i++)
                    {
                        _crystalFields.GetChild(i).gameObject.SetActive(false);
                    }
                    for (int i = 0; i < _energyFields.childCount; i++)
                    {
                        _energyFields.GetChild(i).gameObject.SetActive(false);
                    }
                    MetalMineMaxCount = this._metalFields.childCount;
                    CrystalMineMaxCount = this._crystalFields.childCount;
                    EnergyMineMaxCount = this._energyFields.childCount;
                    break;

                default:
                    for (int i = 0; i < _buildingRootMoon.childCount; i++)
                    {
                        _buildingRootMoon.GetChild(i).gameObject.SetActive(false);
                    }
                    break;
            }

            foreach (var item in _buildings.Values)
            {
                int buildingBaseId = item.BuildingPos / 1000;
                item.OnSwitchBase(buildingBaseId == curBaseId);
                if (buildingBaseId == curBaseId)
                {
                    // Only items on the current base with building type 21 to 23 recheck their
                    // free-production effect.
                    if (item.BuildingType >= 21 &&
                        item.BuildingType <= 23)
                    {
                        item.CheckProduceFreeEffect();
                    }
                }
            }
            // After the base switch, team and produce timers get an extra update, the building
            // entry is closed and the base board tag is shown.
            Singleton<BuildingTeamInfo>.Instance.ExtraUpdateTime();
            Singleton<ProduceManager>.Instance.ExtraUpdateTime();
            BuildingEntry.Close();
            _CityMenu.Instance.BaseBoradTag.Show();
        });


        evCenter.ProduceTeamExtend.AddListener(OnSoldierTeamExtend);
        evCenter.MainBuildingLimitUpdate.AddListener(OnMainBuildingLimitUpdate);
        evCenter.MissionRefresh.AddListener(OnMissionRefresh);
        evCenter.BuildingTeamUpdate.AddListener(OnBussinessTeamStatusRefresh);
        evCenter.BuyUseConstructTeam.AddListener(OnBussinessTeamStatusRefresh);
        evCenter.ConstructTeamTimeFinish.AddListener(OnBussinessTeamStatusRefresh);

        evCenter.UpdateBuildingDetailName.AddListener(OnUpdateBuildingName);
    }
    
    private void OnSoldierTeamExtend(int buildingPos)
    {
        FindBuildingItem(buildingPos).CheckProduceFreeEffect();
    }


    /// <summary>
    /// Each refresh call is asynchronous and the callback updates the progress-bar button
    /// afterward. Indexing _buildings[pos] inside a callback throws if that position was not built.
    /// </summary>
    private void OnPushSpeedUpRefresh(int opcode, string data)
    {
        switch (opcode)
        {
            case 2056://指挥部的PUSH
                Uinfo.Instance.BuildingTeam.Refresh(()=>
                {
                    foreach (var bd in _buildings.Values)
                    {
                        bd.BuildingUi.progressBar.SetButton();
                    }
                });
                break;
            case 2058://兵营的PUSH
                
                // pos is declared inside the loop, so each callback captures its own position
                // rather than the last one.
                for (int i = 0; i < Singleton<ProduceManager>.Instance.SoldierList.Count;i++)
                {
                    int pos = Uinfo.Instance.Produce.SoldierList[i].BuildingPos;
                    Uinfo.Instance.Produce.RefreshSoldier(() =>
                    {
                        _buildings[pos].BuildingUi.progressBar.SetButton();
                    });
                }
                break;
            case 2057://科技所的PUSH
                foreach (var tinfo in Singleton<ProduceManager>.Instance.TechList)
                {
                    int pos = tinfo.BuildingPos;
                    // Locked positions are skipped, so no refresh is requested for them.
                    if (!Uinfo.Instance.Building.IsBuildingUnlock(pos)) continue;
                    tinfo.Refresh(()=>
                    {
                        _buildings[pos].BuildingUi.progressBar.SetButton();
                    });
                }
                break;
            case 2110://医研所的PUSH
                Uinfo.Instance.Produce.CaptEquip.Refresh(()=>
                {
                    // This refresh always targets the fixed position 13.
                    _buildings[13].BuildingUi.progressBar.SetButton();
                });
                break;
        }
    }

    /// <summary>
    /// 建筑解锁推送，服务器会在建筑等级升级到最高，或提升改造馆，改造熔炉，侦察机使用，指挥官升级最高时推送
    /// </summary>
    /// <param name="opcode"></param>
    /// <param name="data"></param>
    private void OnPushBuildingUnlock(int opcode, string data)
    {
        // The push body is a JSON array of building infos. The singleton state is updated before
        // the broadcasts, so listeners already see the new unlock state.
        var json = JsonMapper.ToObject<List<P_BuildingInfo>>(data);
        if (json == null) return;
        Singleton<BuildingInfo>.Instance.OnPushBuildingUnlock(json);
        int length = json.Count;
        for (int i = 0; i < length; i++)
        {
            var info = json[i];
            // Unknown positions are skipped, and the entries after them are still broadcast.
            if (!_buildings.ContainsKey(info.building_pos)) continue;
            EventCenter.Instance.OnBuildingUnlock.Broadcast(info.building_pos);
            _buildings[info.building_pos].OnBuildingUnlock();
        }
    }

    /// <summary>
    /// Throws rather than returning null for an unknown position; use GetBuildingItem when absence
    /// is expected.
    /// </summary>
    public BuildingItem FindBuildingItem(int buildingPos)
    {
        BuildingItem item;
        _buildings.TryGetValue(buildingPos, out item);
        if (item == null)
        {
            throw new System.Exception("Can't find the buildingItem, buildingPos = " + buildingPos);
        }

        return item;
    }

    /// <summary>
    /// Uses the same collapsing as InitBuildingEntity, so any base copy of a moon object finds the
    /// shared entity. The dictionary indexer throws for an unknown key.
    /// </summary>
    public BuildingEntity FindBuildingEntity(int buildingPos)
    {
        int buildPos = buildingPos >= 1000 ? buildingPos % 1000 + 1000 : buildingPos;
        return _buildingEntities[buildPos];
    }

    public _BuildingUI FindBuildingUi(int buildingPos)
    {
        if (_buildingUi.ContainsKey(buildingPos))
        {
            return _buildingUi[buildingPos];
        }

        return null;
    }

    /// <summary>
    /// Every unlocked item refreshes its level display, not only the finished one. The toast and
    /// sound are played even when no item matches info.building_pos.
    /// </summary>
    private void OnConstructingFinish(P_BuildingTeamInfo info)
    {
        foreach (var item in _buildings.Values)
        {
            if (Singleton<BuildingInfo>.Instance.IsBuildingUnlock(item.BuildingPos))
            {
                item.BuildingUi.BuildingLv.RefreshBuildingLv();
                if (info.building_pos == item.BuildingPos) //这个判断可以兼容通过背包秒建筑的情况，那样牌堂就没这个info了
                {
                    item.OnConstructingFinish(info);
                }
            }
        }

        MessageManager.Show(Lang.Get("Lv.{0}{1}升级完成!"), info.building_level, Cfg.Building.GetBuildingName(info.building_pos));
        
        Game.Instance.AudioManager.PlaySound(AudioType.UI, UISounds.bigbutton_se);
    }

    private void OnChangeFreeState(P_BuildingTeamInfo info)
    {
        var item = FindBuildingItem(info.building_pos);
        item.OnConstructingFreeState(info.building_pos);
    }

    private void OnConstructingTimeUpdate(P_BuildingTeamInfo info)
    {
        var item = FindBuildingItem(info.building_pos);
        item.OnConstructingTimeUpdate(info);
    }

    /// <summary>
    /// The __isEndEffectPlayed__ flag is stored on the info object itself, so repeated time-up
    /// events for the same info hide the under-build effect only once.
    /// </summary>
    private void OnConstructingTimeUp(P_BuildingTeamInfo info)
    {
        //在建动效，倒计时结束时
        var item = FindBuildingEntity(info.building_pos);
        if (info.__isEndEffectPlayed__ == false)
        {
            info.__isEndEffectPlayed__ = true;
            item.HideUnderBuildEffect();
        }
    }


    /// <summary>
    /// Every unlocked item refreshes its level-up icon, because starting one construction can
    /// change what the others may start. The level text is refreshed too only while AutoBuilding is
    /// open.
    /// </summary>
    private void OnConstructingStart(P_BuildingTeamInfo info)
    {
        foreach (var item in _buildings.Values)
        {
            if (Singleton<BuildingInfo>.Instance.IsBuildingUnlock(item.BuildingPos))
            {
                var lv = item.BuildingUi.BuildingLv;
                lv.RefreshBuildingLvUpIcon();
                if (Singleton<AutoBuilding>.Instance.IsOpen())
                {
                    lv.RefreshBuildingLv();
                }
                if (info.building_pos == item.BuildingPos) //这个判断可以兼容通过背包秒建筑的情况，那样牌堂就没这个info了
                {
                    item.OnConstructingStart(info);
                }
            }
        }
    }

    private void OnMissionRefresh(P_MissionList missionList)
    {
        // The loop works on a copied list, so the dictionary can change during the calls without
        // breaking the loop.
        var cacheList = _buildingUi.Values.ToList();
        for (int i = 0, length = cacheList.Count; i < length; i++)
        {
            cacheList[i].OnMissionRefresh();
        }
    }

    private void OnBussinessTeamStatusRefresh()
    {
        var cacheList = _buildingUi.Values.ToList();
        for (int i = 0, length = cacheList.Count; i < length; i++)
        {
            cacheList[i].OnBussinessTeamStatusRefresh();
        }
    }

    /// <summary>
    /// Only UIs whose configured base type matches the current base receive the show or hide flag.
    /// </summary>
    private void OnUpdateBuildingName(bool isShow)
    {
        var cacheList = _buildingUi.Values.ToList();
        for (int i = 0, length = cacheList.Count; i < length; i++)
        {
            var buildingUI = cacheList[i];
            if (Cfg.Building.GetBaseTypeByPos(buildingUI.BuildingPos) == _GameSceneManager.Instance.GetCurrentBaseType())
            {
                buildingUI.OnUpdateBuildingName(isShow);
            }
        }
    }

    /// <summary>
    /// The max-level check runs before the next-level data lookup, so GetData(lv + 1) is only
    /// reached below the cap. Only buildings whose next level needs need_golditem above 0 refresh
    /// their icon.
    /// </summary>
    private void OnExpandMoudleUpdate()
    {
        foreach (var item in _buildings.Values)
        {
            int buildingPos = item.BuildingPos;
            if (Singleton<BuildingInfo>.Instance.IsBuildingUnlock(buildingPos))
            {
                int buildingLv = Singleton<BuildingInfo>.Instance.GetBuildingLv(item.BuildingPos);
                if (Cfg.Building.HaveLvUpFunction(buildingPos)
                    && !Cfg.Building.ReachMaxLv(buildingPos, buildingLv)
                    && Cfg.Building.GetData(buildingPos, buildingLv + 1).need_golditem > 0)
                {
                    item.BuildingUi.BuildingLv.RefreshBuildingLvUpIcon();
                }
            }
        }
    }

    private void OnMainBuildingLimitUpdate()
    {
        var cacheList = _buildingUi.Values.ToList();
        for (int i = 0, length = cacheList.Count; i < length; i++)
        {
            var ui = cacheList[i];
            // Only UIs with building type 10 refresh their level-up icon.
            if (ui.BuildingType == 10)
            { //指挥部
                ui.BuildingLv.RefreshBuildingLvUpIcon();
            }
        }
    }

    /// <summary>
    /// Each produce handler routes by pItem.building_pos through FindBuildingItem, which throws for
    /// unknown positions.
    /// </summary>
    private void OnProduceFinish(ProduceType type, P_ProduceItem pItem)
    {
        //把战术馆加工造成的事件排除(战术馆的进度条显示那边直接在逻辑管理里判断总是显示不再走这个接口。
        if (type == ProduceType.TacticByBuild || type == ProduceType.TacticByTech || type == ProduceType.TacticStudy)
            return;

        FindBuildingItem(pItem.building_pos).OnProduceFinish(type, pItem);
    }

    private void OnProduceDisappear(ProduceType type, P_ProduceItem pItem)
    {
        //把战术馆加工造成的事件排除(战术馆的进度条显示那边直接在逻辑管理里判断总是显示不再走这个接口。
        if (type == ProduceType.TacticByBuild || type == ProduceType.TacticByTech || type == ProduceType.TacticStudy)
            return;
        FindBuildingItem(pItem.building_pos).OnProduceDisappear(type, pItem);
    }

    private void OnProduceTimeUpdate(ProduceType type, P_ProduceItem pItem)
    {
        //把战术馆加工造成的事件排除(战术馆的进度条显示那边直接在逻辑管理里判断总是显示不再走这个接口。
        if (type == ProduceType.TacticByBuild || type == ProduceType.TacticByTech || type == ProduceType.TacticStudy)
            return;
        FindBuildingItem(pItem.building_pos).OnProduceTimeUpdate(type, pItem);
    }

    private void OnProduceStart(ProduceType type, P_ProduceItem pItem)
    {
        //把战术馆加工造成的事件排除(战术馆的进度条显示那边直接在逻辑管理里判断总是显示不再走这个接口。
        if (type == ProduceType.TacticByBuild || type == ProduceType.TacticByTech || type == ProduceType.TacticStudy)
            return;
        FindBuildingItem(pItem.building_pos).OnProduceStart(type, pItem);
    }

    private void OnHarvest(ProduceType type, P_ProduceItem pItem)
    {
        //把战术馆加工造成的事件排除(战术馆的进度条显示那边直接在逻辑管理里判断总是显示不再走这个接口。
        if (type == ProduceType.TacticByBuild || type == ProduceType.TacticByTech || type == ProduceType.TacticStudy)
            return;
        FindBuildingItem(pItem.building_pos).OnHarvest(type, pItem);
    }

    /// <summary>
    /// Only unlocked items are refreshed; locked ones keep their current state.
    /// </summary>
    public void RefreshBuildings()
    {
        foreach (var item in _buildings.Values)
        {
            if (Singleton<BuildingInfo>.Instance.IsBuildingUnlock(item.BuildingPos)) 
                item.OnBuildingRefresh();
        }
    }
    
    private void UpdateShipActionEnable()
    {
        // The button shows once the player level reaches ShipActionEnableLevel, and it is
        // re-evaluated on each PlayerLvUp event.
        _shipAction.SetActive(Uinfo.Instance.Player.Info.ulevel >= ShipActionEnableLevel);
    }

    /// <summary>
    /// Active items of types 1, 2 and 3 are split into three lists, each sorted by level from high
    /// to low, and the same free_count is applied to each list. At the maximum tax count every
    /// field shows Full. Otherwise the first (count - fields) entries show Full, entries up to
    /// count show Half and the rest are hidden. With 3 fields and count 4, index 0 is Full and 1
    /// and 2 are Half; with count 2, indices 0 and 1 are Half and 2 is hidden.
    /// </summary>
    private void RefreshTaxIcon()
    {
        var metalList = new List<BuildingItem>();
        var crystalList = new List<BuildingItem>();
        var energyList = new List<BuildingItem>();

        foreach (var item in _buildings.Values)
        {
            if (!Uinfo.Instance.Building.IsBuildingActive(item.BuildingPos))
                continue;
            if (item.BuildingType == 1)
                metalList.Add(item);
            else if (item.BuildingType == 2)
                crystalList.Add(item);
            else if(item.BuildingType == 3)
                energyList.Add(item);
        }
        
        metalList.Sort(ResFieldSortRule);
        crystalList.Sort(ResFieldSortRule);
        energyList.Sort(ResFieldSortRule);
        
        var tempList = metalList;
        int totalCount = tempList.Count;
        int curTaxCount = Uinfo.Instance.Res.TaxInfo.free_count;
        if (curTaxCount == Uinfo.Instance.Res.MaxTaxCount)
        {
            foreach (var item in tempList)
            {
                item.ShowResTipIcon(ResTipIconType.Full);
            }
        }
        else
        {
            int minTaxCount = curTaxCount > totalCount ? curTaxCount - totalCount : 0;
            for (int i = 0; i < totalCount; i++)
            {
                var item = tempList[i];
                if (i < minTaxCount)
                    item.ShowResTipIcon(ResTipIconType.Full);
                else if (i < curTaxCount)
                    item.ShowResTipIcon(ResTipIconType.Half);
                else
                    item.HideResTipIcon();
            }
        }

        tempList = crystalList;
        totalCount = tempList.Count;
        // The crystal and energy blocks repeat the metal logic, using minCount in place of
        // minTaxCount.
        int minCount = curTaxCount > totalCount ? curTaxCount - totalCount : 0;
        if (curTaxCount == Uinfo.Instance.Res.MaxTaxCount)
        {
            foreach (var item in tempList)
            {
                item.ShowResTipIcon(ResTipIconType.Full);
            }
        }
        else
        {
            for (int i = 0; i < totalCount; i++)
            {
                var item = tempList[i];
                if (i < minCount)
                    item.ShowResTipIcon(ResTipIconType.Full);
                else if (i < curTaxCount)
                    item.ShowResTipIcon(ResTipIconType.Half);
                else 
                    item.HideResTipIcon();
            }
        }
        
        tempList = energyList;
        totalCount = tempList.Count;
        minCount = curTaxCount > totalCount ? curTaxCount - totalCount : 0;
        if (curTaxCount == Uinfo.Instance.Res.MaxTaxCount)
        {
            foreach (var item in tempList)
            {
                item.ShowResTipIcon(ResTipIconType.Full);
            }
        }
        else
        {
            for (int i = 0; i < totalCount; i++)
            {
                var item = tempList[i];
                if (i < minCount)
                    item.ShowResTipIcon(ResTipIconType.Full);
                else if (i < curTaxCount)
                    item.ShowResTipIcon(ResTipIconType.Half);
                else 
                    item.HideResTipIcon();
            }
        }

    }

    

    /// <summary>
    /// Orders by descending level, so the highest fields receive Full icons first. Equal levels
    /// return 0, and List.Sort is not stable, so the order among equal-level fields is not fixed.
    /// </summary>
    private int ResFieldSortRule(BuildingItem a, BuildingItem b)
    {
        var aLv = Uinfo.Instance.Building.GetBuildingLv(a.BuildingPos);
        var bLv = Uinfo.Instance.Building.GetBuildingLv(b.BuildingPos);
        if (aLv > bLv)
            return -1;
        if (bLv > aLv)
            return 1;
        return 0;
    }


    /// <summary>
    /// A toTab of -1 is passed through unchanged to OnClick.
    /// </summary>
    public void OpenBuilding(int buildingPos, int toTab = -1)
    {
        FindBuildingItem(buildingPos).OnClick(toTab);
    }

    /// <summary>
    /// 建筑升级扇默认展开升级页
    /// </summary>
    /// <param name="buildingPos"></param>
    public void OpenBuildingLvUp(int buildingPos)
    {
        FindBuildingItem(buildingPos).OpenLvUpView();
    }

    public GameObject FindBuildingGameObject(int buildingPos)
    {
        var item = FindBuildingItem(buildingPos);
        return item.transform.gameObject;
    }

    /// <summary>
    /// 先不用特效，先用显示轮廓的方式
    /// </summary>
    /// <param name="buildingPos"></param>
    public void ShowClickableEffect(int buildingPos)
    {
        FindBuildingEntity(buildingPos).OnShowClickableEffect();
    }

    public void RemoveClickableEffect(int buildingPos)
    {
        FindBuildingEntity(buildingPos).OnRemoveClickableEffect();
    }

    /// <summary>
    /// Resource-field positions are collapsed to the first position of their hundred, so 213
    /// becomes 201, and the camera is found under that item's grandparent. The chain throws if
    /// either item is missing.
    /// </summary>
    public Camera FindBuildingRtCamera(int buildingPos)
    {
        BuildingItem item;
        if (Cfg.Building.IsResField(buildingPos))
        {
            item = FindBuildingItem(buildingPos / 100 * 100 + 1);
        }
        else
        {
            item = FindBuildingItem(buildingPos);
        }

        return item.transform.parent.parent.Find("RtCamera").GetComponent<Camera>();
    }

    /// <summary>
    /// A second call is ignored while an instance exists, so the roots from the first call stay in
    /// use.
    /// </summary>
    public static void CreateInstance(Transform transform, Transform transformMoon)
    {
        if (Instance == null)
        {
            Instance = new _BuildingManager(transform, transformMoon);
        }
    }
    
    /// <summary>
    /// The null-returning counterpart of FindBuildingItem.
    /// </summary>
    public BuildingItem GetBuildingItem(int buildingpos)
    {
        if (!_buildings.ContainsKey(buildingpos))
            return null;
        return _buildings[buildingpos];
    }

    /// <summary>
    /// Unlike GetBuildingItem, this throws for an unknown position.
    /// </summary>
    public void SetBuildingItemActive(int buildingPos, bool isActive)
    {
        _buildings[buildingPos].Root.gameObject.SetActive(isActive);
        _buildings[buildingPos].OnSetActive(isActive);
    }

    /// <summary>
    /// The UnlockData entry is read before the level check, so an unknown position throws even when
    /// the building is already unlocked. The condition string is split on ';' into groups and each
    /// group on ',' into checks. Any group whose checks all pass returns null; otherwise the first
    /// failing tip found is returned. For "1|10,2|5|3;3|100", meeting level 10 and building 5 at
    /// level 3, or finishing mission 100, unlocks. An empty string yields null.
    /// </summary>
    public string GetBuildingActiveTip(int buildingPos)
    {
        var buildingInfo = Singleton<BuildingInfo>.Instance.GetBuildingInfo(buildingPos, true);
        var unlockCondition = Cfg.Building.UnlockData[buildingPos].unlock_condition; //条件
        var unlockItem = Cfg.Building.UnlockData[buildingPos].unlock_item; //条件对应值

        if (buildingInfo.building_level > 0) return Lang.Get("建筑已解锁");

        string result = "";
        var andList = unlockCondition.Split(';');
        for (int i = 0, len = andList.Length; i < len; i++)
        {
            var orList = andList[i].Split(',');
            bool orResult = true;
            for (int j = 0, jLen = orList.Length; j < jLen; j++)
            {
                var tip = CheckBuildingActiveCondition(orList[j], unlockItem);
                if (tip != null)
                {
                    if (string.IsNullOrEmpty(result))
                        result = tip;
                    orResult = false;
                }
            }
            if (orResult)
                return null;
        }
        return result;
    }

    /// <summary>
    /// Each check is '|'-separated integers, with the first selecting the kind and the rest its
    /// arguments; int.Parse throws on any non-numeric part. A null result means the check passed.
    /// </summary>
    private string CheckBuildingActiveCondition(string condStr, string unlockItem)
    {
        if (string.IsNullOrEmpty(condStr))
            return null;

        int lv = Singleton<PlayerInfo>.Instance.Info.ulevel;
        var condList = condStr.Split('|').Select(int.Parse).ToList();

        switch (condList[0])
        {
            case 1:
                if (lv < condList[1])
                    return Lang.Get("需要指挥官{0}级解锁", condList[1]);
                else
                    return null;
            case 2:
                if (Singleton<BuildingInfo>.Instance.GetBuildingLv(condList[1]) < condList[2])
                    return Lang.Get("需要{0} {1}级解锁"
                        , Cfg.Building.GetBuildingName(condList[1]), condList[2]);
                else
                    return null;
            case 3:
                if (!Singleton<MissionInfo>.Instance.IsMissionFinished(condList[1])) 
                    return Lang.Get("需要完成任务{0}", Cfg.Mission.GetName(condList[1]));
                else
                    return null;
            // When the item is short and is mapped to rebel ids, the first rebel id is returned as
            // text instead of a message, and GetBuildingActiveTip may pass it on as its result.
            case 4:
                var rebelId = condList[1];
                if (!Singleton<StageInfo>.Instance.IsRebelUnlock(rebelId))
                    return Lang.Get("需要通关叛军{0}", Cfg.Rebel.GetRebelDugeonName(rebelId));
                else
                    return null;
            case 5:
                var itemId = condList[1];
                var itemNumEnough = condList[2];
                if (Singleton<BagInfo>.Instance.GetItemCount(itemId) < itemNumEnough)
                {
                    if (!Cfg.Rebel.RewardToRebelId.ContainsKey(itemId))
                    {
                        return Lang.Get("需要{0}*{1}解锁", Cfg.Item.GetItemName(itemId), itemNumEnough);
                    }
                    else
                    {
                        var rebelIds = Cfg.Rebel.RewardToRebelId[itemId];
                        if (rebelIds == null || rebelIds.Count == 0)
                        {
                            return Lang.Get("需要{0}*{1}解锁", Cfg.Item.GetItemName(itemId), itemNumEnough);
                        }
                        return rebelIds[0].ToString();

                    }
                }       
                else
                    return null;
            case 7:
                var chapterId = condList[1];
                if (!Singleton<MissionInfo>.Instance.IsChapterFinish(chapterId))
                {
                    var baseName = Cfg.Chapter.GetChapterData(chapterId).type == 1 ? Lang.Get("基地") : Lang.Get("死星");
            
                    var name = Cfg.Chapter.GetChapterData(chapterId).name;
            
                    return Lang.Get("需要完成主线{0}章节 {1}", baseName, name);
                }
                else
                    return null;
            // Passes when the required map step is at or below the current step.
            case 8:
                var tLv = WorldUtils.Inst.GetMapStep();
                if (condList[1] > tLv)
                {
                    return Lang.Get("首个赛季开启后才可激活");
                }
                else
                    return null;
            case 102:
                //传奇海盗解锁特殊处理
                var pirateCount = condList[1];
                if (pirateCount > Singleton<BuildingInfo>.Instance.LegendPirateRefreshCount)
                {
                    return Lang.Get("刷出传奇海盗{0}次解锁", pirateCount);
                }
                else
                    return null;
                
            // Any condition kind not listed here throws, so a new kind in config needs a case
            // here.
            default:
                throw new AccessViolationException("cannot find unlock condition, condition id = " + condList[0]);
        }

    }

    /// <summary>
    /// The base is taken from the position (key / 1000), unlike HaveBuildingCanConstruct, which
    /// asks config for the base type.
    /// </summary>
    public bool HaveBuildingCanLvUp(int selectBaseId)
    {
        foreach (var item in _buildings)
        {
            //是否在当前地图
            int buildingBaseId = item.Key / 1000;
            if (selectBaseId != buildingBaseId)
                continue;

            if (CanConstruct(item.Key))
                return true;
        }

        return false;
    }

    /// <summary>
    /// Divides the configured time by one plus the current base's time buff and truncates; 600 with
    /// a buff of 0.2 gives 500.
    /// </summary>
    public int GetBuildingNeedTime(int buildingPos, int lv)
    {
        float buffVal = Singleton<BuffInfo>.Instance.GetBaseBuilingTime(_GameSceneManager.Instance.GetCurrentBaseType());
        return (int)(Cfg.Building.GetData(buildingPos, lv).need_time / (1.0f + buffVal));
    }

    /// <summary>
    /// 建筑是否可以升级(不包括资源判断, 等级上限判断)
    /// </summary>
    /// <param name="buildingPos"></param>
    /// <returns></returns>
    public bool CanConstruct(int buildingPos)
    {
        if (!Cfg.Building.HaveLvUpFunction(buildingPos))
            return false;
        
        if (!Singleton<BuildingInfo>.Instance.IsBuildingActive(buildingPos))
            return false;

        if (!Singleton<BuildingInfo>.Instance.IsBuildingLvUpLimitEnough(buildingPos))
            return false;

        return true;
    }
    public bool HaveBuildingCanConstruct(BaseType baseType)
    {
        foreach (var item in _buildings)
        {
            var buildingPos = item.Key;
            if (Cfg.Building.GetBaseTypeByPos(buildingPos) != baseType)
                continue;

            if (CanConstruct(buildingPos))
                return true;
        }

        return false;
    }

    /// <summary>
    /// Requires position 10 at level 6 or higher. A missing next-level entry, as at max level,
    /// returns false. The buffed time is then compared with the VIP free build time, truncated to
    /// int; 600 with a buff of 0.5 gives 400, so a free time of 300 returns false.
    /// </summary>
    public bool CanBuildingOneClickLvUp(int buildingPos)
    {
        if (Singleton<BuildingInfo>.Instance.GetBuildingLv(10) < 6)
            return false;

        int buildingLv = Singleton<BuildingInfo>.Instance.GetBuildingLv(buildingPos);
        var lvData = Cfg.Building.GetData(buildingPos, buildingLv + 1);
        if (lvData == null)
            return false;
        
        float needTime = lvData.need_time / (1.0f + Singleton<BuffInfo>.Instance.GetBaseBuilingTime(_GameSceneManager.Instance.GetCurrentBaseType()));
        //判断所需时间是否满足VIP1最大建造时间 
        if ((int)Singleton<VipShopInfo>.Instance.GetCurrentVipBuildFreeTime() >= needTime)
            return true;
        return false;
    }


    /// <summary>
    /// A null info is ignored; otherwise the callback is handed to the shared entity of that
    /// position.
    /// </summary>
    public void DoAfterBuildEndEffect(P_BuildingTeamInfo btinfo, Action callback)
    {
        if (btinfo == null) return;
        var item = FindBuildingEntity(btinfo.building_pos);
        item.DoAfterHideUnderBuildEffect(btinfo, callback);

    }
    
}
