/*
 * Drives the rows of a fleet slot panel. _MineFleetItem shows one slot in one of three states: a
 * deployed ship, an empty slot or a locked slot. _MineFleetSelectItem shows a candidate ship that
 * can be placed into a slot. The owning list calls OnCreate once, then one of Refresh,
 * RefreshFree, RefreshLock or Hide to set each slot row. After that, each row updates itself
 * through event listeners registered in OnCreate and a once-per-second timer tick. A deployed ship
 * shows either a troop bar (while Free) or a progress bar and countdown, built from its fleet
 * action or explore mission timestamps.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One slot row, switched between the Busy, Free and Lock child groups. The slot record and ship id
/// cached by the Refresh methods are what the button handlers, event listeners and timer tick all
/// read.
/// </summary>
public class _MineFleetItem : ListItem
{
    /// <summary>
    /// 1 means deployed, 0 empty, -1 locked and -2 hidden; it changes only through SetState or
    /// Hide.
    /// </summary>
    public int _state { get; private set; }
    private Image _imageIcon;
    private Image _imageIconBg;
    private Image _imgShipType;
    private Text _textName;
    private GameObject _objWait;
    private Text _textRobotNum;
    private Slider _sliderSoldier;

    /// <summary>
    /// Coloured by SetFillRect: green when the troop fraction is above 0.99, yellow otherwise.
    /// </summary>
    private Image _fillRect1;

    private Text _txtInt;

    private GameObject _objWorking;

    private Text _textStatus;
    private Slider _sliderLeftTime;
    private Text _textLeftTime;
    private Button _btnBack;
    private Button _btnSpeedUp;
    private Button _btnToPos;
    public Text TextUnlockDesc;

    [Tooltip("战舰详情")]
    private Button _btnShipDetail;
    [Tooltip("补兵")]
    private Button _btnAddSoldier;
    [Tooltip("位置交换")]
    private Button _btnShipChange;
    [Tooltip("前往军港上阵")]
    private Button _btnGoToShipYard;
    [Tooltip("战舰等级")]
    public Text _textLevel;
    [Tooltip("提示战舰可升品或装备可升级或有专属科技可解锁")]
    private GameObject _busy, _free, _lock;

    /// <summary>
    /// Set only in Refresh; RefreshFree leaves it holding the previous ship's id.
    /// </summary>
    private int _shipId;
    private P_ExploreShip _mineShipInfo;
    /// <summary>
    /// Looked up in RefreshWorkTime; the back, speed-up and go-to-position buttons do nothing while
    /// it is null.
    /// </summary>
    private P_FleetAction_common _actInfo;
    /// <summary>
    /// Cached harvest data for the collecting countdown, valid only for the planet id in
    /// _resPlanetId.
    /// </summary>
    private P_ResHarvest _harvestInfo;
    private int _resPlanetId;
    /// <summary>
    /// Last troop fraction shown on the slider; -1 means nothing has been shown yet, so the first
    /// RefreshSoldier sets the slider without animating.
    /// </summary>
    private float _exSoldier = -1f;
    /// <summary>
    /// These three flags merge several events raised in one frame into a single deferred refresh.
    /// </summary>
    private bool _needRefreshHp = false;
    private bool _needRefreshLv = false;
    private bool _needRefreshStarLv = false;

    /// <summary>
    /// Must run before any Refresh call, because those methods dereference every field found here;
    /// buttons and events are wired only after all lookups are done.
    /// </summary>
    public override void OnCreate()
    {
        _imageIcon = transform.Find<Image>("Busy/Icon/Img_icon");
        _imageIconBg = transform.Find<Image>("Busy/Icon/Img_bg");
        _imgShipType = transform.Find<Image>("Busy/Text_name/ImagesIcon/ImagesIcon");
        _textName = transform.Find<Text>("Busy/Text_name");
        _textRobotNum = transform.Find<Text>("Busy/Wait/Slider/Text_solider");
        _sliderSoldier = transform.Find<Slider>("Busy/Wait/Slider");

        _fillRect1 = transform.Find<Image>("Busy/Wait/Slider/Fill Area/FillRect");

        TextUnlockDesc = transform.Find<Text>("Lock/Text_lockdesc");
        _btnShipDetail = transform.Find<Button>("Busy/Btn_detail");
        _btnAddSoldier = transform.Find<Button>("Busy/Wait/Btn_addsoldier");
        _btnShipChange = transform.Find<Button>("Busy/Wait/Btn_exchange");
        _btnGoToShipYard = transform.Find<Button>("Free");
        _textLevel = transform.Find<Text>("Busy/Icon/Text_lv");

        _txtInt = transform.Find<JDText>("Busy/Wait/Text_01/Text");

        _busy = transform.Find("Busy").gameObject;
        _free = transform.Find("Free").gameObject;
        _lock = transform.Find("Lock").gameObject;

        _textStatus = transform.Find<JDText>("Busy/Working/Text_02/Text");
        _sliderLeftTime = transform.Find<Slider>("Busy/Working/Slider");
        _textLeftTime = transform.Find<JDText>("Busy/Working/Slider/Text_solider");
        _btnBack = transform.Find<Button>("Busy/Working/BtnBack");
        _btnSpeedUp = transform.Find<Button>("Busy/Working/BtnSpeedUp");
        _btnToPos = transform.Find<Button>("Busy/Working/BtnPos");

        _objWait = transform.Find<GameObject>("Busy/Wait");
        _objWorking = transform.Find<GameObject>("Busy/Working");

        InitButtons();
        InitEvents();
    }

    private void InitButtons()
    {
        // Asks the shipyard to restore troops and redraws the bar on success. On failure it shows
        // the message if any soldiers exist, otherwise it opens the jump dialog toward the soldier
        // source.
        _btnAddSoldier.onClick.AddListener(() =>
        {
            Singleton<ShipYardInfo>.Instance.RecoverSoldier(_shipId, RefreshSoldier, (msg) =>
            {
                if (Singleton<SoldierInfo>.Instance.GetAllSoldierNum() > 0)
                {
                    Alert.Ok(msg);
                }
                else
                {
                    DialogManager.Show<_D_JumpConfirm>().OnShow(JumpType.Soldier, 0, null, BaseType.MainBase);
                }
            });
        });

        _btnShipDetail.SetListener(() =>
        {
            P_ShipInfo info = Uinfo.Instance.ShipYard.FindShip(_shipId);
            DialogManager.Show<_D_Airship>().OnShow(info, 1);
            Game.Instance.AudioManager.PlaySound(AudioType.UI, 93);
        });
        // When the slot holds a ship, blocks the swap while that ship is mining, repairing, flying
        // or exploring. A null slot record goes straight to the swap dialog.
        _btnShipChange.SetListener(() =>
        {
            if (_mineShipInfo != null)
            {
                if (Singleton<ExploreShipsInfo>.Instance.IsMineShipWorking(_mineShipInfo.ship_id))
                {
                    Alert.Ok(Lang.Get("该战舰正在采矿中，无法下阵"));
                    return;
                }
                if (Singleton<ExploreShipsInfo>.Instance.IsShipRepairing(_mineShipInfo.ship_id))
                {
                    Alert.Ok(Lang.Get("该战舰正在驻防修复中，无法下阵"));
                    return;
                }
                if (_mineShipInfo.status == ExploreShipState.Flying)
                {
                    Alert.Ok(Lang.Get("该战舰正在航行中，无法下阵"));
                    return;
                }
                if (_mineShipInfo.status == ExploreShipState.Exploring)
                {
                    Alert.Ok(Lang.Get("该战舰正在探索中，无法下阵"));
                    return;
                }
            }
            DialogManager.Show<_D_Top_ChangeBattleFleet>().OnShow(_mineShipInfo);
        });
        // The empty-slot button opens the same swap dialog, passing the empty slot record kept by
        // RefreshFree.
        _btnGoToShipYard.SetListener(() =>
        {
            DialogManager.Show<_D_Top_ChangeBattleFleet>().OnShow(_mineShipInfo);
        });
        _btnBack.onClick.AddListener(() =>
        {
            if (_actInfo != null)
            {
                WorldFleetInfo.Return(_actInfo);
            }
        });
        _btnSpeedUp.onClick.AddListener(() =>
        {
            if (_actInfo != null)
            {
                WorldFleetInfo.SpeedUp(_actInfo);
            }
        });
        _btnToPos.onClick.AddListener(() =>
        {
            if (_actInfo != null)
            {
                // All dialogs are closed before moving the view to the fleet's location.
                DialogManager.CloseAllDialog();
                WorldFleetInfo.GotoLocation(_actInfo);
            }
        });
    }

    private void InitEvents()
    {
        // The three ship listeners share a pattern: ignore the event unless the named dialog is
        // open and this slot holds a ship, then schedule one refresh for the next frame. The flag
        // is cleared inside that callback, so an event after it schedules again.
        EventCenter.Instance.ShipAttributeChanged.AddListener(() =>
        {
            if (!DialogManager.IsDialogShown("_D_MineManager"))
            {
                return;
            }
            if (_mineShipInfo == null || _mineShipInfo.ship_id == 0)
            {
                return;
            }
            if (_needRefreshHp)
            {
                return;
            }
            _needRefreshHp = true;
            _Scheduler.Instance.PerformInNextFrame(() =>
            {
                _needRefreshHp = false;
                RefreshSoldier();
            });
        });
        // Updates only the level text, reading the level fresh from the shipyard.
        EventCenter.Instance.ShipLvChanged.AddListener(() =>
        {
            if (!DialogManager.IsDialogShown("_D_MineManager"))
            {
                return;
            }
            if (_mineShipInfo == null || _mineShipInfo.ship_id == 0)
            {
                return;
            }

            if (_needRefreshLv)
            {
                return;
            }

            _needRefreshLv = true;
            _Scheduler.Instance.PerformInNextFrame(() =>
            {
                _needRefreshLv = false;
                P_ShipInfo info = Uinfo.Instance.ShipYard.FindShip(_shipId);
                _textLevel.text = string.Format(Lang.Get("Lv.{0}"), info.ship_lv);
            });
        });
        // Redraws name, icon, background colour and type icon; the name suffix is ReformNum
        // indexed by star_lv.
        EventCenter.Instance.ShipStarLvChanged.AddListener(() =>
        {
            if (!DialogManager.IsDialogShown("_D_MineManager"))
            {
                return;
            }

            if (_mineShipInfo == null || _mineShipInfo.ship_id == 0)
            {
                return;
            }

            if (_needRefreshStarLv)
            {
                return;
            }

            _needRefreshStarLv = true;
            _Scheduler.Instance.PerformInNextFrame(() =>
            {
                _needRefreshStarLv = false;
                P_ExploreShip mineShipInfo = _mineShipInfo;
                P_ShipInfo info = Uinfo.Instance.ShipYard.FindShip(_shipId);
                _textName.text = string.Format(Lang.Get("<Color={0}> {1} {2}</Color>"), _ColorConfig.GetQuaColorText(Uinfo.Instance.ShipYard.GetShipQua(mineShipInfo.ship_id)), Cfg.Ship.GetShipName(mineShipInfo.ship_id), Constans.ReformNum[info.star_lv]);
                _imageIcon.sprite = Cfg.Ship.GetShipIcon(mineShipInfo.ship_id);
                _imageIconBg.color = _ColorConfig.GetQuaColorHSV(Uinfo.Instance.ShipYard.GetShipQua(mineShipInfo.ship_id));
                _imgShipType.sprite = Cfg.Ship.GetShipTypeNewIcon(info.type);
            });
        });

        // Rereads the slot by its index_pos and redraws it as deployed or empty, depending on
        // whether ship_id is 0. This listener checks _D_StarMeeting, not the dialog name used by
        // the three listeners above.
        EventCenter.Instance.RefreshExploreShipStatus.AddListener(() =>
        {
            if (DialogManager.IsDialogShown<_D_StarMeeting>() && _mineShipInfo != null)
            {
                P_ExploreShip mineShip = Singleton<ExploreShipsInfo>.Instance.GetSlotShip(_mineShipInfo.index_pos);
                if (mineShip.ship_id != 0)
                {
                    Refresh(mineShip);
                }
                else
                {
                    RefreshFree(mineShip);
                }
            }
        });

        // UpdateWorkTs runs every second for every row and returns early by its own checks.
        TimeManager.Instance.TimePassSecond += UpdateWorkTs;
    }

    /// <summary>
    /// Shows a deployed ship. A Free status shows the troop panel; any other status shows the
    /// working panel, its progress and its countdown.
    /// </summary>
    public void Refresh(P_ExploreShip info)
    {
        SetState(1);
        gameObject.SetActive(true);
        _mineShipInfo = info;
        _shipId = info.ship_id;
        P_ShipInfo shipInfo = Uinfo.Instance.ShipYard.FindShip(_shipId);
        // Name colour comes from ship quality, and the suffix comes from ReformNum at the ship's
        // star level.
        _textName.text = string.Format(Lang.Get("<Color={0}> {1} {2}</Color>"), _ColorConfig.GetQuaColorText(Uinfo.Instance.ShipYard.GetShipQua(info.ship_id)), Cfg.Ship.GetShipName(info.ship_id), Constans.ReformNum[shipInfo.star_lv]);
        _imageIcon.sprite = Cfg.Ship.GetShipIcon(info.ship_id);
        _imageIconBg.color = _ColorConfig.GetQuaColorHSV(Uinfo.Instance.ShipYard.GetShipQua(info.ship_id));
        _imgShipType.sprite = Cfg.Ship.GetShipTypeNewIcon(shipInfo.type);
        _textLevel.text = string.Format(Lang.Get("Lv.{0}"), shipInfo.ship_lv);
        _txtInt.text = string.Format(Lang.Get("攻击间隔{0}秒"), Cfg.Ship.GetShipAtkInterval(shipInfo.ship_id));
        if (info.status == ExploreShipState.Free)
        {
            _objWorking.SetActive(false);
            _objWait.SetActive(true);
            RefreshSoldier();
        }
        else
        {
            _objWorking.SetActive(true);
            _objWait.SetActive(false);
            RefreshWorkTime();
        }
    }

    /// <summary>
    /// Keeps the empty slot record so the Free button and the status listener can use its
    /// index_pos.
    /// </summary>
    public void RefreshFree(P_ExploreShip mineShip)
    {
        _mineShipInfo = mineShip;
        SetState(0);
        gameObject.SetActive(true);
    }

    /// <summary>
    /// Slot 4 and above show the council level slotIndex - 2 needed to unlock; for example slot 5
    /// needs level 3. Lower slots show a generic unknown-condition text.
    /// </summary>
    public void RefreshLock(int slotIndex)
    {
        SetState(-1);
        gameObject.SetActive(true);
        if (slotIndex >= 4)
        {
            TextUnlockDesc.text = Lang.Get("星际议会{0}级时特勤舰队舰位{1}解锁",slotIndex - 2,slotIndex);
        }
        else
        {
            TextUnlockDesc.text = string.Format(Lang.Get("舰位解锁条件未知"));
        }
    }

    /// <summary>
    /// Sets -2 directly; SetState's fallback branch would also hide the row.
    /// </summary>
    public void Hide()
    {
        _state = -2;
        gameObject.SetActive(false);
    }

    /// <summary>
    /// States 0, 1 and -1 each activate exactly one of the Free, Busy and Lock groups. Any other
    /// value deactivates the whole row.
    /// </summary>
    private void SetState(int state)
    {
        _state = state;
        if (state == 0)
        {
            _free.SetActive(true);
            _busy.SetActive(false);
            _lock.SetActive(false);
        }
        else if (state == 1)
        {
            _free.SetActive(false);
            _busy.SetActive(true);
            _lock.SetActive(false);
        }
        else if (state == -1)
        {
            _free.SetActive(false);
            _busy.SetActive(false);
            _lock.SetActive(true);
        }
        else
        {
            gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Shows hp/hp_max and the fraction. When the fraction rises from a known earlier value, the
    /// fill keeps the old colour until the tween ends. For example, _exSoldier 0.5 and hp 100/100
    /// give percent 1: the fill stays yellow while the slider tweens to 1, then turns green.
    /// </summary>
    public void RefreshSoldier()
    {
        P_ShipInfo shipInfo = Uinfo.Instance.ShipYard.FindShip(_shipId);
        _textRobotNum.text = string.Format("{0}/{1}", shipInfo.hp, shipInfo.hp_max);
        float percent = (float)shipInfo.hp / shipInfo.hp_max;
        SetFillRect(_exSoldier >= 0 && _exSoldier < percent ? _exSoldier : percent);
        DoAddSoliderEff(percent);

        // Refilling is allowed only while hp is below hp_max.
        _btnAddSoldier.interactable = shipInfo.hp < shipInfo.hp_max;
    }

    /// <summary>
    /// Animates over half a second only for an increase from a known earlier value. Drops and first
    /// displays jump at once. During a tween _exSoldier keeps the old value until it completes.
    /// </summary>
    private void DoAddSoliderEff(float percent)
    {
        if (_exSoldier >= 0f && _exSoldier < percent)
        {
            _sliderSoldier.DOValue(percent, 0.5f).OnComplete(() =>
            {
                SetFillRect(percent);
                _exSoldier = percent;
            });
        }
        else
        {
            _sliderSoldier.value = percent;
            _exSoldier = percent;
        }
    }

    private void SetFillRect(float percent)
    {
        // Anything above 0.99 counts as full.
        if (percent > 0.99)
        {
            _fillRect1.color = _ColorConfig.SliderGreen;
        }
        else
        {
            _fillRect1.color = _ColorConfig.SliderYellow;
        }
    }

    /// <summary>
    /// Progress is elapsed over total time of the fleet action; start 1000, end 1600 and now 1300
    /// give 0.5. By default Back is shown and SpeedUp hidden; Flying swaps them.
    /// </summary>
    private void RefreshWorkTime()
    {
        _actInfo = Singleton<WorldFleetInfo>.Instance.GetFleetInfoByShipId(_shipId);
        if (_actInfo != null)
        {
            long passTime = TimeManager.ServerTimestamp - _actInfo.GetStartTs();
            _sliderLeftTime.value = (float)passTime / (_actInfo.GetEndTs() - _actInfo.GetStartTs());
        }
        _btnBack.gameObject.SetActive(true);
        _btnSpeedUp.gameObject.SetActive(false);
        switch (_mineShipInfo.status)
        {
            case ExploreShipState.Flying:
                _textStatus.text = Lang.Get("航行中...");
                _btnSpeedUp.gameObject.SetActive(true);
                _btnBack.gameObject.SetActive(false);
                break;
            case ExploreShipState.Collecting:
                _textStatus.text = Lang.Get("资源采集中...");
                break;
            case ExploreShipState.Repairing:
                _textStatus.text = Lang.Get("星球修复中...");
                break;
            // Exploring hides Back and overwrites the progress with the explore mission's own
            // start and end timestamps.
            case ExploreShipState.Exploring:
                _textStatus.text = Lang.Get("探索中...");
                _btnBack.gameObject.SetActive(false);
                BIFleetExploreMission exploreMission = Singleton<BaseIntelligenceShipInfo>.Instance.GetExploreMissionByShipId(_shipId);
                long passTime2 = TimeManager.ServerTimestamp - exploreMission.start_ts;
                _sliderLeftTime.value = (float)passTime2 / (exploreMission.end_ts - exploreMission.start_ts);
                break;
            default:
                _textStatus.text = string.Empty;
                break;
        }

        // Fills the countdown at once instead of waiting for the next tick.
        UpdateWorkTs(TimeManager.ServerTimestamp);
    }

    /// <summary>
    /// Runs each second and also from RefreshWorkTime. It works only while _D_StarMeeting is open
    /// and a slot record exists. A Free status matches no case, so only the fleet action progress
    /// is touched.
    /// </summary>
    private void UpdateWorkTs(long serverTime)
    {
        if (!DialogManager.IsDialogShown<_D_StarMeeting>())
        {
            return;
        }

        if (_mineShipInfo == null)
        {
            return;
        }
        if (_actInfo != null)
        {
            long passTime = TimeManager.ServerTimestamp - _actInfo.GetStartTs();
            _sliderLeftTime.value = (float)passTime / (_actInfo.GetEndTs() - _actInfo.GetStartTs());
        }
        switch (_mineShipInfo.status)
        {
            // Both states count down to the fleet action's end timestamp.
            case ExploreShipState.Flying:
            case ExploreShipState.Repairing:
                _textLeftTime.text = WorldUtils.getLastTime_HMS(_actInfo.GetEndTs());
                break;
            // The harvest data is cached per target planet. Until it arrives, the text shows the
            // fleet action countdown with 0 collected.
            case ExploreShipState.Collecting:
                int targetCid = _actInfo.GetEndCid();
                if (_harvestInfo == null || _resPlanetId != targetCid)
                {
                    _textLeftTime.text = string.Format("{0}({1})", WorldUtils.getLastTime_HMS(_actInfo.GetEndTs()), 0);
                    if (_resPlanetId != targetCid)
                    {
                        _harvestInfo = null;
                        _resPlanetId = targetCid;
                        // _resPlanetId is set before the request, so later ticks for the same
                        // target do not send another request while waiting.
                        Singleton<ExploreShipsInfo>.Instance.GetMineResInfo(targetCid, res =>
                        {
                            _harvestInfo = res;
                            _resPlanetId = targetCid;
                            _textLeftTime.text = string.Format("{0}({1})", WorldUtils.getLastTime_HMS(_harvestInfo.ts_end), _harvestInfo.GetNowCollected(serverTime));
                        });
                    }
                }
                else
                {
                    // With cached data, shows the harvest end countdown and the amount collected
                    // at this tick's server time.
                    _textLeftTime.text = string.Format("{0}({1})", WorldUtils.getLastTime_HMS(_harvestInfo.ts_end), _harvestInfo.GetNowCollected(serverTime));
                }
                break;
            // Uses the explore mission's timestamps for both progress and countdown, as
            // RefreshWorkTime does.
            case ExploreShipState.Exploring:
                BIFleetExploreMission exploreMission = Singleton<BaseIntelligenceShipInfo>.Instance.GetExploreMissionByShipId(_shipId);
                long passTime2 = TimeManager.ServerTimestamp - exploreMission.start_ts;
                _sliderLeftTime.value = (float)passTime2 / (exploreMission.end_ts - exploreMission.start_ts);
                _textLeftTime.text = WorldUtils.getLastTime_HMS(exploreMission.end_ts);
                break;
        }
    }
}
/// <summary>
/// A candidate ship row in the selection list; Refresh fills it and binds the deploy action for the
/// given slot.
/// </summary>
public class _MineFleetSelectItem : ListItem
{
    /// <summary>
    /// 战舰图标
    /// </summary>
    public Image ImageIcon;
    /// <summary>
    /// 图标背景
    /// </summary>
    public Image ImageIconBg;
    /// <summary>
    /// 战舰类型
    /// </summary>
    private Image _imgShipType;
    /// <summary>
    /// 战舰名
    /// </summary>
    public Text TextName;

    /// <summary>
    /// Shows the ship score from config, written in Refresh.
    /// </summary>
    private Text _txtScore;
    /// <summary>
    /// 兵力数
    /// </summary>
    public Text TextRobotNum;
    /// <summary>
    /// 选择按钮
    /// </summary>
    public Button BtnSelect;

    /// <summary>
    /// 战舰ID
    /// </summary>
    private int _shipId;

    //编队图标
    private Image _imgTeamID;
    private Text _tetTeamID;

    /// <summary>
    /// 刷新
    /// </summary>
    /// <param name="mineShipId"></param>
    public void Refresh(P_ExploreShip replacedMineShip, int mineShipId)
    {
        P_ShipInfo shipInfo = Uinfo.Instance.ShipYard.FindShip(mineShipId);
        _shipId = mineShipId;
        string shipName = Cfg.Ship.GetShipName(_shipId);
        // Unlike the slot row, the level is part of the name text, and the colour is set on the
        // whole text from quality.
        TextName.text = string.Format(Lang.Get("Lv.{0} {1} {2}"), shipInfo.ship_lv, shipName, Constans.ReformNum[shipInfo.star_lv]);
        TextName.color = _ColorConfig.GetQuaColor(shipInfo.qua);
        _txtScore.text = Lang.Get("评分 {0}", Cfg.Ship.GetShipScore(_shipId));
        ImageIcon.sprite = Cfg.Ship.GetShipIcon(shipInfo.ship_id);
        ImageIconBg.color = _ColorConfig.GetQuaColorHSV(shipInfo.qua);
        _imgShipType.sprite = Cfg.Ship.GetShipTypeNewIcon(shipInfo.type);
        TextRobotNum.text = string.Format(Lang.Get("总兵力") + ": <color=#99FFFFFF>  {0}</color>", shipInfo.hp_max);
        SetTeamIdImg(shipInfo);
        BtnSelect.SetListener(() =>
            {
                if (replacedMineShip.ship_id != 0)
                {
                    _AlertYesNo alert = Alert.YesNo(Lang.Get("确定将 {0}替换{1}部署到特勤舰队吗？", shipName, Cfg.Ship.GetShipName(replacedMineShip.ship_id)));
                    alert.SetYesCallback(() =>
                    {
                        // The first alert closes before the second one opens.
                        alert.Close();
                        _AlertYesNo alert2 = Alert.YesNo(Lang.Get("是否将下阵战舰的装备、舰长和雷达全部卸下？"));
                        alert2.SetYesCallback(() =>
                            {
                                Singleton<ExploreShipsInfo>.Instance.ReplaceMineShip(replacedMineShip, mineShipId, 1, () =>
                                {
                                    DialogManager.CloseDialog<_D_Top_ChangeMineFleet>();
                                    MessageManager.Show(Lang.Get("成功部署!"));
                                });
                                alert2.Close();
                            });
                        alert2.SetNoCallback(() =>
                        {
                            Singleton<ExploreShipsInfo>.Instance.ReplaceMineShip(replacedMineShip, mineShipId, 0, () =>
                            {
                                DialogManager.CloseDialog<_D_Top_ChangeMineFleet>();
                                MessageManager.Show(Lang.Get("成功部署!"));
                            });
                            alert2.Close();
                        });
                    });
                }
                else
                {

                    Singleton<ExploreShipsInfo>.Instance.PutOnMineShip(replacedMineShip, _shipId, () =>
                    {
                        DialogManager.CloseDialog<_D_Top_ChangeMineFleet>();
                        MessageManager.Show(Lang.Get("成功部署!"));
                    });
                }
            }
        );
    }

    /// <summary>
    /// team_id 0 hides the badge. Otherwise the badge colour comes from the quality mapped from the
    /// team id, and its text is the fixed fleet name.
    /// </summary>
    private void SetTeamIdImg(P_ShipInfo info)
    {
        if (info.team_id == 0)
        {
            _imgTeamID.gameObject.SetActive(false);
        }
        else
        {
            _imgTeamID.gameObject.SetActive(true);
            int qua = GameRules.TeamIdToQua(info.team_id);
            _imgTeamID.color = _ColorConfig.GetQuaColorHSV(qua);
            _tetTeamID.text = info.GetFixedFleetName();
        }
    }

    /// <summary>
    /// Must run before Refresh, which writes to every field found here.
    /// </summary>
    public override void OnCreate()
    {
        ImageIcon = transform.Find<Image>("Busy/Icon/Icon");
        ImageIconBg = transform.Find<Image>("Busy/Icon/Bg");
        _imgShipType = transform.Find<Image>("Busy/ImagesIcon/ImagesIcon");
        TextName = transform.FindText("Busy/Text_Name");
        TextRobotNum = transform.FindText("Busy/Num");
        _txtScore = transform.Find<JDText>("Busy/Icon/Text");
        BtnSelect = transform.FindButton("Busy/Btn_01");
        _imgTeamID = transform.Find<Image>("Busy/Image_01");
        _tetTeamID = transform.Find<JDText>("Busy/Image_01/Text");
    }
}
