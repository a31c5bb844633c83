/*
 * Drives one war entry in a planet-war list: it shows attacker, defender and a countdown, and
 * decides which of the join, call-backup and return buttons appear and where they sit. Init must
 * run first; it looks up the children, wires the buttons and subscribes to events. SetInfo then
 * loads a war and its target planet. For the two legendary pirate planet types it also requests
 * the war detail, and when that arrives through StateWarDetail or Update2108WarDetail, RefreshList
 * fills the fleet list. Push and fleet-change events request the detail again while the entry is
 * active. UpdateSecond ticks the countdown and tells the owning module once the war has ended.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;
using UnityEngine.UI;
using System.Linq;

public class _PlanetWar_item
{
    GameObject _fleetHide;
    GameObject _fleetShow;
    ListView _fleetList;
    Button _btnShowFleet;
    Button _btnHideFleet;
    RectTransform _content;

    Text _txtFleetCount;
    Text _txtFleetCount2;
    GameObject _alertBlitz;
    /// <summary>
    /// Battle info from the last detail that RefreshList accepted. It stays null until then, and
    /// IfThisWarExsit and the pirate branches of Engage depend on it.
    /// </summary>
    P_War _warInfo;

    public GameObject gameObject { get; private set; }
    Button _btnEngage;
    Button _btnCallBackup;
    Button _btnReturn;
    RectTransform _mainRect;
    Image _state1;
    Image _state2;
    Button _playerBtn1;
    Button _playerBtn2;
    Text _playerInfo1;
    Text _playerInfo2;
    Text _SoldierNum1;
    Text _SoldierNum2;
    Text _txtLeagueName1;
    Text _txtLeagueName2;
    Text _timeInfo;
    Text _txtBlitz;
    System.Action _callClose;
    P_PlanetWarInfo _actionInfo;
    P_WorldUnitInfo _targetInfo;
    /// <summary>
    /// Copied from the action info in SetInfo. A value of zero or less stops UpdateSecond from
    /// counting down or ending the war.
    /// </summary>
    int _endTs;
    ObjectGroup UI;
    _PlanetWar_mod _mainMod;
    /// <summary>
    /// The call-backup button's prefab position, read in Init before anything moves it. The center
    /// variant below is the same point with x set to 0 and is used when that button stands alone.
    /// </summary>
    Vector3 _btnLeftPos;
    Vector3 _btnCenterPos;
    GameObject _giftOfLegendTag;
    /// <summary>
    /// Engage button sprite captured in SetButtonClick and passed to WorldUtils.SetAtkButtonSprite
    /// on every SetInfo.
    /// </summary>
    Sprite _defaultS_Engage;
    /// <summary>
    /// The player's fleet actions, fetched in SetInfo. The return button acts on the first entry.
    /// </summary>
    List<P_FleetAction_common> _fleets;

    public void Init(ObjectGroup obj, System.Action callClose, _PlanetWar_mod mainMod)
    {
        _callClose = callClose;
        UI = obj;
        gameObject = UI.gameObject;
        _mainMod = mainMod;
        _mainRect = UI.gameObject.GetComponent<RectTransform>();
        _fleetHide = UI.Get<GameObject>("_fleetHide");
        _fleetShow = UI.Get<GameObject>("_fleetShow");
        // Rows of WarJoinItem under ScrollView. RefreshList clears and refills them.
        _fleetList = ListView.Create<WarJoinItem>(UI.Get<Transform>("ScrollView"));
        _content = UI.Get<RectTransform>("Content");
        _btnShowFleet = UI.Get<Button>("_btnShowFleet");
        _btnHideFleet = UI.Get<Button>("_btnHideFleet");
        _txtFleetCount = UI.Get<Text>("_txtFleetCount");
        _txtFleetCount2 = UI.Get<Text>("_txtFleetCount2");
        _alertBlitz = UI.Get<GameObject>("_alertBlitz");
        _txtBlitz = UI.Get<Text>("_txtBlitz");

        _btnEngage = obj.Get<Button>("_btnEngage");
        _btnCallBackup = obj.Get<Button>("_btnCallBackup");

        _btnLeftPos = _btnCallBackup.transform.localPosition;
        _btnCenterPos = _btnLeftPos;
        _btnCenterPos.x = 0;

        _btnReturn = obj.Get<Button>("_btnReturn");
        _playerBtn1 = obj.Get<Button>("_playerBtn1");
        _playerBtn2 = obj.Get<Button>("_playerBtn2");
        _state1 = obj.Get<Image>("_state1");
        _state2 = obj.Get<Image>("_state2");
        _playerInfo1 = _playerBtn1.GetComponent<Text>();
        _playerInfo2 = _playerBtn2.GetComponent<Text>();
        _SoldierNum1 = obj.Get<Text>("_SoldierNum1");
        _SoldierNum2 = obj.Get<Text>("_SoldierNum2");
        _txtLeagueName1 = obj.Get<Text>("_txtLeagueName1");
        _txtLeagueName2 = obj.Get<Text>("_txtLeagueName2");
        _timeInfo = obj.Get<Text>("_timeInfo");
        _giftOfLegendTag = obj.Get<GameObject>("GiftOfLegend");

        // Must follow the button lookups, because it also reads the engage button's sprite and
        // label.
        SetButtonClick();

        // Both detail handlers act only while the entry is active and its target has the matching
        // pirate type, so an entry never reads the other store's detail.
        EventCenter.Instance.StateWarDetail.AddListener(() =>
        {
            if (UI.gameObject.activeSelf && CheckLegendPirate())
            {
                RefreshList();
            }
        });

        EventCenter.Instance.Update2108WarDetail.AddListener(() =>
        {
            if (UI.gameObject.activeSelf && Check2108LegendPirate())
            {
                RefreshList();
            }
        });

        // A fleet change asks for fresh detail when its uid_atk equals this war's gtid or matches
        // any uid in the held detail's user list. The branch picks the StateWarInfo store or the
        // ActInfo_2108 store by target type.
        EventCenter.Instance.FleetActionChange_OnPush.AddListener(delegate (P_FleetAction_common c1)
        {
            if (UI.gameObject.activeSelf && CheckLegendPirate())
            {
                if (c1.uid_atk == _actionInfo.gtid)
                {
                    CallUpdateWarDetail();
                }
                else
                {
                    P_WarDetailForShow w = Singleton<StateWarInfo>.Instance.WarDetail;
                    if (w != null && w.userList != null)
                    {
                        for (var i = 0; i < w.userList.Count; i++)
                        {
                            if (w.userList[i].uid == c1.uid_atk)
                            {
                                CallUpdateWarDetail();
                                break;
                            }
                        }
                    }
                }
            }
            else if (UI.gameObject.activeSelf && Check2108LegendPirate())
            {
                // ActInfo_2108.Instance can be null here, and returning early avoids reading
                // WarDetail from it.
                if (ActInfo_2108.Instance == null) { return; }
                if (c1.uid_atk == _actionInfo.gtid)
                {
                    CallUpdateWarDetail();
                }
                else
                {
                    P_WarDetailForShow w = ActInfo_2108.Instance.WarDetail;
                    if (w != null && w.userList != null)
                    {
                        for (var i = 0; i < w.userList.Count; i++)
                        {
                            if (w.userList[i].uid == c1.uid_atk)
                            {
                                CallUpdateWarDetail();
                                break;
                            }
                        }
                    }
                }
            }
        });

        // Raw pushes are handled only while the _D_JoinBattle dialog is shown and the target is a
        // regular legend pirate. Opcode 2015 carries fleet-action JSON that is matched as in the
        // handler above. Opcode 2018 carries a planet id as text, and int.Parse throws if that
        // text is not a number. The other listed opcodes request detail unconditionally.
        EventCenter.Instance.Push.AddListener(delegate (int opcode, string data)
        {
            if (DialogManager.IsDialogShown<_D_JoinBattle>())
            {
                if (!CheckLegendPirate())
                    return;

                switch (opcode)
                {
                    case 2015:
                        P_FleetAction_common nowA = JsonMapper.ToObject<P_FleetAction_common>(data);
                        if (nowA.uid_atk == _actionInfo.gtid)
                        {
                            CallUpdateWarDetail();
                        }
                        else
                        {
                            P_WarDetailForShow w = Singleton<StateWarInfo>.Instance.WarDetail;
                            if (w != null && w.userList != null)
                            {
                                for (var i = 0; i < w.userList.Count; i++)
                                {
                                    if (w.userList[i].uid == nowA.uid_atk)
                                    {
                                        CallUpdateWarDetail();
                                        break;
                                    }
                                }
                            }
                        }
                        break;
                    case 2018:
                        if (int.Parse(data) == _targetInfo.planet_id)
                        {
                            CallUpdateWarDetail();
                        }
                        break;
                    case 2026:
                    case 2100:
                        CallUpdateWarDetail();
                        break;
                    case 2653:
						CallUpdateWarDetail();
                        break;
                    case 2652:
						CallUpdateWarDetail();
                        break;
                }
            }
        });
    }

    bool CheckLegendPirate()
    {
        return _targetInfo != null && _targetInfo.GetPlanetType() == PlanetType.PirateLegend;
    }

    bool Check2108LegendPirate()
    {
        return _targetInfo != null && _targetInfo.GetPlanetType() == PlanetType.Act2108LegendPirate;
    }

    /// <summary>
    /// The request's answer comes back as one of the detail events, which leads to RefreshList. If
    /// no detail has been accepted yet, or its end time has passed, the entry alerts and closes
    /// through the owner's callback instead of requesting anything.
    /// </summary>
    void CallUpdateWarDetail()
    {
        if (UI.gameObject.activeSelf)
        {
            if (!IfThisWarExsit())
            {
                Alert.Ok(Lang.Get("战斗已结束"), null);
                _callClose.Invoke();
            }
            else
            {
                if(Check2108LegendPirate())
                {
                    ActInfo_2108.Instance.GetWarDetail(_actionInfo.gtid);
                }
                else
                {
                    Uinfo.Instance.StateWar.GetDetail(_actionInfo.gtid);
                }
                
            }
        }
    }

    /// <summary>
    /// Branches are checked in order and the first match wins. Each branch that opens a dialog then
    /// calls the close callback. A blocked join only alerts and leaves the entry open.
    /// </summary>
    void Engage()
    {
        if (_actionInfo.uid == 101 && Singleton<PlayerInfo>.Instance.IsMyLeague(_actionInfo.def_league, false))
        {
            DialogManager.Show<_D_Reinforce>().OnShow(_targetInfo);
            _callClose();
        }
        else if (_actionInfo.land_type >= 10001 && _actionInfo.land_type <= 10005)
        {
            if (_actionInfo.atk_base_type == 1 || _actionInfo.atk_base_type == 4)
            {
                if (_actionInfo.def_league != Singleton<PlayerInfo>.Instance.Info.ustate)
                {
                    Alert.Ok(Lang.Get("单人攻击不可中途加入进攻"));
                    return;
                }
            }

            DialogManager.Show<_D_FleetAction_base>().OnShowPlayerWar(_targetInfo,_actionInfo.gtid, _actionInfo.end_ts);
            _callClose();
        }
        else if (_targetInfo.GetPlanetType() == PlanetType.PirateLegend)
        {
            // Clicking does nothing until a detail has set _warInfo. This branch passes gtid 0 and
            // takes the end time from the detail, not from the action info.
            if (_warInfo == null)
                return;
            DialogManager.Show<_D_FleetAction_base>().OnShowLegendPirate_Join(_targetInfo, 0, _warInfo.end_ts);
            _callClose();
        }
        else if (_targetInfo.GetPlanetType() == PlanetType.Act2108CopyBase)
        {
            // Attacks with atk_base_type 1 or 4 can only be joined when the defending league
            // equals the player's ustate.
            if (_actionInfo.atk_base_type == 1 || _actionInfo.atk_base_type == 4)
            {
                if (_actionInfo.def_league != Singleton<PlayerInfo>.Instance.Info.ustate)
                {
                    Alert.Ok(Lang.Get("单人攻击不可中途加入进攻"));
                    return;
                }
            }
            DialogManager.Show<_D_FleetAction_base>().OnShowCopyBaseJoinWar(_targetInfo,_actionInfo.gtid, _actionInfo.end_ts);
            _callClose();
        }
        else if (_targetInfo.GetPlanetType() == PlanetType.Act2108LegendPirate)
        {
            if (_warInfo == null)
            {
                return;
            }
            DialogManager.Show<_D_FleetAction_base>().OnShow2108LegendPirate_Join(_targetInfo, _warInfo.gtid, _warInfo.end_ts);
            _callClose();
        }
        else
        {
            DialogManager.Show<_D_FleetAction_base>().OnShowPlanetWar(_targetInfo, _actionInfo.gtid, _actionInfo.end_ts);
            _callClose();
        }
    }

    void ShowTime()
    {
        // Called once from ShowUI and then every second by UpdateSecond.
        _timeInfo.text = WorldUtils.GetLaseTime_HMS_v(_endTs);
    }

    /// <summary>
    /// SetInfo later overwrites both player texts with attacker and defender labels, so only the
    /// soldier counts and the time set here remain visible.
    /// </summary>
    void ShowUI()
    {
        _playerInfo1.text = string.Format(Lang.Get("[{0}]{1}"),
            Singleton<ServerLeagueList>.Instance.GetLeagueBasicInfo(_actionInfo.league_id).name,
            _actionInfo.tname);

        _playerInfo2.text = string.Format(Lang.Get("[{0}]{1}"),
            Singleton<ServerLeagueList>.Instance.GetLeagueBasicInfo(_actionInfo.def_league).name,
            _targetInfo.planet_name2);
        _SoldierNum1.text = string.Format(Lang.Get("参战兵力: {0}"), GLobal.NumFormat(_actionInfo.atk_soldier));
        _SoldierNum2.text = string.Format(Lang.Get("参战兵力: {0}"), GLobal.NumFormat(_actionInfo.def_soldier));

        ShowTime();
    }
    public void Show()
    {
        // Show goes through UI.gameObject and Hide through gameObject. Init sets both to the same
        // object.
        UI.gameObject.SetActive(true);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    public void SetY(float Y)
    {
        // The x position is fixed at 5, and the caller supplies only the vertical slot.
        gameObject.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(5, Y, 0);
    }

    public void RefreshLayout()
    {
        JDDebug.Dump(_content, "RefreshLayout");
        // Each WarJoinItem gets this as a callback so the content can resize right away when a row
        // changes height.
        LayoutRebuilder.ForceRebuildLayoutImmediate(_content);
    }

    bool IfThisWarExsit()
    {
        // A war counts as live only with accepted battle info whose end_ts is still after the
        // server time.
        return _warInfo != null && _warInfo.end_ts > TimeManager.ServerTimestamp;
    }

    /// <summary>
    /// The detail source is picked by the target's area, not by its planet type as in the event
    /// handlers.
    /// </summary>
    public void RefreshList()
    {
        P_WarDetailForShow detailForShow;
        if(_targetInfo.IsIn2108Area())
        {
            detailForShow = ActInfo_2108.Instance.WarDetail;
        }
        else
        {
            detailForShow = Singleton<StateWarInfo>.Instance.WarDetail;
        }

        // The held detail is shared by every entry, so detail for another war is skipped.
        if (detailForShow.battle_info != null && detailForShow.battle_info.gtid != _actionInfo.gtid)
        {
            return;
        }

        _fleetList.Clear();
        _warInfo = detailForShow.battle_info;
        if (IfThisWarExsit())
        {
            // The count uses the full user list, while the rows below stop at 50.
            _txtFleetCount.text = string.Format(Lang.Get("参战舰队:{0}"), detailForShow.userList.Count);
            _txtFleetCount2.text = _txtFleetCount.text;
            JDDebug.Dump(_warInfo, "_warInfo");
            JDDebug.Dump(_actionInfo, "_actionInfo");
            _SoldierNum1.text = string.Format(Lang.Get("参战兵力: {0}"), GLobal.NumFormat(_actionInfo.atk_soldier));
            _SoldierNum2.text = string.Format(Lang.Get("参战兵力: {0}"), GLobal.NumFormat(_warInfo.def_soldier));
        }

        int total = 0;
        // At most 50 rows are added, and the attacker total sums only those rows. For example, 60
        // users with 100 soldiers each give 50 rows and a total of 5000, which replaces the
        // attacker soldier text set above.
        for (int i = 0, imax = Mathf.Min(50, detailForShow.userList.Count) ; i < imax; i++)
        {
            _fleetList.AddItem<WarJoinItem>().Refresh(detailForShow.battle_info.land_type, detailForShow.userList[i], RefreshLayout, _actionInfo.gtid);
            total += detailForShow.userList[i].soldier;
        }

        _SoldierNum1.text = string.Format(Lang.Get("参战兵力: {0}"), GLobal.NumFormat(total));
    }

    public void SetInfo(P_PlanetWarInfo p, P_WorldUnitInfo planet)
    {
        JDDebug.Dump(p, "WarInfo");
        JDDebug.Dump(planet, "planetInfo");

        _actionInfo = p;
        _targetInfo = planet;

        // Both state images are always hidden here.
        _state1.gameObject.SetActive(false);
        _state2.gameObject.SetActive(false);
        _txtLeagueName1.text = Singleton<ServerLeagueList>.Instance.GetLeagueBasicInfo(p.league_id).name;
        _txtLeagueName2.text = Singleton<ServerLeagueList>.Instance.GetLeagueBasicInfo(p.def_league).name;

        _endTs = _actionInfo.end_ts;

        // The legend tag shows only when remain_legend is exactly 1.
        _giftOfLegendTag.SetActive(p.remain_legend == 1);

        ShowUI();

        _btnEngage.gameObject.SetActive(true);
        _btnReturn.gameObject.SetActive(false);

        // The engage label depends on whether the current user is the planet's cqr_uid. The rest
        // of this block applies only when they are.
        if (planet.cqr_uid != User.Uid)
        {
            _btnEngage.GetComponentInChildren<Text>().text = Lang.Get("加入战役");
        }
        else
        {
            _btnEngage.GetComponentInChildren<Text>().text = Lang.Get("增援战役");

            // On the player's own castle, engage stays hidden unless some moon entry has a
            // non-null base type and a positive value.
            if (planet.planet_id == Singleton<PlayerInfo>.Instance.Info.castle_id)
            {
                _btnEngage.gameObject.SetActive(false);

                foreach (var moonInfo in Uinfo.Instance.Moon.MoonList)
                {
                    if (moonInfo.Key != BaseType.BaseType_Null && moonInfo.Value > 0)
                    {
                        _btnEngage.gameObject.SetActive(true);
                        break;
                    }
                }
            }

            var playerAreaId = WorldPositionCul.GetAreaIndex(_targetInfo.planet_id);


            int actionAreadId = 0;

            // For any other planet, engage shows only when the target's area equals the player's
            // area.
            bool isSamelAtk = playerAreaId == WorldPosition.GetPlayerAreaIndex();

            if (_targetInfo.planet_id != Singleton<PlayerInfo>.Instance.Info.castle_id)
            {
                _btnEngage.gameObject.SetActive(isSamelAtk);
            }

            // If engage is still hidden, each qualifying moon on another planet is tried through
            // CheckFleetCrossArea, and the first moon that allows it leaves the button shown.
            if (!_btnEngage.gameObject.activeSelf)
            {
                foreach (var moonInfo in Uinfo.Instance.Moon.MoonList)
                {
                    if (moonInfo.Key != BaseType.BaseType_Null && moonInfo.Value > 0 && moonInfo.Value != _targetInfo.planet_id)
                    {
                        actionAreadId = WorldPositionCul.GetAreaIndex(moonInfo.Value);


                        _btnEngage.gameObject.SetActive(WorldUtils.Inst.CheckFleetCrossArea(moonInfo.Key, FLEET_ACTION_TYPE.PLAYER, _targetInfo.planet_id, isSamelAtk, playerAreaId == actionAreadId));

                        if (_btnEngage.gameObject.activeSelf)
                        {
                            break;
                        }
                    }
                }
            }
        }

        _fleets = Singleton<WorldFleetInfo>.Instance.GetPlayerFleetAction(false);
        // Call-backup shows only when the player's league_id is not 1, the land type is a player
        // target, and the user is the conqueror or the war's uid. The positions set in this block
        // are overridden for call-backup just below.
        if (Singleton<PlayerInfo>.Instance.Info.league_id != 1)
        {
            if (PlanetTypeID.IsPlayerTarget(p.land_type))
            {
                if (planet.cqr_uid == User.Uid || p.uid == User.Uid)
                {
                    _btnCallBackup.gameObject.SetActive(true);
                    if (_btnEngage != null)
                    {
                        _btnEngage.transform.localPosition = new Vector3(150, -108, 0);
                        _btnCallBackup.transform.localPosition = new Vector3(-150, -108, 0);
                    }
                    else
                    {
                        _btnCallBackup.transform.localPosition = new Vector3(0, -108, 0);
                    }
                }
                else
                {
                    if (_btnEngage != null)
                    {
                        _btnEngage.transform.localPosition = new Vector3(0, -108, 0);
                    }
                    _btnCallBackup.gameObject.SetActive(false);
                }
            }
            else
            {
                if (_btnEngage != null)
                {
                    _btnEngage.transform.localPosition = new Vector3(0, -108, 0);
                }
                _btnCallBackup.gameObject.SetActive(false);
            }
        }
        else
        {
            if (_btnEngage != null)
            {
                _btnEngage.transform.localPosition = new Vector3(0, -108, 0);
            }
            _btnCallBackup.gameObject.SetActive(false);
        }

        // The final call-backup position depends only on whether engage or return is visible. For
        // example, if both are hidden, it moves to x 0.
        if (_btnEngage.gameObject.activeSelf || _btnReturn.gameObject.activeSelf)
        {
            _btnCallBackup.transform.localPosition = _btnLeftPos;
        }
        else
        {
            _btnCallBackup.transform.localPosition = _btnCenterPos;
        }

        WorldUtils.SetAtkButtonSprite(_btnEngage, Singleton<WorldFleetInfo>.Instance.CheckFleetFree(), _defaultS_Engage);

        // These lines replace the player texts from ShowUI. The defender name source is chosen by
        // planet type, and NPC targets use a config lookup keyed by planet id, land type and
        // defending league.
        _playerInfo1.text = string.Format(Lang.Get("[攻]{0}"), p.tname);
        if (PlanetTypeID.GetPlanetType(p.land_type) == PlanetType.NPC)
            _playerInfo2.text = string.Format(Lang.Get("[守]{0}"), Cfg.CastleName.GetPlanetName(p.planet_id, p.land_type, p.def_league));
        else if (_targetInfo.GetPlanetType() == PlanetType.PirateLegend)
            _playerInfo2.text = string.Format(Lang.Get("[守]{0}"), _targetInfo.GetPlanetLvName());
        else if (_targetInfo.GetPlanetType() == PlanetType.Act2108StarGate
            || _targetInfo.GetPlanetType() == PlanetType.CircularRuins
            || _targetInfo.GetPlanetType() == PlanetType.Act2108CopyBase)
            _playerInfo2.text = string.Format(Lang.Get("[守]{0}"), _targetInfo.planet_name2);
        else if (_targetInfo.GetPlanetType() == PlanetType.Act2108LegendPirate)
        {
            _playerInfo2.text = string.Format(Lang.Get("[守]{0}"), _targetInfo.GetPlanetLvName());
        }
        else
            _playerInfo2.text = string.Format(Lang.Get("[守]{0}"), p.planet_name);

        // Legend pirate types start with the fleet section collapsed and request detail, which
        // arrives later through an event. All other types drop the fleet section entirely.
        if (planet.GetPlanetType() == PlanetType.PirateLegend)
        {
            HideFleet();
            Uinfo.Instance.StateWar.GetDetail(_actionInfo.gtid);
        }else if(planet.GetPlanetType() == PlanetType.Act2108LegendPirate)
        {
            HideFleet();
            ActInfo_2108.Instance.GetWarDetail(_actionInfo.gtid);
        }
        else
        {
            CloseFleet();
        }
        _alertBlitz.gameObject.SetActive(false);
        // For player and decoration targets, a single-base attack (atk_base_type 1) by a league
        // other than the player's shows an alert and hides all three buttons, overriding the
        // choices made above.
        switch (PlanetTypeID.GetPlanetType(_actionInfo.land_type))
        {
            case PlanetType.Player:
            case PlanetType.Deco_Flower:
            case PlanetType.Deco_Memorial:
            case PlanetType.Deco_GoldenFleet:
                if (_actionInfo.atk_base_type == 1 && !Singleton<PlayerInfo>.Instance.IsMyLeague(_actionInfo.def_league, false))
                {
                    _txtBlitz.text = Lang.Get("单人攻击不可中途加入");
                    _alertBlitz.gameObject.SetActive(true);

                    _btnEngage.gameObject.SetActive(false);
                    _btnCallBackup.gameObject.SetActive(false);
                    _btnReturn.gameObject.SetActive(false);
                }
                break;
        }

        // Compared against the localized text, so this matches only when the name equals the
        // current translation.
        if (p.tname == Lang.TranslateJsonString("一队海盗"))
        {
            _btnEngage.gameObject.SetActive(false);
            _btnCallBackup.gameObject.SetActive(false);
            _btnReturn.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// These three methods set the entry height: 348 with no fleet section, 483 with the collapsed
    /// header, and 880 with the list expanded.
    /// </summary>
    public void CloseFleet()
    {
        _mainRect.sizeDelta = new Vector2(686, 348);
        _fleetHide.gameObject.SetActive(false);
        _fleetShow.gameObject.SetActive(false);
    }
    public void HideFleet()
    {
        _mainRect.sizeDelta = new Vector2(686, 483);
        _fleetHide.gameObject.SetActive(true);
        _fleetShow.gameObject.SetActive(false);
    }

    public void ShowFleet()
    {
        _mainRect.sizeDelta = new Vector2(686, 880);
        _fleetHide.gameObject.SetActive(false);
        _fleetShow.gameObject.SetActive(true);
    }

    public void SetButtonClick()
    {
        _btnShowFleet.onClick.AddListener(() =>
        {
            ShowFleet();
        });
        _btnHideFleet.onClick.AddListener(() =>
        {
            HideFleet();
        });
        _btnEngage.onClick.AddListener(Engage);
        _btnCallBackup.onClick.AddListener(() =>
        {
            DialogManager.Show<_D_Tips_CallBackup>().OnShow(_actionInfo);
            _callClose();
        });
        _btnReturn.onClick.AddListener(() =>
        {
            // Returns the first fleet action fetched in SetInfo and closes the entry once the
            // return finishes.
            WorldFleetInfo.Return(_fleets[0], () =>
            {
                _callClose();
            });
        });
        _defaultS_Engage = _btnEngage.image.sprite;

        _btnEngage.gameObject.GetComponentInChildren<Text>().text = Lang.Get("加入战役");

        _playerBtn1.onClick.AddListener(() =>
        {
            // Each name jumps to its world position only when that position is positive, closing
            // all dialogs and switching to the World scene if needed.
            if (_actionInfo.ori_pos > 0)
            {
                WorldTrigger.Inst.SetNextTargetPos(_actionInfo.ori_pos);
                _callClose();
                DialogManager.CloseAllDialog();
                if (_GameSceneManager.Instance.CurrentScene.Name != "World")
                {
                    _GameSceneManager.Instance.SwitchScene("World");
                }
            }
        });
        _playerBtn2.onClick.AddListener(() =>
        {
            if (_actionInfo.aim_pos > 0)
            {
                WorldTrigger.Inst.SetNextTargetPos(_actionInfo.aim_pos);
                _callClose();
                DialogManager.CloseAllDialog();
                if (_GameSceneManager.Instance.CurrentScene.Name != "World")
                {
                    _GameSceneManager.Instance.SwitchScene("World");
                }
            }
        });
    }

    /// <summary>
    /// Fires the war-over call once the server time is more than one second past the end. For
    /// example, with an end of 1000, the first call happens at 1002, and later ticks call it again
    /// while the entry stays active.
    /// </summary>
    public void UpdateSecond(long serverTs)
    {
        if (gameObject.activeSelf)
        {
            if (_endTs > 0)
            {
                ShowTime();
                if (serverTs > _endTs + 1)
                {
                    _mainMod.OnWarOver();
                }
            }
        }
    }
}
