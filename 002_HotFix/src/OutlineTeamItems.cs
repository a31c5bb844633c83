/*
 * Each class drives one row of the city outline. It reads the current base's game state, switches
 * the row between a "free" panel and an "unlock" panel showing progress, and binds the Go button
 * to a speed-up, repair or auto-build action. The production rows (workshop and tech) recompute
 * their state on every TimePassSecond tick, and the tech row also recomputes on produce events.
 * Update caches the slot it picked, and the button handler then acts on that slot. Building type
 * ids are built as the building number plus the base type times 1000, so a row follows whichever
 * base the scene shows. The Init* wiring methods use buttons that Init(Transform) assigns, so
 * Init(Transform) must run first.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.Events;

/// <summary>造兵加速按钮</summary>
public class OutlineWorkShopItem : _CityOutlineItem
{
    /// <summary>
    /// Set in Init to the base's free-panel button, so clicking the idle panel opens the workshop.
    /// </summary>
    private Button _btnToBuilding;//造兵车间按钮

    /// <summary>
    /// Refreshed on every Update and read by MatProduceSpeedUp; _pItem stays null unless every slot
    /// is busy.
    /// </summary>
    private ProduceTeamInfo _produceTeam;
    private P_ProduceItem _pItem;

    public override _CityOutlineItem Init(Transform t)
    {
        var _item = base.Init(t);
        _btnToBuilding = _btnFree;

        return _item;
    }

    public void Update()
    {
        if (!_inCorrectScene)
            return;

        // Cleared first so a slot picked on an earlier tick never survives a tick where the
        // building is inactive or a slot is idle.
        _pItem = null;

        // For example, base type 2 gives 28 + 2000 = 2028; the click handler in InitMatTeam
        // recomputes the same id.
        int type = 28 + (int)_GameSceneManager.Instance.GetCurrentBaseType() * 1000;
        if (!Uinfo.Instance.Building.IsBuildingActive(type))
        {
            // The activeSelf check keeps the per-second tick from calling HideItem again while the
            // row is already hidden.
            if (gameObject.activeSelf)
                HideItem();
            return;
        }

        if (!gameObject.activeSelf)
            ShowItem();

        _produceTeam = Uinfo.Instance.Produce.GetProduceTeam(type);
        if (_produceTeam.GetBusyTeamNum() > 0)
        {
            _unlock.gameObject.SetActive(true);
            _free.gameObject.SetActive(false);

            int busynum = 0;
            // Counts busy slots and keeps the one finishing soonest; with busy slots at 120 s and
            // 45 s left, the 45 s slot is kept.
            for (int i = 0; i < _produceTeam.Infos.Count; i++)
            {
                var pItem = _produceTeam.Infos[i];
                if (pItem.used == ProduceState.Busy)
                {
                    busynum++;

                    if (_pItem == null || _pItem.left_time > pItem.left_time)
                        _pItem = pItem;
                }
            }

            // With an idle slot (e.g. 2 total, 1 busy), the row shows the free panel and drops
            // _pItem, so the Go button does nothing until every slot is busy.
            if (_produceTeam.GetTotalTeamNum() > busynum)
            {
                _pItem = null;
                _unlock.gameObject.SetActive(false);
                _free.gameObject.SetActive(true);
                return;
            }

            _unlock.gameObject.SetActive(true);
            _free.gameObject.SetActive(false);
            if (_pItem != null)
            {
                _textProcess.text = GLobal.TimeFormat(_pItem.left_time, true, true);
                // Shows elapsed progress; 30 s left of 120 s gives 1 - 0.25 = 0.75.
                _slider.normalizedValue = 1f - (float)_pItem.left_time / _pItem.total_time;

                // At least 60 of other_free selects button sprite 0; anything less selects sprite
                // 1.
                if (_pItem.other_free >= 60)
                    _imgGo.sprite = _CityOutline._spriteItemBtn[0];
                else
                    _imgGo.sprite = _CityOutline._spriteItemBtn[1];
            }
        }
        else
        {
            _pItem = null;
            _unlock.gameObject.SetActive(false);
            _free.gameObject.SetActive(true);
        }
    }

    public void InitMatTeam()
    {
        // Update is also handed to the base as its switch action, besides the per-second refresh
        // below.
        ActionSwitchBase = Update;
        _btnGo.onClick.SetListener(MatProduceSpeedUp);

        TimeManager.Instance.TimePassSecond += (time) =>
        {
            Update();
        };

        // The id is rebuilt inside the click handler so it targets the base shown at click time,
        // not at init.
        _btnToBuilding.onClick.AddListener(() =>
        {
            _CityOutline.OpenTargetBuilding(28 + (int)_GameSceneManager.Instance.GetCurrentBaseType() * 1000);
        });
    }

    void MatProduceSpeedUp()
    {
        // Nothing to speed up until Update has chosen a busy slot, which only happens when all
        // slots are busy.
        if (_produceTeam == null || _pItem == null)
            return;

        var produceTeam = _produceTeam;
        var pItem = _pItem;

        // The gold price comes from the chosen slot's remaining time as reported by the team.
        int gold = DataItem.GetGoldConsumeBuyTime(_produceTeam.GetLeftTime(_pItem.id), _produceTeam.Type, false);

        // With prompt setting 3 off, the speed-up is sent straight away when item 10 covers the
        // price; otherwise nothing happens on this path.
        if (!Uinfo.Instance.Prompt.GetValue(3))
        {
            if (ItemHelper.IsCountEnough(10, gold))
            {
                _produceTeam.Speedup(_pItem.id, Update);
            }
        }
        else
        {
            bool prompt = Uinfo.Instance.Prompt.GetValue(3);
            // The alert shows the price with item 10's name and starts with the stored prompt
            // setting.
            _AlertYesNoWithPrompt alert = _AlertWithPrompt.YesNo(string.Format(Lang.Get("是否花费{0}{1}进行加速?"), gold, Cfg.Item.GetItemName(10)), gold, prompt);
            alert.SetYesCallbackWithPrompt(() =>
            {
                if (ItemHelper.IsCountEnough(10, gold))
                {
                    // The alert's prompt choice is saved in both branches, so it persists even
                    // when the player cannot pay.
                    Uinfo.Instance.Prompt.SetPrompt(3, alert.setPrompt);
                    alert.Close();
                    // This uses the slot captured at the click. The per-second Update may have
                    // replaced or cleared _pItem while the alert was open.
                    produceTeam.Speedup(pItem.id, Update);
                }
                else
                {
                    Uinfo.Instance.Prompt.SetPrompt(3, alert.setPrompt);
                    alert.Close();
                }
            });
        }
    }
}

/// <summary>科技加速按钮</summary>
public class OutlineTechItem : _CityOutlineItem
{
    /// <summary>
    /// Set in Init to the base's free-panel button; its click opens either the tactic dialog or the
    /// research building.
    /// </summary>
    private Button _btnToBuilding;//研发中心按钮
    private Sequence _seq;
    private ProduceTeamInfo _produceTeam;
    private P_ProduceItem _pItem;
    /// <summary>
    /// Tactic production for the current base; when non-null it takes priority over the research
    /// queue in Update and OnTechSpeedUp.
    /// </summary>
    private P_ProduceItem _tacticTeam;

    public P_ProduceItem PItem => _pItem;
    public P_ProduceItem TacticTeam => _tacticTeam;

    public override _CityOutlineItem Init(Transform t)
    {
        var _item = base.Init(t);
        _btnToBuilding = _btnFree;

        return _item;
    }

    /// <summary>
    /// Picks one of three modes: outside the scene, tactic mode, or the research queue.
    /// _updateCallback is invoked on every path.
    /// </summary>
    public void Update()
    {
        if (!_inCorrectScene)
        {
            _textTitle.text = Lang.Get("研究队列");

            if (_updateCallback != null)
                _updateCallback();

            return;
        }

        int baseType = (int)_GameSceneManager.Instance.GetCurrentBaseType();
        // For example, base 1 gives 1006; the same sum is used in InitTechTeam.
        int type = 6 + baseType * 1000;
        _tacticTeam = Singleton<StateTacticInfo>.Instance.GetProduceTeamByTech(baseType);
        // Tactic mode needs GloryInfo, plus either all tech finished for this base or a running
        // tactic team.
        if ((Singleton<LeagueInfo>.Instance.GloryInfo != null && (Singleton<TechInfo>.Instance.IsAllTechFinished((BaseType)baseType) || _tacticTeam != null)))
        {
            if (_tacticTeam != null)
            {
                _unlock.gameObject.SetActive(true);
                _free.gameObject.SetActive(false);
                _freeNotice = false;
                _textProcess.text = GLobal.TimeFormat(_tacticTeam.left_time, true, true);
                // A zero total_time shows a full bar instead of dividing by zero.
                _slider.normalizedValue = _tacticTeam.total_time == 0 ? 1 : 1f - (float)_tacticTeam.left_time / _tacticTeam.total_time;
                // Tactic-by-build shows produce name 1; any other tactic type shows name 2.
                _textTitle.text = Cfg.StateTactic.GetProduceName((int)(_tacticTeam.produceType == ProduceType.TacticByBuild ? 1 : 2));
                // Free speed-up needs a busy team with at least 60 of other_free, or a talent
                // speed-up.
                _isSpeedUpFree = _tacticTeam.used == ProduceState.Busy && (_tacticTeam.other_free >= 60 || Uinfo.Instance.Talent.CanTechTalentSpeedUp(_tacticTeam));
                var help_info = Singleton<StateHelpInfo>.Instance.GetMyHelpInfo(_tacticTeam.place, 2);
                _isSpeedUpHelp = _tacticTeam.used == ProduceState.Busy && Singleton<StateHelpInfo>.Instance.CanGetStateHelp(_tacticTeam.place, 4, type);
                // The help marker is shown when help cannot be requested; in research mode it also
                // requires league membership.
                _objHelp.SetActive(!_isSpeedUpHelp);
                _textHelpCount.text = help_info != null ? string.Format("{0}/{1}", help_info.help_count, help_info.max_count) : "";
                // Sprite priority is free (0), then help (2), then paid (1), matching the order
                // OnTechSpeedUp tries them.
                if (_isSpeedUpFree)
                    _imgSpeedUp.sprite = _CityOutline._spriteItemBtn[0];
                else if (_isSpeedUpHelp)
                    _imgSpeedUp.sprite = _CityOutline._spriteItemBtn[2];
                else
                    _imgSpeedUp.sprite = _CityOutline._spriteItemBtn[1];

                if (_updateCallback != null)
                    _updateCallback();
            }
            else
            {
                // Idle tactic mode raises _freeNotice and invites the player to earn tactic
                // points.
                _freeNotice = true;
                _unlock.gameObject.SetActive(false);
                _free.gameObject.SetActive(true);
                _textTitle.text = Lang.Get("获取战术值");

                if (_updateCallback != null)
                    _updateCallback();
            }
        }
        else
        {
            // Clearing the tactic team routes OnTechSpeedUp to the research branch.
            _tacticTeam = null;
            _freeNotice = false;
            if (!Uinfo.Instance.Building.IsBuildingActive(type))
            {
                _unlock.gameObject.SetActive(false);
                _free.gameObject.SetActive(true);
                if (gameObject.activeSelf)
                    HideItem();

                if (_updateCallback != null)
                    _updateCallback();
                return;
            }

            if (!transform.gameObject.activeSelf)
                ShowItem();

            _produceTeam = Uinfo.Instance.Produce.GetProduceTeam(type);
            // Only the first slot of the research team is shown and acted on.
            var teamInfo = _produceTeam.GetFirstTeamInfo();
            _pItem = teamInfo;
            if (_pItem != null)
            {
                if (teamInfo.used == ProduceState.Busy)
                {
                    _unlock.gameObject.SetActive(true);
                    _free.gameObject.SetActive(false);
                    _textProcess.text = GLobal.TimeFormat(teamInfo.left_time, true, true);
                    _slider.normalizedValue = 1f - (float)teamInfo.left_time / teamInfo.total_time;
                    _textTitle.text = Cfg.Tech.GetTechName(teamInfo.pid);
                    _isSpeedUpFree = teamInfo.other_free >= 60 || Uinfo.Instance.Talent.CanTechTalentSpeedUp(teamInfo);
                    var help_info = Singleton<StateHelpInfo>.Instance.GetMyHelpInfo(teamInfo.pid, 2);
                    _isSpeedUpHelp = Singleton<StateHelpInfo>.Instance.CanGetStateHelp(teamInfo.pid, 2);
                    _objHelp.SetActive(Singleton<LeagueInfo>.Instance.IsInLeague() && !_isSpeedUpHelp);
                    _textHelpCount.text = help_info != null ? string.Format("{0}/{1}", help_info.help_count, help_info.max_count) : "";
                    if (_isSpeedUpFree)
                        _imgSpeedUp.sprite = _CityOutline._spriteItemBtn[0];
                    else if (_isSpeedUpHelp)
                        _imgSpeedUp.sprite = _CityOutline._spriteItemBtn[2];
                    else
                        _imgSpeedUp.sprite = _CityOutline._spriteItemBtn[1];
                }
                else
                {
                    // A slot that exists but is not busy counts as idle, just like having no slot.
                    _freeNotice = true;
                    _unlock.gameObject.SetActive(false);
                    _free.gameObject.SetActive(true);
                    _textTitle.text = Lang.Get("研究队列");
                }
            }
            else
            {
                _freeNotice = true;
                _unlock.gameObject.SetActive(false);
                _free.gameObject.SetActive(true);
                _textTitle.text = Lang.Get("研究队列");
            }

            if (_updateCallback != null)
                _updateCallback();
        }
    }

    /// <summary>
    /// Tries the cheapest route first: talent, free time, help, and only then the paid speed-up
    /// dialog.
    /// </summary>
    public void OnTechSpeedUp()
    {
        if (!_inCorrectScene)
            return;

        if (_tacticTeam != null)
        {
            // A finished tactic run opens the tactic point dialog instead of speeding up.
            if (_tacticTeam.used == ProduceState.Finish)
            {
                var baseType = _GameSceneManager.Instance.GetCurrentBaseType();
                DialogManager.Show<_D_Top_GetTacticPoint>().OnShow(ProduceType.TacticByTech, (int)baseType);
            }
            else
            {
                if (Uinfo.Instance.Talent.CanTechTalentSpeedUp(_tacticTeam))
                {
                    Singleton<StateTacticInfo>.Instance.ProductTacticTalentFreeByTech(_tacticTeam, (data) =>
                    {
                        Update();
                    });
                }
                else if (_tacticTeam.other_free > 0)
                {
                    Singleton<StateTacticInfo>.Instance.ProductTacticOtherFreeAccByTech(_tacticTeam, (data) =>
                    {
                        Update();
                    });
                }
                else if (_isSpeedUpHelp)
                {
                    // Tactic help uses help type 4 and the team's building position; research help
                    // below uses type 2.
                    Singleton<StateHelpInfo>.Instance.NeedStateHelp(4,
                        _tacticTeam.building_pos,
                        Update);
                }
                else
                    DialogManager.Show<_D_SelectSpeedUp>().OnShowTacticByTech(_tacticTeam);
            }
        }
        else
        {
            // Returns early when there is no slot or its time has run out.
            if (_pItem == null || _pItem.left_time <= 0)
                return;

            // Captured so the callback updates the slot that was clicked even if Update replaces
            // _pItem meanwhile.
            var info = _pItem;
            if (Uinfo.Instance.Talent.CanTechTalentSpeedUp(info))
            {
                Uinfo.Instance.Produce.TechSpeedUpTalentFree(info.id, (data) =>
                {
                    // The returned time is written into the slot before refreshing, so the row
                    // shows the reduced time at once.
                    info.left_time = data.left_time;
                    Update();
                });
            }
            else if (info.left_time > 0 && info.other_free >= 60)
            {
                Uinfo.Instance.Produce.ProduceSpeedUpFree(info.building_pos, (time) =>
                {
                    // Shows the amount of free time granted before the row refreshes.
                    MessageManager.ShowFreeSpeedUpTime(time);
                    Update();
                });
            }
            else if (_isSpeedUpHelp)
            {
                Singleton<StateHelpInfo>.Instance.NeedStateHelp(2,
                    info.building_pos,
                    Update);
            }
            else
                DialogManager.Show<_D_SelectSpeedUp>().OnShowTech(info, _produceTeam);
        }
    }

    public void InitTechTeam()
    {
        ActionSwitchBase = Update;
        int buildingtype = 6;
        int type = buildingtype + (int)_GameSceneManager.Instance.GetCurrentBaseType() * 1000;
        // Cached for the base shown at init; Update replaces it in research mode.
        _produceTeam = Uinfo.Instance.Produce.GetProduceTeam(type);
        _btnGo.onClick.SetListener(OnTechSpeedUp);

        TimeManager.Instance.TimePassSecond += (time) =>
        {
            Update();
        };

        // Produce events refresh the row at once instead of waiting for the next tick.
        EventCenter.Instance.ProduceStart.AddListener((produceType, pItem) =>
        {
            Update();
        });
        EventCenter.Instance.ProduceFinish.AddListener((produceType, pItem) =>
        {
            Update();
        });
        EventCenter.Instance.ProduceDisappear.AddListener((produceType, pItem) =>
        {
            Update();
        });

        _btnToBuilding.onClick.AddListener(() =>
        {
            var baseType = _GameSceneManager.Instance.GetCurrentBaseType();
            // Same condition as tactic mode in Update, so the button opens the tactic dialog once
            // research is done.
            if (Singleton<LeagueInfo>.Instance.GloryInfo != null && Singleton<TechInfo>.Instance.IsAllTechFinished(baseType))
            {
                DialogManager.Show<_D_Top_GetTacticPoint>().OnShow(ProduceType.TacticByTech, (int)baseType);
            }
            else
                _CityOutline.OpenTargetBuilding(buildingtype + (int)_GameSceneManager.Instance.GetCurrentBaseType() * 1000);
        });
    }
}

public class OutlineTechRobotItem : _CityOutlineItem
{
    /// <summary>
    /// Refreshed each tick; null or id 0 means no robot, and the Go button then does nothing.
    /// </summary>
    private P_TalentInfo _techTalent;

    public void InitTechRobot()
    {
        ActionSwitchBase = Update;
        _btnGo.onClick.AddListener(() =>
        {
            if (_techTalent != null)
            {
                // Charges the robot talent and plays UI sound 73.
                Singleton<TalentInfo>.Instance.ChargeTalent(_techTalent.talent, null);
                Game.Instance.AudioManager.PlaySound(AudioType.UI, 73, 1f, 0f, 0f, 1f, true);
            }
        });

        TimeManager.Instance.TimePassSecond += (time) =>
        {
            Update();
        };
    }

    public void Update()
    {
        // Hidden outside the scene or while the robot is locked; this runs every tick without an
        // activeSelf check.
        if (!_inCorrectScene || !Cfg.Talent.IsTechRobotUnlock())
        {
            HideItem();
            return;
        }

        _techTalent = Uinfo.Instance.Talent.GetTanlentInfo(BuffBotType.TechRobot);

        // A talent record with id 0 is treated the same as a missing one.
        if (_techTalent == null || _techTalent.id == 0)
        {
            if (gameObject.activeSelf)
                HideItem();
            return;
        }

        ShowItem();

        _tipLock.gameObject.SetActive(false);
        _unlock.gameObject.SetActive(true);
        // The unlock panel shows the robot's current energy points.
        _textProcess.text = Lang.Get("能量点数: {0}", _techTalent.point);
    }
}

/// <summary>军港舰队护盾修复</summary>
public class OutlineShipYardItem : _CityOutlineItem
{
    private Image _iconCost;
    private Text _textCount;

    /// <summary>
    /// Both child paths must exist under the row; the texts they hold are filled by
    /// UpdateShipShield.
    /// </summary>
    public override _CityOutlineItem Init(Transform t)
    {
        base.Init(t);
        _textCount = transform.FindText("Unlock/Layout/Text_leftCount", true);
        _iconCost = transform.FindImage("Unlock/Layout/Image_icon", true);
        return this;
    }

    public void InitShipYardMonst()
    {
        ActionSwitchBase = UpdateShipShield;
        // Shield rows refresh on shield value and free repair events rather than on a per-second
        // tick.
        Singleton<ShipYardShieldInfo>.Instance.ShieldValueChange.AddListener(UpdateShipShield);
        Singleton<ShipYardShieldInfo>.Instance.YardFreeRepairChange.AddListener(UpdateShipShield);
        _btnGo.onClick.AddListener(() =>
        {
            var baseType = _GameSceneManager.Instance.GetCurrentBaseType();
            // Position of building type 8 in the current base; every shield query below is keyed
            // by it.
            int pos = Cfg.Building.GetBuildingPosByBaseTBuildT((int)baseType, 8);
            // Repair type 1 is requested while free repairs remain, otherwise type 2.
            int type = Singleton<ShipYardShieldInfo>.Instance.FreeNum(pos) > 0 ? 1 : 2;
            int nowValue = Singleton<ShipYardShieldInfo>.Instance.GetYardShieldMax(pos);
            // A full shield only shows a message and sends no repair request.
            if (Singleton<ShipYardShieldInfo>.Instance.GetNowShieldValue(pos) >= nowValue)
            {
                MessageManager.Show(Lang.Get("军港护盾已满，无需补充"));
                return;
            }
            Singleton<ShipYardShieldInfo>.Instance.RepairShipShieldByNotice(pos, type);
        });
        UpdateShipShield();
    }

    public void UpdateShipShield()
    {
        // Visibility is decided by base type first; the position check below only gates filling in
        // the texts.
        CheckOpenCondition();
        var baseType = _GameSceneManager.Instance.GetCurrentBaseType();
        int pos = Cfg.Building.GetBuildingPosByBaseTBuildT((int)baseType, 8);
        if (!Singleton<ShipYardShieldInfo>.Instance.IsYardShieldOpen(pos))
            return;

        int v = Singleton<ShipYardShieldInfo>.Instance.GetYardShieldMax(pos);
        int nowValue = Singleton<ShipYardShieldInfo>.Instance.GetNowShieldValue(pos);
        int freeTimes = Singleton<ShipYardShieldInfo>.Instance.FreeNum(pos);
        _textProcess.text = Lang.Get("{0}/{1}", nowValue, v);
        int maxTimes = Singleton<ShipYardShieldInfo>.Instance.MaxFreeNum();
        // Three states: full shows sprite 8 with the free count; not full with free repairs shows
        // sprite 3; otherwise sprite 4 shows the cost item's icon and count.
        if (Singleton<ShipYardShieldInfo>.Instance.ShieldFull(pos))
        {
            _imgGo.sprite = _CityOutline._spriteItemBtn[8];
            _textCount.text = Lang.Get("(<Color=#33FF99FF>{0}</Color>/{1})", freeTimes, maxTimes);
            _iconCost.gameObject.SetActive(false);
        }
        else
        {
            if (freeTimes > 0)
            {
                _imgGo.sprite = _CityOutline._spriteItemBtn[3];
                _textCount.text = Lang.Get("(<Color=#33FF99FF>{0}</Color>/{1})", freeTimes, maxTimes);
                _iconCost.gameObject.SetActive(false);
            }
            else
            {
                // The cost supplies the item id for the icon and the count shown beside it.
                var costData = Singleton<ShipYardShieldInfo>.Instance.RepairCost();

                _textCount.text = costData.count.ToString();
                _imgGo.sprite = _CityOutline._spriteItemBtn[4];
                _iconCost.gameObject.SetActive(true);
                _iconCost.sprite = Cfg.Item.GetItemIcon3(costData.id);
            }
        }
    }

    void CheckOpenCondition()
    {
        BaseType baseType = _GameSceneManager.Instance.GetCurrentBaseType();

        if (Singleton<ShipYardShieldInfo>.Instance.IsYardShieldOpen(baseType))
            ShowItem();
        else
            HideItem();
    }
}

/// <summary>自动建造按钮</summary>
public class OutlineAutoBuildItem : _CityOutlineItem
{
    /// <summary>
    /// With no uses left, opens mall item 19 when building 9 is active, otherwise shows an alert;
    /// with uses left, starts auto-build.
    /// </summary>
    public void StartAutoBuild()
    {
        if (Singleton<AutoBuilding>.Instance.GetLeftCount() < 1)
        {
            if (!Singleton<BuildingInfo>.Instance.IsBuildingActive(9))
            {
                Alert.Ok(Lang.Get("商城暂未开启"));
                return;
            }
            else
                DialogManager.Show<_D_Mall>().OnShow(_D_Mall.Id_Shop, 19);
        }
        else
            Singleton<AutoBuilding>.Instance.RequestStartAutoBuilding();
    }

    public void StopAutoBuild()
    {
        if (Singleton<AutoBuilding>.Instance.IsOpen())
            Singleton<AutoBuilding>.Instance.RequestCloseAutoBuilding();
    }

    /// <summary>
    /// Restarts auto-build only when it is closed, so a second click does not send another request.
    /// </summary>
    public void ResumrAutoBuild()
    {
        if (!Singleton<AutoBuilding>.Instance.IsOpen())
            Singleton<AutoBuilding>.Instance.RequestStartAutoBuilding();
    }

    public void InitAutoBuild()
    {
        // A new construction while auto-build is on refreshes its state.
        EventCenter.Instance.ConstructingStart.AddListener((data) =>
        {
            if (Singleton<AutoBuilding>.Instance.IsOpen())
                Singleton<AutoBuilding>.Instance.Refresh();
        });
        // The row is refreshed by the auto-build event, not by a per-second tick.
        EventCenter.Instance.UpdateAutoBuilding.AddListener(Update);
        Singleton<AutoBuilding>.Instance.Refresh();
        EventCenter.Instance.BuyShopItem.AddListener(Singleton<AutoBuilding>.Instance.Refresh);
    }

    /// <summary>
    /// Four states: on with uses left binds stop; closed with uses left binds resume; no uses left,
    /// open or closed, binds start (the count text is hidden only when closed).
    /// </summary>
    public void Update()
    {
        int count = Singleton<AutoBuilding>.Instance.GetLeftCount();
        _textProcess.text = string.Format("<Color=#00ff33ff>{0}</Color>/{1}",
            Singleton<AutoBuilding>.Instance.GetLeftCount(),
            Singleton<AutoBuilding>.Instance.GetMaxCount());
        if (Singleton<AutoBuilding>.Instance.IsOpen())
        {
            _textProcess.gameObject.SetActive(true);
            if (count > 0)
            {
                _imgGo.sprite = _CityOutline._spriteItemBtn[7];
                _btnGo.onClick.SetListener(StopAutoBuild);
            }
            else
            {
                _imgGo.sprite = _CityOutline._spriteItemBtn[4];
                _btnGo.onClick.SetListener(StartAutoBuild);
                // Visibility is rechecked only when no uses remain; with uses left it stays as it
                // was.
                CheckOpenCondition();
            }
        }
        else
        {
            if (count > 0)
            {
                _textProcess.gameObject.SetActive(true);
                _imgGo.sprite = _CityOutline._spriteItemBtn[6];
                _btnGo.onClick.SetListener(ResumrAutoBuild);
            }
            else
            {
                _textProcess.gameObject.SetActive(false);
                _imgGo.sprite = _CityOutline._spriteItemBtn[4];
                _btnGo.onClick.SetListener(StartAutoBuild);
                CheckOpenCondition();
            }
        }
    }

    void CheckOpenCondition()
    {
        BaseType baseType = _GameSceneManager.Instance.GetCurrentBaseType();

        // Moon bases always hide the row; elsewhere it shows while uses remain or the VIP shop
        // sells item 19.
        if (baseType == BaseType.Moon1 || baseType == BaseType.Moon2)
            HideItem();
        else if (Singleton<AutoBuilding>.Instance.GetLeftCount() > 0 || Singleton<VipShopInfo>.Instance.IsSell(19))
            ShowItem();
        else
            HideItem();
    }
}
