/*
 * Drives one row of the world collection list, showing a fleet slot as locked, empty, a ship at
 * rest or exploring, a ship on a fleet action, or a ship working a resource or repair planet.
 * OnCreate finds the widgets and wires every button once; each handler reads the row's state
 * fields at click time. Every SetInfo, SetEmpty and SetLocked call begins with Reset, then enables
 * only what its mode needs. Ship events each schedule at most one refresh per frame, and Update
 * redraws countdowns from the server clock.
 */
using UnityEngine;
using UnityEngine.UI;

//世界地图：收集资源 资源点
public class _worldCollection_ResItem : ListItem, IUpdate
{
    ObjectGroup UI;

    Text _txtLocked;
    Text _txtLv;
    Text _txtTitle;
    Text _txtRes;

    Image _imgQua;
    Image _imgShip;
    Image _imgShipType;
    Image _imgExplore;
    Image _imgSoldier;
    Image _imgRes;
    Slider _sliderRes;

    Button _btnDeploy;
    Button _btnHeal;
    Button _btnHeal_Disable;
    Button _btnExchange;
    Button _btnPullout;
    Button _btnPullout2;
    Button _btnLocation;
    Button _btnSpeedup;
    Button _btnShowDetail;
   
    Image _fillRect;

    GameObject _modShip;
    GameObject _modEmpty;
    GameObject _modLocked;

    int _startTs;
    int _endTs;
    /// <summary>
    /// Each flag is set when its event schedules a next-frame refresh and cleared when that refresh
    /// runs; while it is set, more events of the same kind are dropped.
    /// </summary>
    bool _needRefreshHp = false;
    bool _needRefreshLv = false;
    bool _needRefreshStarLv = false;

    /// <summary>
    /// Which of these are non-null decides the row's mode: Update uses the resource branch when
    /// _resInfo and _harvestInfo are set, otherwise the fleet branch when _actInfo is set, and the
    /// pull-out button branches on _repairTeam.
    /// </summary>
    P_ExploreShip _shipInfo;
    P_FleetAction_common _actInfo;
    P_ResplanetFarming _resInfo;
    P_ShipInfo _shipDetail;
    P_ResHarvest _harvestInfo;
    P_RepairTeamInfo _repairTeam;

    long _thisFrameTs;

    public override void OnCreate()
    {
        UI = ObjectGroup.AddOrGet(this.gameObject);
        _modShip = UI.Get<GameObject>("_modShip");
        _modEmpty = UI.Get<GameObject>("_modEmpty");
        _modLocked = UI.Get<GameObject>("_modLocked");

        _txtLocked = UI.Get<Text>("_txtLocked");
        _txtLv = UI.Get<Text>("_txtLv");
        _txtTitle = UI.Get<Text>("_txtTitle");
        _txtRes = UI.Get<Text>("_txtRes");

        _imgQua = UI.Get<Image>("_imgQua");
        _imgShip = UI.Get<Image>("_imgShip");
        _imgSoldier = UI.Get<Image>("_imgSoldier");
        _imgRes = UI.Get<Image>("_imgRes");
        // The lookup keys, not the field names, must match the object names in the row prefab;
        // these two keys differ from their fields.
        _imgShipType = UI.Get<Image>("ImagesIconType");
        _imgExplore = UI.Get<Image>("_imgExpolre");

        _sliderRes = UI.Get<Slider>("_sliderRes");

        _btnDeploy = UI.Get<Button>("_btnDeploy");
        _btnHeal = UI.Get<Button>("_btnHeal");
        _btnHeal_Disable = UI.Get<Button>("_btnHeal_Disable"); 
        _btnExchange = UI.Get<Button>("_btnExchange");
        _btnPullout = UI.Get<Button>("_btnPullout");
        _btnPullout2 = UI.Get<Button>("_btnPullout2");
        _btnLocation = UI.Get<Button>("_btnLocation");
        _btnSpeedup = UI.Get<Button>("_btnSpeedup");
        _btnShowDetail = UI.Get<Button>("_btnShowDetail");

        _fillRect = UI.Get<Image>("FillRect");

        _btnShowDetail.onClick.AddListener(() =>
        {
            // A real ship with a shipyard record opens its detail dialog; an empty or locked slot,
            // whose ship_id is 0, opens the fleet change dialog for that slot instead.
            if (_shipInfo != null && _shipInfo.ship_id > 0 && _shipDetail != null)
            {
                DialogManager.Show<_D_Airship>().OnShow(_shipDetail, 1);
                Game.Instance.AudioManager.PlaySound(AudioType.UI, 93);
            }
            else
            {
                DialogManager.Show<_D_Top_ChangeBattleFleet>().OnShow(_shipInfo);
            }
        });

        //定位
        _btnLocation.onClick.AddListener(() =>
        {
            // The fleet action's target takes priority over the resource planet; with neither set
            // the target is left alone but the dialog still closes.
            if (_actInfo != null)
                WorldTrigger.Inst.SetNextTargetPos(_actInfo.aim_pos);
            else if (_resInfo != null)
                WorldTrigger.Inst.SetNextTargetPos(_resInfo.planet_id);

            //1.4 定位后关界面
            DialogManager.CloseDialog<_D_World_Collection>();
        });

        //出征
        _btnDeploy.onClick.AddListener(() =>
        {
            DialogManager.Show<_D_Top_ChangeBattleFleet>().OnShow(_shipInfo);
        });

        //替换
        _btnExchange.onClick.AddListener(() =>
        {
            DialogManager.Show<_D_Top_ChangeBattleFleet>().OnShow(_shipInfo);
        });

        //补兵
        _btnHeal.onClick.AddListener(() =>
        {
            // Only shown in the resting ship mode, where _shipInfo is set; on success the
            // collection dialog is shown again through OnShow(0) so the rows redraw.
            Singleton<ShipYardInfo>.Instance.RecoverSoldier(_shipInfo.ship_id, () =>
            {
                DialogManager.Show<_D_World_Collection>().OnShow(0);
            }, msg =>
            {
                //兵力不足时，如果兵营有兵，打开界面，兵营没兵，直接跳转
                if (Singleton<SoldierInfo>.Instance.GetAllSoldierNum() > 0)
                {
                    Alert.Ok(msg);
                }
                else
                {
                    DialogManager.Show<_D_JumpConfirm>().OnShow(JumpType.Soldier,0,null,BaseType.MainBase,"");
                }
            });
        });

        //撤回
        _btnPullout.onClick.AddListener(() =>
        {
            // Without a repair team the row is a resource mine and the mine is given up; with one,
            // confirming recalls the repair ship.
            if (_repairTeam == null)
            {
                var d = Alert.YesNo(Lang.Get("是否放弃该资源矿，放弃后将立刻获得已开采的资源。"));
                d.SetYesCallback(() =>
                {
                    d.Close();
                    // Success and failure both reopen the dialog so the list matches the server;
                    // only success also flags the world map for an update.
                    Rpc.SendWithTouchBlocking<P_None>("giveUpResCastle", Json.ToJsonString(_resInfo.planet_id), (data) =>
                    {
                        DialogManager.Show<_D_World_Collection>().OnShow(0);
                        WorldTrigger.Inst.SetWorldUpdate(true);
                    }, (errorMsg) =>
                    {
                        DialogManager.Show<_D_World_Collection>().OnShow(0);
                        Alert.Ok(errorMsg);
                    });
                });
            }
            else
            {
                var d = Alert.YesNo(Lang.Get("是否放弃修复星球"));
                d.SetYesCallback(() =>
                {
                    d.Close();
                    // The confirm callback runs later and reads the field at that time, so it
                    // checks again in case the row was reset or reused meanwhile.
                    if (_repairTeam == null)
                        return;
                    Singleton<ExploreShipsInfo>.Instance.RevertCastleRepairShip(_repairTeam);
                });
            }
        });

        _btnPullout2.onClick.AddListener(() =>
        {
            // Recalls the active fleet action and redraws the collection dialog in the return
            // callback.
            WorldFleetInfo.Return(_actInfo, () =>
            {
            DialogManager.Show<_D_World_Collection>().OnShow(0);
            });
        });

        //加速返航
        _btnSpeedup.onClick.AddListener(() =>
        {
            if (_actInfo != null)
                WorldFleetInfo.SpeedUp(_actInfo,null);

        });

        // Registers the row as an IUpdate with JDBehaviourManager, which drives Update besides the
        // direct calls from SetInfo.
        JDBehaviourManager.RegisterUpdateBehaviour(this);

        InitEvent();

        // Starts non-null, but any Reset clears it, so resource rows depend on the fetch in
        // SetInfo to fill it again.
        _harvestInfo = new P_ResHarvest();
    }

    void InitEvent()
    {
        //战船属性变化
        EventCenter.Instance.ShipAttributeChanged.AddListener(() =>
        {
            //没有打开界面不响应
            if (!DialogManager.IsDialogShown("_D_World_Collection"))
                return;

            //没有切换不响应
            if (_shipInfo == null || _shipInfo.ship_id == 0)
                return;

            //如果已经需要刷新等待刷新过去,一帧内多次变化更新一次
            if (_needRefreshHp == true)
                return;

            _needRefreshHp = true;

            _Scheduler.Instance.PerformInNextFrame(() =>
            {
                _needRefreshHp = false;

                // The event carries no ship data, so the record is looked up again from the
                // shipyard; attribute changes only redraw the HP display.
                _shipDetail = Uinfo.Instance.ShipYard.FindShip(_shipInfo.ship_id);

                RefreshShipHP();
            });

        });


        //战船等级变化
        EventCenter.Instance.ShipLvChanged.AddListener(() =>
        {
            //没有打开界面不响应
            if (!DialogManager.IsDialogShown("_D_World_Collection"))
                return;

            //没有切换不响应
            if (_shipInfo == null || _shipInfo.ship_id == 0)
                return;

            //如果已经需要刷新等待刷新过去,一帧内多次变化更新一次
            if (_needRefreshLv == true)
                return;

            _needRefreshLv = true;

            _Scheduler.Instance.PerformInNextFrame(() =>
            {
                _needRefreshLv = false;

                _shipDetail = Uinfo.Instance.ShipYard.FindShip(_shipInfo.ship_id);

                // Level and star changes also rebuild the level and title text before the HP
                // display.
                SetShipInfo();
                RefreshShipHP();
            });
        });

        //战船星级变化
        EventCenter.Instance.ShipStarLvChanged.AddListener(() =>
        {
            //没有打开界面不响应
            if (!DialogManager.IsDialogShown("_D_World_Collection"))
                return;

            //没有切换不响应
            if (_shipInfo == null || _shipInfo.ship_id == 0)
                return;

            //如果已经需要刷新等待刷新过去,一帧内多次变化更新一次
            if (_needRefreshStarLv == true)
                return;

            _needRefreshStarLv = true;

            // Same flow as the level event but with its own flag, so a level and a star change in
            // one frame each still refresh.
            _Scheduler.Instance.PerformInNextFrame(() =>
            {
                _needRefreshStarLv = false;

                _shipDetail = Uinfo.Instance.ShipYard.FindShip(_shipInfo.ship_id);

                SetShipInfo();
                RefreshShipHP();
            });
        });
    }

    //清理状态
    void Reset()
    {
        // Returns the row to a blank state; every setter depends on this so widgets from a
        // previous mode of a reused row do not stay visible.
        _modLocked.gameObject.SetActive(false);
        _modEmpty.gameObject.SetActive(false);
        _modShip.gameObject.SetActive(false);

        _btnHeal.gameObject.SetActive(false);
        _btnHeal_Disable.gameObject.SetActive(false);
        _btnExchange.gameObject.SetActive(false);
        _btnPullout.gameObject.SetActive(false);
        _btnPullout2.gameObject.SetActive(false);
        _btnLocation.gameObject.SetActive(false);
        _btnSpeedup.gameObject.SetActive(false);

        _imgSoldier.gameObject.SetActive(false);
        _imgRes.gameObject.SetActive(false);
        _imgExplore.gameObject.SetActive(false);

        // The slider is left visible at 0; only the exploring mode hides it again.
        _sliderRes.gameObject.SetActive(true);
        _sliderRes.value = 0;

        _txtLocked.text = "";
        _txtLv.text = "";
        _txtTitle.text = "";
        _txtRes.text = "";

        _shipInfo = null;
        _actInfo = null;
        _resInfo = null;
        _repairTeam = null;
        // With _harvestInfo null, Update skips the resource branch until a fetch result assigns
        // it.
        _harvestInfo = null;

        _fillRect.gameObject.SetActive(false);
    }

    void SetShipInfo()
    {
        // Needs _shipInfo set and the ship present in the shipyard, since _shipDetail is
        // dereferenced for level and star; star_lv must be a valid index into Constans.ReformNum.
        _shipDetail = Uinfo.Instance.ShipYard.FindShip(_shipInfo.ship_id);
        _imgShip.sprite = Cfg.Ship.GetShipIcon(_shipInfo.ship_id);
        _imgQua.color = _ColorConfig.GetQuaColorHSV(Uinfo.Instance.ShipYard.GetShipQua(_shipInfo.ship_id));
        _imgShipType.sprite = Cfg.Ship.GetShipTypeNewIcon(Cfg.Ship.GetShipType(_shipInfo.ship_id));
        _txtLv.text = string.Format(Lang.Get("Lv.{0}"), _shipDetail.ship_lv);
        _txtTitle.text = string.Format(Lang.Get("<Color={0}> {1} {2}</Color>"), _ColorConfig.GetQuaColorText(Uinfo.Instance.ShipYard.GetShipQua(_shipInfo.ship_id)), Cfg.Ship.GetShipBaseData(_shipInfo.ship_id).name, Constans.ReformNum[_shipDetail.star_lv]);
    }

    void RefreshShipHP()
    {
        _imgSoldier.gameObject.SetActive(true);
        // The float cast avoids integer division: hp 300 of 400 gives 0.75, the text 300/400 and a
        // yellow bar; at 400 of 400 the bar turns green.
        _sliderRes.value = (float)_shipDetail.hp / _shipDetail.hp_max;
        _txtRes.text = string.Format("{0}/{1}", _shipDetail.hp, _shipDetail.hp_max);
        if (_shipDetail.hp>= _shipDetail.hp_max)
        {
            _fillRect.color = _ColorConfig.SliderGreen;   
        }
        else
        {
            _fillRect.color = _ColorConfig.SliderYellow;   
        }
        _fillRect.gameObject.SetActive(true);
    }

    //设置特勤舰队信息
    public void SetInfo(P_ExploreShip shipInfo)
    {
        Reset();
        _modShip.gameObject.SetActive(true);
        _shipInfo = shipInfo;
        SetShipInfo();
        
        //正在探索
        if (_shipInfo.status == ExploreShipState.Exploring)
        {
            _sliderRes.gameObject.SetActive(false);
            _btnLocation.gameObject.SetActive(true);
            _imgExplore.gameObject.SetActive(true);
        }
        else
        {
            RefreshShipHP();
            _btnExchange.gameObject.SetActive(true);
            _btnHeal_Disable.gameObject.SetActive(_shipDetail.hp >= _shipDetail.hp_max);
            _btnHeal.gameObject.SetActive(_shipDetail.hp < _shipDetail.hp_max);
        }
    }

    //设置特勤队 出征 状态
    public void SetInfo(P_ExploreShip shipInfo, P_FleetAction_common actInfo)
    {
        Reset();
        _modShip.gameObject.SetActive(true);
        _shipInfo = shipInfo;
        _actInfo = actInfo;

        SetShipInfo();
        RefreshShipHP();
        _btnSpeedup.gameObject.SetActive(true);
        _btnLocation.gameObject.SetActive(true);
        // With status 1 or higher the pull-out button stays hidden and speedup takes its position;
        // below 1 speedup moves to the locate button's position and pull-out is shown.
        if (_actInfo.GetStu() >=1)
        {
            _btnSpeedup.transform.localPosition = _btnPullout2.transform.localPosition;
        }
        else
        {
            _btnSpeedup.transform.localPosition = _btnLocation.transform.localPosition;
            _btnPullout2.gameObject.SetActive(true);
        }
    }

    //资源点
    public void SetInfo(P_ExploreShip shipInfo,P_ResplanetFarming resInfo)
    {
        Reset();
        _fillRect.gameObject.SetActive(true);
        // A record with an item id of 0 or more and no ship_id fetches harvest data for the
        // planet; anything else is treated as a castle repair whose timing comes from the matching
        // repair team.
        if (resInfo.itemid>=0 && resInfo.ship_id == 0)
        {
            Singleton<ExploreShipsInfo>.Instance.GetMineResInfo(resInfo.planet_id, (res) =>
            {
                _harvestInfo = res;
                Update();
            });
        }
        else
        {
            //修复城建
            WorldInfo.Inst.GetCastleInfoByPlanetId(resInfo.planet_id, data =>
            {
                // Takes the first team whose ship matches; if none does, _repairTeam and
                // _harvestInfo stay null and no countdown is drawn.
                for (int i = 0; i < data.repair_team_list.Count; i++)
                {
                    var r = data.repair_team_list[i];
                    if (r.ship_id == resInfo.ship_id)
                    {
                        _repairTeam = r;
                        _harvestInfo = new P_ResHarvest()
                        {
                            ts_start = (int) r.start_ts,
                            ts_end = (int) r.end_ts
                        };
                        Update();
                        break;
                    }
                }
            });
        }

        _modShip.gameObject.SetActive(true);
        _shipInfo = shipInfo;
        _resInfo = resInfo;
        SetShipInfo();
        _fillRect.color = _ColorConfig.SliderYellow;
        _imgRes.gameObject.SetActive(true);

        //图标
        string resIcon;
        // Picks the resource icon by item id; -1 has its own icon and any unlisted id gets the
        // default one.
        switch (_resInfo.itemid)
        {
            case 1:
                resIcon = "Icon/icon_194";
                break;
            case 2:
                resIcon = "Icon/icon_193";
                break;
            case 3:
                resIcon = "Icon/icon_195";
                break;
            case 10:
                resIcon = "Icon/icon_192";
                break;
            case 301:
                resIcon = "Icon/icon_351";
                break;
            case -1:
                resIcon = "Icon/icon_225";
                break;
            default:
                resIcon = "Icon/icon_226";
                break;
        }

        _imgRes.sprite = JDResources.Load<Sprite>(resIcon);
        // If no callback has assigned _harvestInfo yet, it is still null from Reset and this call
        // leaves the resource text and slider unchanged; the callbacks call Update themselves.
        Update();
        _btnPullout.gameObject.SetActive(true);
        _btnLocation.gameObject.SetActive(true);
    }

    //设置空队伍
    public void SetEmpty(P_ExploreShip shipInfo)
    {
        Reset();
        // Keeps the slot's ship record so the detail button can open the fleet change dialog for
        // it.
        _shipInfo = shipInfo;
        _modEmpty.gameObject.SetActive(true);
    }

    /// <summary>
    /// 设置锁 
    /// index_pos 描述所在位置
    /// </summary>
    public void SetLocked(int index_pos)
    {
        Reset();
        // A placeholder record with ship_id 0 carries the slot index; the event handlers ignore
        // rows whose ship_id is 0.
        _shipInfo = new P_ExploreShip();
        _shipInfo.ship_id = 0;
        _shipInfo.index_pos = index_pos;

        _modLocked.gameObject.SetActive(true);
        // Slots from index 4 name the required level as the index minus 2: slot 5 asks for level
        // 3.
        if (index_pos >= 4)
            _txtLocked.text = Lang.Get("星际议会{0}级时特勤舰队舰位{1}解锁", index_pos-2, index_pos);
        else
            _txtLocked.text = string.Format(Lang.Get("需开启特勤舰队"));
    }

    //刷新
    public void Update()
    {
        _thisFrameTs = TimeManager.ServerTimestamp;
        if (_resInfo != null && _harvestInfo != null)
        {
            if (_repairTeam == null)
            {
                // Mines show remaining time plus the amount collected so far; repair rows show
                // only remaining time.
                _txtRes.text = Lang.Get("{0}({1})", WorldUtils.getLastTime_HMS(_harvestInfo.ts_end), _harvestInfo.GetNowCollected(_thisFrameTs));
            }
            else
            {
                _txtRes.text = WorldUtils.getLastTime_HMS(_harvestInfo.ts_end);
            }
            // Progress is elapsed over total: start 1000, end 4600 and now 2800 give 1800 / 3600 =
            // 0.5.
            _sliderRes.value = (float)(_thisFrameTs - _harvestInfo.ts_start) / (_harvestInfo.ts_end - _harvestInfo.ts_start);
        }
        else if (_actInfo != null)
        {
            // Status 1 gets the return label and any other status the deploy label, each followed
            // by the time left until the reach timestamp.
            if (_actInfo.GetStu() == 1)
            {
                _txtRes.text = string.Format(Lang.Get("返航 {0}"), WorldUtils.getLastTime_HMS(_actInfo.GetReachTs()));
            }
            else
            {
                _txtRes.text = string.Format(Lang.Get("出征 {0}"), WorldUtils.getLastTime_HMS(_actInfo.GetReachTs()));
            }
        }
    }

   
}
