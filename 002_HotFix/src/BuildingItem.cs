/*
 * Wraps one building slot, keyed by its position and type, and passes game events for it to its
 * scene entity and UI overlay. Both are looked up from _BuildingManager by position on first use
 * and then cached. Construction, production, lock and unlock callbacks forward to the UI, then
 * either recheck the idle "free" effect through CheckProduceFreeEffect or hide it through
 * HideProduceFreeEffect. OnClick chooses between ignoring the click, showing an activation tip,
 * sending the unlock request, showing the building entry, or opening a dialog for the building
 * type through OpenBuildingView. Start runs its body once per instance, guarded by _hasStarted,
 * and throws if the UI cannot be found.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public sealed class BuildingItem
{
    /// <summary>
    /// Lazy caches behind Entity, BuildingUi, Root and transform; while a lookup returns null, the
    /// next access tries again.
    /// </summary>
    private BuildingEntity _entity;
    private _BuildingUI _buildingUi;
    private GameObject _root;
    /// <summary>
    /// Set only after BuildingUi is found, so a Start that threw can be retried later.
    /// </summary>
    private bool _hasStarted;
    private Transform _transform;

    /// <summary>
    /// The key for every manager, config and singleton lookup in this class.
    /// </summary>
    public int BuildingPos { get; private set; }
    public int BuildingType { get; private set; }
    public BuildingEntity Entity => _entity ?? (_entity = _BuildingManager.Instance.FindBuildingEntity(BuildingPos));
    public _BuildingUI BuildingUi
    {
        get
        {
            if (_buildingUi == null)
            {
                _buildingUi = _BuildingManager.Instance.FindBuildingUi(BuildingPos);
            }
            return _buildingUi;
        }
    }

    public GameObject Root => _root ?? (_root = _BuildingManager.Instance.FindBuildingEntity(BuildingPos).Root);
    public Transform transform
    {
        get
        {
            if (_transform == null)
            {
                _transform = _BuildingManager.Instance.FindBuildingEntity(BuildingPos).transform;
            }
            return _transform;
        }
    }

    public BuildingItem(int buildingPos, int buildingType)
    {
        BuildingPos = buildingPos;
        BuildingType = buildingType;

        //实验要求这里无论是否解锁，都要创建情报局的发光管
        if (buildingPos == 46)
        {
            // The colour is applied at construction and again each time the event fires. Only the
            // instance at position 46 subscribes.
            UpdateIntelligenceShipColor();
            EventCenter.Instance.RefreshIntelligenceShipLightColor.AddListener(UpdateIntelligenceShipColor);
        }
    }

    public void Start()
    {
        if (_hasStarted)
            return;
        // Throws before the flag is set, so the free-effect check below never runs without a UI.
        if (BuildingUi == null)
            throw new Exception("BuildingUI is null, buildingPos = " + BuildingPos);
        _hasStarted = true;

        // Gives the free effect its first evaluation once the building is started.
        CheckProduceFreeEffect();
    }

    public void OnSetActive(bool isActive)
    {
        BuildingUi.BuildingLv.SetVisible(isActive);
    }

    internal void OnConstructingStart(P_BuildingTeamInfo info)
    {
        BuildingUi.OnConstructingStart(info);
        Entity.ShowUnderBuildEffect();

        // A building under construction never shows the free effect. CheckProduceFreeEffect would
        // also hide it while IsConstructing is true; this call hides it at once.
        HideProduceFreeEffect();
    }

    internal void OnConstructingFinish(P_BuildingTeamInfo info)
    {
        if (BuildingUi == null)
        {
            throw new Exception("Can't find the _buildingUi component, buildingPos = " + BuildingPos);
        }
        BuildingUi.OnConstructingFinish(info);
        //万一建造完成的消息会不止一次传回而播放两次，所以加一个标记禁止重复播放
        if (info.__isEndEffectPlayed__ == false)
        {
            info.__isEndEffectPlayed__ = true;
            Entity.HideUnderBuildEffect();
        }

        // After construction ends, the free effect may come back if no production is running.
        CheckProduceFreeEffect();
    }

    internal void OnConstructingFreeState(int buildingPos)
    {
        if (BuildingUi == null)
        {
            throw new Exception("Can't find the _buildingUi component, buildingPos = " + BuildingPos);
        }

        BuildingUi.OnConstructingFreeState(buildingPos);
    }

    internal void OnConstructingTimeUpdate(P_BuildingTeamInfo info)
    {
        BuildingUi.OnConstructingTimeUpdate(info);
    }

    internal void OnBuildingUnlock()
    {

        // Order: show the scene root and level display, refresh the UI's unlock state, then Start,
        // whose body runs only on its first successful call.
        Root.SetActive(true);
        OnSetActive(true);
        _buildingUi.RefreshUnlockState();
        Start();

        //每日奖励吧特殊性
        if (BuildingType == (int)global::BuildingType.Mail)
        {
            // Mail is the one type that also refreshes the daily reward data on unlock, passing
            // null.
            Singleton<DailyRewardInfo>.Instance.Refresh(null);
        }
    }

    internal void OnBuildingLock()
    {
        // Locking reverses the visible parts of unlocking and also drops the free effect.
        Root.SetActive(false);
        OnSetActive(false);

        HideProduceFreeEffect();
    }

    internal void OnBuildingRefresh()
    {
        _buildingUi.RefreshUnlockState();
        CheckProduceFreeEffect();
    }

    internal void OnBuildingFirstConstruction()
    {
        if (BuildingUi == null)
        {
            throw new Exception("Can't find the _buildingUi component, buildingPos = " + BuildingPos);
        }
        _buildingUi.RefreshUnlockState();
    }

    /// <summary>
    /// toTab of -1 or less means no tab was asked for, which lets the building entry menu take
    /// precedence.
    /// </summary>
    public void OnClick(int toTab = -1)
    {
        // Runs on every click, even when the building is still locked and the method returns next.
        Entity.OnRemoveClickableEffect();
        if (!Singleton<BuildingInfo>.Instance.IsBuildingUnlock(BuildingPos))
        {
            return;
        }
        var info = Uinfo.Instance.Building.GetBuildingInfo(BuildingPos, true);
        // Inactive building: a non-empty tip blocks activation. A tip that parses as an int, such
        // as "12", is used as func_id 12 for the rebuild dialog; any other text is shown as a
        // message.
        if (!info.IsActive)
        {
            string tip = _BuildingManager.Instance.GetBuildingActiveTip(info.building_pos);
            if (!string.IsNullOrEmpty(tip))
            {
                int func_id;
                if (int.TryParse(tip, out func_id))
                {
                    DialogManager.Show<_D_Top_RebuildResField>().OnShow(info.building_pos, func_id);
                }
                else
                {
                    MessageManager.Show(tip);
                }
                return;
            }
            // An empty tip means it can be activated. After the unlock effect plays,
            // "unlockBuilding" is sent with the position as JSON. On reply, the configured unlock
            // item is granted if set, first construction is recorded, the UI is refreshed and
            // OnBuildingActive is broadcast.
            Entity.ShowUnlockEffect(() =>
            {
                Rpc.SendWithTouchBlocking<P_None>("unlockBuilding", Json.ToJsonString(BuildingPos), data =>
                {
                    var unlockData = Cfg.Building.UnlockData;
                    if (unlockData.ContainsKey(BuildingPos) && !String.IsNullOrEmpty(unlockData[BuildingPos].unlock_item))
                    {
                        ItemHelper.AddItem(unlockData[BuildingPos].unlock_item);
                    }
                    Singleton<BuildingInfo>.Instance.OnFirstConstruction(BuildingPos);
                    OnBuildingFirstConstruction();
                    EventCenter.Instance.OnBuildingActive.Broadcast(BuildingPos);
                });
            });
        }
        else if(toTab <= -1 && Cfg.Building.HasBuildingEntry(BuildingPos))
        {
            BuildingUi.ShowBuildingEntry();
        }
        else
        {
            OpenBuildingView(toTab);
        }
    }
    public void OpenBuildingView(int toTab)
    {
        // Positions 101 to 499 open the generic building dialog whatever their type. For example,
        // 150 goes there, while 100 and 500 fall through to the type switch.
        if(this.BuildingPos>100 && this.BuildingPos < 500)
        {
            DialogManager.Show<_D_Top_Building>().OnShow(BuildingPos);
            return;
        }
        // Fetched once for the switch. Robot factories, Lab, Workshop and CaptainEquipFac first
        // click a visible bubble tip, then open their dialog after 0.7 seconds through the
        // scheduler.
        _bubbleTipIcon tip = BuildingUi.GetBubbleTip();
        switch (BuildingType)
        {
            case (int)global::BuildingType.CommandCenter:
                DialogManager.Show<_D_CommandCenter>().OnShow(BuildingPos, toTab);
                break;
            case (int)global::BuildingType.Warehouse:
                DialogManager.Show<_D_Warehouse>().OnShow(BuildingPos, -1);
                break;
            case (int)global::BuildingType.FireRobotFactory:
            case (int)global::BuildingType.GuardRobotFactory:
            case (int)global::BuildingType.HuntRobotFactory:
                if (tip == null || !tip.IsTipShow())
                    DialogManager.Show<_D_RobotFactory>().OnShow(BuildingPos);
                else
                {
                    tip.OnClickTip();
                    _Scheduler.Instance.PerformWithDelay(0.7f, () =>
                    {
                        DialogManager.Show<_D_RobotFactory>().OnShow(BuildingPos);
                    });
                }
                break;
            case (int)global::BuildingType.ShipFactory:
                DialogManager.Show<_D_ShipFactory>().OnShow(BuildingPos, 0);
                break;
            case (int)global::BuildingType.SpaceRadar:
                DialogManager.Show<_D_Radar>().OnShow(true);
                break;
            case (int)global::BuildingType.Shipyard:
                DialogManager.Show<_D_Shipyard>().OnShow(BuildingPos, toTab);
                break;
            case (int)global::BuildingType.Lab:
                if (tip == null || !tip.IsTipShow())
                    DialogManager.Show<_D_TechCenter>().OnShow(BuildingPos, toTab);
                else
                {
                    tip.OnClickTip();
                    _Scheduler.Instance.PerformWithDelay(0.7f, () =>
                    {
                        DialogManager.Show<_D_TechCenter>().OnShow(BuildingPos, toTab);
                    });
                }
                break;
            case (int)global::BuildingType.Mail:
                DialogManager.Show<_D_Mall>().OnShow(_D_Mall.Id_Shop);
                break;
            case (int)global::BuildingType.Workshop:
                if (tip == null || !tip.IsTipShow())
                    DialogManager.Show<_D_Workshop>().OnShow(toTab);
                else
                {
                    tip.OnClickTip();
                    _Scheduler.Instance.PerformWithDelay(0.7f, () =>
                    {
                        DialogManager.Show<_D_Workshop>().OnShow(toTab);
                    });
                }
                break;
            case (int)global::BuildingType.Meeting:
                DialogManager.Show<_D_StarMeeting>().OnShow();
                break;
            case (int)global::BuildingType.Dock:
                DialogManager.Show<_D_Dock>().OnShow(BuildingPos, 0);
                break;
            case (int)global::BuildingType.MoonConstructor:
                DialogManager.Show<_D_MoonConstructer_Detail>().OnShow(BuildingPos);
                break;
            case (int)global::BuildingType.Fort:
                DialogManager.Show<_D_WarningTower>().OnShow(BuildingPos, 0);
                break;
            case (int)global::BuildingType.Tunnel:
                DialogManager.Show<_D_Tunnel>().OnShow(BuildingPos);
                break;
            case (int)global::BuildingType.Apocalypse:
                DialogManager.Show<_D_StrategicArm>().OnShow();
                break;
            case (int)global::BuildingType.CaptainEquipFac:
                if (tip == null || !tip.IsTipShow())
                    DialogManager.Show<_D_CaptEquipFactory>().OnShow();
                else
                {
                    tip.OnClickTip();
                    _Scheduler.Instance.PerformWithDelay(0.7f, () =>
                    {
                        DialogManager.Show<_D_CaptEquipFactory>().OnShow();
                    });
                }
                break;
            case (int)global::BuildingType.CaptainHome:
                DialogManager.Show<_D_CaptainHome>().OnShow();
                break;
            case (int)global::BuildingType.CatPrison:
                DialogManager.Show<_D_CaptPrison>().OnShow(BuildingPos);
                break;
            case (int)global::BuildingType.StarSeaWonders:
                DialogManager.Show<_D_StarSeaWonders>().OnShow(BuildingPos);
                break;
            case (int)global::BuildingType.FissEnergyFact:
                DialogManager.Show<_D_FissionStation>().OnShow(0);
                break;
            case (int)global::BuildingType.IntelligenceCenter:
                DialogManager.Show<_D_BaseIntelligenceShip>().OnShow();
                break;
            default:
                // Any type not listed above throws rather than silently ignoring the click.
                throw new KeyNotFoundException("Undefined building click callback, buildingPos=" + BuildingPos);
        }
    }

    public void OpenLvUpView()
    {
        // Only positions whose config has a level-up function open the dialog; others throw
        // AccessViolationException.
        if(Cfg.Building.HaveLvUpFunction(BuildingPos))
        {
            DialogManager.Show<_D_Top_Building>().OnShow(BuildingPos);
        }
        else
        {
            throw new AccessViolationException("the building can't upgrade, buildingpos = " + BuildingPos);
        }
    }

    public void ClickTipIfExist(Action callback = null, bool ignoreUnblockTip = false)
    {
        //如果已经忽略了未上阻挡的tip，则直接返回
        if (ignoreUnblockTip)
        {
            // With ignoreUnblockTip, Shipyard, ShipFactory and Dock run the callback at once
            // without the tip. All other types still go through the tip check below.
            if (BuildingType == (int)global::BuildingType.Shipyard || BuildingType == (int)global::BuildingType.ShipFactory || BuildingType == (int)global::BuildingType.Dock)
            {
                callback?.Invoke();
                return;
            }
        }

        if (BuildingUi.IsTipShow())
        {
            // The callback is handed to the tip's click handler, otherwise invoked directly; a
            // null callback is allowed on both paths.
            BuildingUi.GetBubbleTip().OnClickTip(callback);
        }
        else
        {
            callback?.Invoke();
        }
    }

    public void ShowResTipIcon(ResTipIconType iconid)
    {
        BuildingUi.ShowResTipIcon(iconid);
    }

    public void HideResTipIcon(bool active = false)
    {
        // Forwards false to the UI whatever value is passed in.
        BuildingUi.HideResTipIcon(false);
    }

    public void RefreshBuildingLvUpIcon()
    {
        BuildingUi.BuildingLv.RefreshBuildingLvUpIcon();
    }

    public void OnProduceStart(ProduceType type, P_ProduceItem pItem)
    {
        BuildingUi.OnProduceStart(type, pItem);
        // A production start hides the free effect at once, matching the busy-team rule in
        // CheckProduceFreeEffect.
        HideProduceFreeEffect();
    }

    public void OnProduceTimeUpdate(ProduceType type, P_ProduceItem pItem)
    {
        BuildingUi.OnProduceTimeUpdate(type, pItem);
    }

    public void OnProduceFinish(ProduceType type, P_ProduceItem pItem)
    {
        BuildingUi.OnProduceFinish(type, pItem);
    }

    public void OnHarvest(ProduceType type, P_ProduceItem pItem)
    {
        // Harvesting changes nothing on the UI here; it only rechecks whether the building is
        // idle.
        CheckProduceFreeEffect();
    }

    public void OnProduceDisappear(ProduceType type, P_ProduceItem pItem)
    {
        BuildingUi.OnProduceDisappear(type, pItem);
        CheckProduceFreeEffect();
    }

    public void OnSwitchBase(bool isShowScene)
    {
        BuildingUi.OnSwitchBase(isShowScene);
        if (isShowScene)
        {
            // The entity is notified only when the scene is being shown; the UI is told in both
            // cases.
            Entity.OnSwitchBase();
        }
    }

    /// <summary>
    /// Decision order: an inactive building or a type outside IsBuildingNeedFreeEffect leaves the
    /// effect as it is. Constructing, at least one busy team or a finished team waiting hides it. A
    /// robot factory at its cap hides it. Otherwise it is shown.
    /// </summary>
    public void CheckProduceFreeEffect()
    {
        if (!Singleton<BuildingInfo>.Instance.IsBuildingActive(BuildingPos))
        {
            return;
        }
        if (IsBuildingNeedFreeEffect(BuildingType))
        {
            var produceTeam = Singleton<ProduceManager>.Instance.GetProduceTeam(BuildingPos);
            if (Singleton<BuildingTeamInfo>.Instance.IsConstructing(BuildingPos) || produceTeam.GetBusyTeamNum() > 0 ||
                produceTeam.HasFinishedTeam())
            {
                Entity.HideFreeEffect();
                return;
            }
            //机甲工厂需要特殊处理，若机甲数量达到上限也要隐藏free提示
            if (BuildingType >= (int) global::BuildingType.FireRobotFactory &&
                BuildingType <= (int) global::BuildingType.HuntRobotFactory)
            {
                var soldierTeam = Singleton<SoldierInfo>.Instance.GetInfo(BuildingPos);
                // The production team is cast to SoldierProduceInfo for the cap lookup, so for
                // these types it must be that kind of team.
                if (Singleton<BuffInfo>.Instance.GetRealRobotCap((SoldierProduceInfo)produceTeam) <= soldierTeam.soldier_count)
                {
                    Entity.HideFreeEffect();
                    return;
                }
            }
            Entity.ShowFreeEffect();
        }
    }

    public void HideProduceFreeEffect()
    {
        if (IsBuildingNeedFreeEffect(BuildingType))
        {
            Entity.HideFreeEffect();
        }
    }

    /// <summary>
    /// The six types that can show the free effect; both CheckProduceFreeEffect and
    /// HideProduceFreeEffect return without effect for any other type.
    /// </summary>
    private bool IsBuildingNeedFreeEffect(int buildingType)
    {
        switch (buildingType)
        {
            case (int)global::BuildingType.Lab:
            case (int)global::BuildingType.CaptainEquipFac:
            case (int)global::BuildingType.FireRobotFactory:
            case (int)global::BuildingType.GuardRobotFactory:
            case (int)global::BuildingType.HuntRobotFactory:
            case (int)global::BuildingType.Workshop:
                return true;
            default:
                return false;
        }

    }

    /// <summary>
    /// Called from the constructor and as the RefreshIntelligenceShipLightColor listener; the
    /// null-conditional skips the call while the entity lookup still returns null.
    /// </summary>
    private void UpdateIntelligenceShipColor()
    {
        Entity?.ChangeIntelligenceShipLight();
    }
}
