/*
 * Manages the overlay widgets of one building slot: progress bar, bubble tip, resource tip, name
 * plate, lock icon and level icon, creating most prefab instances lazily under roots held by
 * _BuildingManager. The constructor only copies type and position from the BuildingItem; Start
 * needs progressBar and BuildingLv already assigned, since it places the progress bar, creates the
 * bubble tip, measures the mesh and refreshes lock state. Production and construction handlers
 * mostly ignore events for other positions and drive progressBar, with _hasUpdate letting
 * SetButton run once per run of time updates until a finish clears it. OnSwitchBase pushes CanShow
 * to each widget that exists.
 */
using UnityEngine;
using UnityEngine.UI;

public class _BuildingUI
{
    /// <summary>
    /// Not created in this class; Start, SetBuildingBoxPos and the produce and construct handlers
    /// all use it directly, so it must be assigned before they run.
    /// </summary>
    public BuildingProgressBar progressBar;
    public _resTipIcon ResTip;
    public _bubbleTipIcon BubbleTip;
    public Transform BuildingUiRoot;    //建筑UI根节点
    public _BuildingDetail BuildingDetail;  //名字牌
    public _BuildingLock BuildingLock;  //锁定图标
    public _buildingLv BuildingLv;  //等级icon

    /// <summary>
    /// Backing field for Entity; ShowLockIcon reads it directly, so it relies on Entity having been
    /// read first, which Start does before UpdateLockIcon runs.
    /// </summary>
    private BuildingEntity _entity;

    public BuildingEntity Entity
    {
        get
        {
            // Looks the entity up by position on first access and caches it; a null result is not
            // cached, so the lookup repeats on the next access.
            return _entity ?? (_entity = _BuildingManager.Instance.FindBuildingEntity(BuildingPos));
        }
    }

    public Vector3 TipsPos { get; private set; }    //tips相对于建筑的Position
    public bool CanShow { get; private set; }   //当前位置建筑是否能被显示

    public int BuildingType;
    public int BuildingPos;

    private readonly BuildingItem _buildingItem;
    private Vector3 _uiSacle;
    private float _meshHalfHeight;//初始化建筑的Mesh一半的高度
    /// <summary>
    /// Set after the first time update calls SetButton and cleared by finish, disappear and
    /// construct-finish, so the buttons are set once per production or construction run.
    /// </summary>
    private bool _hasUpdate;
    private Camera _mainCamera;

    public _BuildingUI(BuildingItem item)
    {
        _buildingItem = item;
        BuildingType = item.BuildingType;
        BuildingPos = item.BuildingPos;
        // Positions of 1000 or more start hidden; OnSwitchBase can change the flag later.
        CanShow = BuildingPos < 1000;
    }

    public void Start()
    {
        _uiSacle = Vector3.one;
        // A uniform 0.09 scale used for the lock icon pieces and for non-resource name plates.
        _uiSacle *= 0.09f;

        SetBuildingBoxPos(Entity.TipPos);
        GetBubbleTip(true).InitTipListeners();

        // Half the mesh height, e.g. bounds height 8 gives 4; without a MeshRenderer it stays 0
        // and the height offsets in the icon builders are skipped.
        MeshRenderer mr = Entity.transform.GetComponent<MeshRenderer>();
        if(mr != null)
        {
            _meshHalfHeight = mr.bounds.size.y / 2;
        }

        // Runs after the mesh is measured because ShowLockIcon uses _meshHalfHeight for its
        // offsets.
        RefreshUnlockState();
    }

    public void RefreshUnlockState()
    {
        BuildingLv.RefreshBuildingLv();
        UpdateLockIcon();        
    }

    public void SetBuildingBoxPos(Vector3 tipPos)
    {
        TipsPos = tipPos;
        // Only the progress bar is moved; a bubble or resource tip that already exists keeps the
        // position it got when created.
        progressBar.SetBuildingBoxPos(TipsPos);
    }

    public void OnUpdateBuildingName(bool isShow)
    {
        if (isShow) {
            ShowDetailNameIcon();
        } else {
            RemoveDetailNameIcon();
        }
    }

    public void OnMissionRefresh()
    {
        BuildingLv.RefreshBuildingLvUpIcon();
    }

    public void OnBussinessTeamStatusRefresh()
    {
        BuildingLv.RefreshBuildingLvUpIcon();
    }

    /// <summary>
    /// 初始化建筑等级信息
    /// </summary>
    public void InitBuildingLv(Image bg, Image icon, Text textLv)
    {
        if (BuildingLv == null) {
            BuildingLv = new _buildingLv();
        }

        BuildingLv.Bg = bg;
        BuildingLv.Icon = icon;
        BuildingLv.TextLv = textLv;
        // Reuses an existing level object and only rebinds its images and text, so calling this
        // again just replaces the references.
        BuildingLv.Init(BuildingPos);
    }

    private void ShowDetailNameIcon()
    {
        if (null == _BuildingManager.Instance) {
            return;
        }
        // Types above 3 show a name plate only once the building is active; types 1 to 3 skip this
        // check.
        if (BuildingType > 3 && !Singleton<BuildingInfo>.Instance.IsBuildingActive(BuildingPos)) {
            return;
        }
        if (!CanShow) {
            return;
        }

        // Hides every UI child except the name plate roots and TechRoot so the name plate stands
        // alone.
        int max = (BuildingUiRoot).transform.childCount;
        for (int i = 0; i < max; i++) {
            Transform t = (BuildingUiRoot).transform.GetChild(i);
            if (t.name != "DetailNameRoot" && t.name != "DetailNameBgRoot" && t.name != "TechRoot") {
                t.gameObject.SetActive(false);
            }
        }

        if (BuildingLock != null) {
            BuildingLock.SetVisible(false);
        }

        // A plate built earlier for this building is just replayed rather than rebuilt.
        if (BuildingDetail != null) {
            BuildingDetail.DoNameTweenStart();
            return;
        }

        //只有资源建筑才有
        if (BuildingType <= 3) {

            //如果存在复用
            if (BuildingType == 1 && _BuildingManager.Instance.MetalBuildingDetail != null) {
                // Types 1 to 3 share one plate per type stored on the manager; when another
                // building of the same type made it, that plate is replayed and this instance's
                // BuildingDetail stays null, so this branch repeats on every show.
                _BuildingManager.Instance.MetalBuildingDetail.DoNameTweenStart();
                return;
            } else if (BuildingType == 2 && _BuildingManager.Instance.CrystalBuildingDetail != null) {
                _BuildingManager.Instance.CrystalBuildingDetail.DoNameTweenStart();
                return;
            } else if (BuildingType == 3 && _BuildingManager.Instance.EnergyBuildingDetail != null) {
                _BuildingManager.Instance.EnergyBuildingDetail.DoNameTweenStart();
                return;
            }

            //因为这3种类型建筑不是很确定显示到哪里去，所以需要复用
            GameObject go = JDBehaviour.Instantiate(JDResources.Load<GameObject>("pfb_BuildingDetailName"),
                _BuildingManager.Instance.DetailNameRoot);
            go.transform.rotation = Quaternion.Euler(new Vector3(35, -35, 0));

            GameObject goBg = JDBehaviour.Instantiate(JDResources.Load<GameObject>("pfb_BuildingDetailBg"),
                _BuildingManager.Instance.DetailNameBgRoot);
            goBg.transform.rotation = Quaternion.Euler(new Vector3(35, -35, 0));

            // Lifts both layers by half the mesh height; for types 1 to 3 the world positions set
            // below overwrite this.
            if (_meshHalfHeight > 0f) {
                go.transform.localPosition = new Vector3(0, _meshHalfHeight, 0f);
                goBg.transform.localPosition = new Vector3(0, _meshHalfHeight, 0f);
            }

            var scacle = Vector3.one;
            scacle *= 0.09f;
            go.transform.localScale = scacle;
            goBg.transform.localScale = scacle;

            // UpdateUI fills the plate for this position before it is stored and positioned.
            var bd = new _BuildingDetail(go.transform, goBg.transform, BuildingPos);
            bd.UpdateUI(BuildingPos);
            BuildingDetail = bd;

            var rectNameBgGo = go.GetComponent<RectTransform>();
            var rectBgGo = goBg.GetComponent<RectTransform>();

            var buildGo = Entity.Root;

            // Fixed world offsets from the parent of the entity root, one per resource type; the
            // plate is then registered on the manager so later buildings of the same type reuse
            // it. A type at or below 0 matches none of these branches, keeping the mesh-height
            // offset and never being shared.
            if (BuildingType == 1) {
                rectNameBgGo.position = buildGo.transform.parent.position + new Vector3(35, -7, -130);
                rectBgGo.position = buildGo.transform.parent.position + new Vector3(35, -7, -130);
                _BuildingManager.Instance.MetalBuildingDetail = bd;

            } else if (BuildingType == 2) {
                rectNameBgGo.position = buildGo.transform.parent.position + new Vector3(0, -7, -140);
                rectBgGo.position = buildGo.transform.parent.position + new Vector3(0, -7, -140);
                _BuildingManager.Instance.CrystalBuildingDetail = bd;
            } else if (BuildingType == 3) {
                rectNameBgGo.position = buildGo.transform.parent.position + new Vector3(-25, -5, -154);
                rectBgGo.position = buildGo.transform.parent.position + new Vector3(-25, -5, -154);
                _BuildingManager.Instance.EnergyBuildingDetail = bd;
            }

            bd.DoNameTweenStart();

        } else {

            // Non-resource buildings each get their own plate, scaled by _uiSacle and not shared
            // through the manager.
            GameObject go = JDBehaviour.Instantiate(JDResources.Load<GameObject>("pfb_BuildingDetailName"),
                _BuildingManager.Instance.DetailNameRoot);
            go.transform.rotation = Quaternion.Euler(new Vector3(35, -35, 0));

            GameObject goBg = JDBehaviour.Instantiate(JDResources.Load<GameObject>("pfb_BuildingDetailBg"),
                _BuildingManager.Instance.DetailNameBgRoot);
            goBg.transform.rotation = Quaternion.Euler(new Vector3(35, -35, 0));

            var bd = new _BuildingDetail(go.transform, goBg.transform, BuildingPos);
            bd.UpdateUI(BuildingPos);
            BuildingDetail = bd;

            var buildGo = Entity.Root;

            var scacle = _uiSacle;
            go.transform.localScale = scacle;
            goBg.transform.localScale = scacle;

            // Both layers start at the entity root's world position, which AdaptPosition then
            // works from.
            go.transform.position = buildGo.transform.position;
            goBg.transform.position = buildGo.transform.position;
            BuildingDetail.AdaptPosition(); //该函数和上面两句的调用不能颠倒顺序

            bd.DoNameTweenStart();
        }
    }

    private void RemoveDetailNameIcon()
    {
        if (BuildingUiRoot != null) {
            // Restores every child except the two name plate roots, so TechRoot is re-enabled here
            // as well.
            int max = (BuildingUiRoot).transform.childCount;
            for (int i = 0; i < max; i++)
            {
                Transform t = (BuildingUiRoot).transform.GetChild(i);
                if (t.name != "DetailNameRoot" && t.name != "DetailNameBgRoot") {
                    t.gameObject.SetActive(true);
                }
            }
        }

        if (BuildingLock != null) {
            BuildingLock.SetVisible(true);
        }

        if (null!= BuildingDetail) {
            // The plate is only tweened out and kept, so the next show replays it instead of
            // instantiating again.
            BuildingDetail.DoNameTweenEnd();
        }
        
    }

    public void ShowLockIcon()
    {
        // An existing lock is shown again; a new one is built only when none exists.
        if (BuildingLock != null) {
            BuildingLock.SetVisible(true);
            return;
        }

        GameObject goLockIcon = JDResources.Load<GameObject>("pfb_BuildingLock");
        GameObject goNameBG = JDResources.Load<GameObject>("pfb_BuildingLockNameBg");
        GameObject goName = JDResources.Load<GameObject>("pfb_BuildingLockName");

        // The icon, name background and name go under three separate manager roots but share the
        // entity position and the same tilted rotation.
        GameObject goLockObj = JDBehaviour.Instantiate(goLockIcon, _BuildingManager.Instance.BuildingLockRoot);
        GameObject goNameBGObj = JDBehaviour.Instantiate(goNameBG, _BuildingManager.Instance.BuildingLockNameBgRoot);
        GameObject goNameObj = JDBehaviour.Instantiate(goName, _BuildingManager.Instance.BuildingLockNameRoot);

        goLockObj.transform.position = _entity.transform.position;
        goNameBGObj.transform.position = _entity.transform.position;
        goNameObj.transform.position = _entity.transform.position;

        goLockObj.transform.rotation = Quaternion.Euler(new Vector3(35, -35, 0));
        goNameBGObj.transform.rotation = Quaternion.Euler(new Vector3(35, -35, 0));
        goNameObj.transform.rotation = Quaternion.Euler(new Vector3(35, -35, 0));

        // The icon's child sits at half the mesh height; the name layers use half height times 10
        // plus 45, e.g. half height 4 gives 4 and 85.
        if (_meshHalfHeight > 0f) {
            goLockObj.transform.GetChild(0).localPosition = new Vector3(0, _meshHalfHeight, 0f);
            goNameBGObj.transform.GetChild(0).transform.localPosition = new Vector3(0f, _meshHalfHeight * 10f + 45f, 0f);
            goNameObj.transform.GetChild(0).transform.localPosition = new Vector3(0f, _meshHalfHeight * 10f + 45f, 0f);
        }

        var scacle = _uiSacle;
        goLockObj.transform.localScale = scacle;
        goNameBGObj.transform.localScale = scacle;
        goNameObj.transform.localScale = scacle;

        // InitUi fills the lock for this position, and the instance is kept so later calls only
        // toggle visibility.
        var bc = new _BuildingLock(goLockObj.transform, goNameBGObj.transform, goNameObj.transform);
        bc.InitUi(BuildingPos);
        BuildingLock = bc;
        BuildingLock.SetVisible(true);
    }

    public void RemoveLockIcon()
    {
        if (BuildingLock != null) {
            // Clearing the reference makes the next ShowLockIcon build a fresh lock.
            BuildingLock.Remove();
            BuildingLock = null;
        }
    }

    public void UpdateLockIcon()
    {
        // An active building loses its lock; an unlocked but inactive one shows it; otherwise the
        // lock is left as it is.
        if (Singleton<BuildingInfo>.Instance.IsBuildingActive(BuildingPos)) {
            RemoveLockIcon();
            return;
        }

        if (Singleton<BuildingInfo>.Instance.IsBuildingUnlock(BuildingPos)) {
            ShowLockIcon();
        }
    }

    public _bubbleTipIcon GetBubbleTip( bool createIfNot = false)
    {
        // Created only on request; the new tip is placed at TipsPos once, at creation.
        if (BubbleTip == null && createIfNot)
        {
            var go = JDBehaviour.Instantiate(JDResources.Load<GameObject>("pfb_BuildingTip"), _BuildingManager.Instance.TipRoot);
            BubbleTip = new _bubbleTipIcon(go.transform, _buildingItem);
            BubbleTip.SetPosition(TipsPos);
        }
        return BubbleTip;
    }

    /// <summary>
    /// 是否有气泡
    /// </summary>
    public bool IsTipShow()
    {
        var bt = GetBubbleTip(false);
        // Returns false when no tip exists, without creating one.
        if (null == bt || !bt.IsTipShow()) {
            return false;
        }

        return true;
    }

    public void HideBubbleTip()
    {
        if (BubbleTip != null) {
            // Does nothing when no tip was created.
            BubbleTip.Hide(false);
        }
    }

    /// <summary>
    /// 获取资源绑定队列信息图标
    /// </summary>
    public _resTipIcon GetResTip( bool createIfNot)
    {
        // Only types 1 to 3 have a resource tip; other types always get null, even with
        // createIfNot true.
        if (BuildingType > 3) {
            return null;
        }

        if (ResTip == null && createIfNot)
        {
            // The prefab name ends with the type, e.g. type 2 loads "pfb_BuildingResTip2"; the tip
            // starts at TipsPos and with the current CanShow.
            var tf = JDBehaviour.Instantiate(
                JDResources.Load<GameObject>("pfb_BuildingResTip" + BuildingType.ToString()), _BuildingManager.Instance.ResTipRoot).transform;
            tf.position = TipsPos;

            ResTip = new _resTipIcon(tf, BuildingPos,CanShow);
            ResTip.SetCallback(()=> {
                _BuildingManager.Instance.OpenBuilding(10, 0);
            });
        }
        return ResTip;
    }

    /// <summary>
    /// 创建或显示出队列信息图标
    /// </summary>
    public void ShowResTipIcon(ResTipIconType iconid)
    {
        // 30级开放
        if (Singleton<PlayerInfo>.Instance.Info.ulevel < 30) {
            return;
        }
        // Creates the tip on first use and then shows the requested icon.
        GetResTip(true).Show(iconid);
    }

    /// <summary>
    /// 隐藏队列信息图标 或者完全销毁该信息
    /// </summary>
    public void HideResTipIcon(bool active = false)
    {
        // Hides only an existing tip, passing active through, and never creates one.
        var tip = GetResTip(false);
        if (tip != null)
        {
            tip.Hide(active);
        }
    }

    internal void OnProduceStart(ProduceType type, P_ProduceItem itemInfo)
    {
        // Events for other positions are ignored; other produce types map one to one to a progress
        // bar type, and any unlisted type is dropped.
        if (itemInfo.building_pos != BuildingPos) {
            return;
        }
        ProgressBarType key;
        if (type == ProduceType.Mat) {
            key = ProgressBarType.Mat;

        } else if (type == ProduceType.Tech) {
            key = ProgressBarType.Tech;

        } else if (type == ProduceType.Soldier) {
            key = ProgressBarType.Soldier;

        } else if (type == ProduceType.CaptEquip) {
            key = ProgressBarType.CaptEquip;

        } else {
            return;
        }

        // The bar starts only when BuildingTeamInfo has an entry for this position.
        if (Singleton<BuildingTeamInfo>.Instance.GetInfo(BuildingPos) != null) {
            progressBar.SetProgressTime(itemInfo, key);
            progressBar.SetButton();
        }
    }

    internal void OnProduceTimeUpdate(ProduceType type, P_ProduceItem itemInfo)
    {
        if (itemInfo.building_pos != BuildingPos) {
            return;
        }

        // While a bubble tip is showing the level icon is hidden and the bar is not updated for
        // this tick.
        if (BubbleTip != null && BubbleTip.IsTipShow()) {
            BuildingLv.SetVisible(false);
            return;
        }

        ProgressBarType key;
        if (type == ProduceType.Mat) {
            key = ProgressBarType.Mat;

        } else if (type == ProduceType.Tech) {
            key = ProgressBarType.Tech;

        } else if (type == ProduceType.Soldier) {
            key = ProgressBarType.Soldier;

        } else if (type == ProduceType.CaptEquip) {
            key = ProgressBarType.CaptEquip;

        } else {
            return;
        }

        // The time is applied on every tick, but SetButton only on the first one because of
        // _hasUpdate.
        progressBar.SetProgressTime(itemInfo, key);
        if (!_hasUpdate) {
            progressBar.SetButton(itemInfo.building_pos);
            _hasUpdate = true;
        }
    }

    internal void OnProduceFinish(ProduceType type, P_ProduceItem itemInfo)
    {
        if (itemInfo.building_pos != BuildingPos) {
            return;
        }
        // Clearing the flag lets the next run's first time update set the buttons again.
        _hasUpdate = false;
        progressBar.SetProgressFinish(this);
    }

    internal void OnProduceDisappear(ProduceType type, P_ProduceItem itemInfo)
    {
        if (itemInfo.building_pos != BuildingPos) {
            return;
        }
        // Handled like a finish: flag reset and bar closed.
        _hasUpdate = false;
        progressBar.SetProgressFinish(this);
    }

    internal void OnConstructingStart(P_BuildingTeamInfo info)
    {
        // Runs before the position check, so every building's level icon refreshes when any
        // construction starts.
        BuildingLv.RefreshBuildingLv();
        if (info.building_pos != BuildingPos) {
            return;
        }
        progressBar.SetPosition(Entity.transform);
        progressBar.SetProgressTime(info);
        progressBar.SetButton(info.building_pos);
    }

    internal void OnConstructingFinish(P_BuildingTeamInfo info)
    {
        BuildingLv.RefreshBuildingLv();
        if (info.building_pos != BuildingPos) {
            return;
        }
        // Stores the new level before the bar is reset so later reads see it.
        Singleton<BuildingInfo>.Instance.SetBuildingLv(BuildingPos, info.building_level);
        progressBar.HideConstructSpeedUpBtn(false);
        progressBar.SetButton(info.building_pos);
        progressBar.SetProgressFinish(this);
        _hasUpdate = false;
    }

    internal void OnConstructingFreeState(int buildingPos)
    {
        if (buildingPos != BuildingPos) {
            return;
        }
        progressBar.SetButton(buildingPos);
    }

    internal void OnConstructingTimeUpdate(P_BuildingTeamInfo info)
    {
        // When a bubble tip is showing and building_type is 7, the level icon and the whole
        // progress bar object are hidden and the time is not applied.
        if (BubbleTip != null && BubbleTip.IsTipShow() && info.building_type == 7) {
            BuildingLv.SetVisible(false);
            progressBar.transform.gameObject.SetActive(false);
            return;
        }

        progressBar.SetProgressTime(info);
        // Same once-per-run SetButton gate as for production, sharing the _hasUpdate flag.
        if (!_hasUpdate) {
            progressBar.SetButton(info.building_pos);
            _hasUpdate = true;
        }
    }

    /// <summary>
    /// 打开建筑入口
    /// </summary>
    public void ShowBuildingEntry() {

        // The main camera is cached on first call; if none exists the entry is not shown.
        if (_mainCamera == null) {
            _mainCamera = Camera.main;
            if (_mainCamera == null) {
                return;
            }
        }

        var buildingEntry = _BuildingManager.Instance.BuildingEntry;
        // The shared entry object is moved to this building's tip position and given this
        // building's open-level-up and open-building callbacks.
        buildingEntry.transform.position = TipsPos;
        buildingEntry.OnShow(BuildingPos, _buildingItem.OpenLvUpView, _buildingItem.OpenBuildingView);
    }

    public void OnSwitchBase(bool canShow)
    {
        // The flag also gates ShowDetailNameIcon; each widget is null-checked because all of them
        // may not have been created yet.
        CanShow = canShow;
        if (ResTip != null) {
            ResTip.SetCanShow(CanShow);
        }
        if (BubbleTip != null) {
            BubbleTip.SetCanShow(CanShow);
        }
        if (progressBar != null) {
            progressBar.SetCanShow(CanShow);
        }
        if (BuildingDetail != null) {
            BuildingDetail.SetCanShow(CanShow);
        }
        if (BuildingLv != null) {
            BuildingLv.SetCanShow(CanShow);
        }
        if (BuildingLock != null) {
            BuildingLock.SetCanShow(CanShow);
        }
    }

}
