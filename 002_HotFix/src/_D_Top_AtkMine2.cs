/*
 * A popup for a planet that hosts a harvest site, which the texts call a wounded-soldier recovery
 * ship. OnShow stores the planet, resets the ship selection and fills placeholder texts. It then
 * asks ExploreShipsInfo for the harvest info, with Refresh as the callback, and rebuilds the
 * ship-slot list. Refresh shows the owner view or the other-player view, chosen by comparing
 * cqr_uid with User.Uid. Ship, dispatch and soldier events rebuild the list while shown. A
 * position push for this planet reloads or closes the dialog, and a per-second tick redraws
 * countdowns.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class _D_Top_AtkMine2 : Dialog
{
    Text _textMineName;
    Text _textOwnerName;
    Text _costEng;
    Text _textStore;
    Text _textCollectTime;
    Text _textReachTime;
    JDText _textPos;
    Text _tip;
    Image _imgIcon;
    _StateFlag _imgState;
    GameObject _btns;
    Button _btnOccupy;
    Button _btnGiveUp;
    Button _btnCancel;


    /// <summary>
    /// Created on first use in MySoldierShipView around the _itemWorkingShip object, then reused
    /// for every later working-ship display.
    /// </summary>
    _ExploreShipSelectItem _workingItem;
    Transform _itemContent;
    Transform _itemWorkingShip;
    P_WorldUnitInfo _planetInfo;
    /// <summary>
    /// Null until the GetMineResInfo callback arrives, so DoAttack, CallResBack and OnSecondPass do
    /// nothing before then.
    /// </summary>
    P_ResHarvest _resInfo;
    /// <summary>
    /// The ship chosen for dispatch. It is cleared on every OnShow, and dropped on a plain refresh
    /// once it is no longer Free or has no ship id.
    /// </summary>
    P_ExploreShip _selectMineShip;
    ListView _shipList;

    protected override void InitRef()
    {
        _textMineName = this.transform.Find("MainRoot/_infoMod/_textName").GetComponent<Text>();
        _textOwnerName = this.transform.Find("MainRoot/_infoMod/Content/_txt_playerName").GetComponent<Text>();
        _costEng = this.transform.Find("MainRoot/_infoMod/Content/_txt_costEng").GetComponent<Text>();
        _textStore = this.transform.Find("MainRoot/_infoMod/Content/_text_res_left").GetComponent<Text>();
        _textCollectTime = this.transform.Find("MainRoot/_infoMod/Content/_txt_ResTime").GetComponent<Text>();
        _textReachTime = this.transform.Find("MainRoot/_infoMod/Content/_txtReachTime").GetComponent<Text>();
        _textPos = this.transform.Find("MainRoot/_infoMod/Content/_txtPos").GetComponent<JDText>();
        _imgIcon = this.transform.Find("MainRoot/_infoMod/IconBack/Icon").GetComponent<Image>();
        _imgState = new _StateFlag(this.transform.Find("MainRoot/_infoMod/_imgState").transform as RectTransform);

        _btns = this.transform.Find("MainRoot/_mod_Detail/ButtonList").gameObject;
        _btnOccupy = this.transform.Find("MainRoot/_mod_Detail/ButtonList/_btnHarvest").GetComponent<Button>();
        _btnGiveUp = this.transform.Find("MainRoot/_mod_Detail/ButtonList/_btnCallBack").GetComponent<Button>();
        _btnCancel = this.transform.Find("MainRoot/_mod_Detail/ButtonList/_btnCancel").GetComponent<Button>();
        _tip = this.transform.Find("MainRoot/_mod_Detail/Text_tip").GetComponent<Text>();
        _itemContent = this.transform.Find("MainRoot/_mod_Detail/Scroll View/Viewport/Airship");
        _itemWorkingShip = this.transform.Find("MainRoot/_mod_Detail/WorkingShip");
        // One row per explore slot, rebuilt from scratch in RefreshMineShipItems.
        _shipList = ListView.Create<_ExploreShipSelectItem>(this.transform.Find("MainRoot/_mod_Detail/Scroll View"));
    }

    public override bool IsFullScreen()
    {
        return false;
    }

    public override bool NeedBlurBackground()
    {
        return false;
    }

    protected override void OnCreate()
    {
        _btnOccupy.onClick.AddListener(DoAttack);
        _btnGiveUp.onClick.AddListener(CallResBack);
        _btnCancel.onClick.AddListener(Close);

        // Both list events are ignored while the dialog is hidden; the next OnShow rebuilds the
        // list anyway.
        AddEvent(EventCenter.Instance.RefreshExploreShipStatus,()=> {
            if (IsShowing) RefreshMineShipItems();
        });

        AddEvent(EventCenter.Instance.ExplDispatchChange, ()=> {
            if (IsShowing)  RefreshMineShipItems();
        });

        // The push data is a planet id as text. Only a push for the displayed planet triggers a
        // detail reload, and the dialog closes if the planet is gone or its type changed.
        AddPushEvent(OpcodePush.UPDATE_POS, (opcode, data) => {
            if (IsShowing == false) return;
            if (_planetInfo == null) return;
            // int.Parse throws if the pushed data is not a plain integer.
            int planetId = int.Parse(data);
            if (planetId != _planetInfo.planet_id) return;
            WorldNetwork.Inst.GetPlanetDetail(planetId, newPlanetInfo => {
                if (newPlanetInfo != null && newPlanetInfo.GetPlanetType() == _planetInfo.GetPlanetType()) {
                    OnShow(newPlanetInfo);
                } else {
                    Close();
                }
            });
        });
        AddEvent(EventCenter.Instance.UpdateSoldierNum, () => {
            if (IsShowing == false) return;
            RefreshMineShipItems();
        });
        AddTimePassSecondEvent(OnSecondPass);
        // The coordinate link handler only has to be attached once, so it is set here rather than
        // in OnShow.
        SetCoordToTalk();
    }

    void HideView()
    {
        _itemContent.gameObject.SetActive(false);
        _itemWorkingShip.gameObject.SetActive(false);
    }

    /// <summary>
    /// Owner view with two states, chosen by ts_start. A nonzero value means a ship is already
    /// working: show it with the give-up button. Zero means idle: show the energy cost, the
    /// selectable ships and the occupy button.
    /// </summary>
    void MySoldierShipView(P_ResHarvest resInfo)
    {
        _textCollectTime.gameObject.SetActive(true);
        // Refresh assigns _resInfo before calling here, so _resInfo and resInfo are the same
        // object.
        _textCollectTime.text = string.Format(Lang.Get("{0}: {1}"), Lang.Get("回收时间"), WorldUtils.CountTime_HMS(_resInfo.ts_left));
        _textReachTime.gameObject.SetActive(true);
        _textStore.text = string.Format(Lang.Get("伤兵数量：<Color=#00ff33ff>{0}</Color>/{1}"), _resInfo.res_count, _resInfo.max_count);
        _tip.text = string.Empty;
        _btns.SetActive(true); //回收船
        if (_resInfo.ts_start != 0)
        {
            _costEng.gameObject.SetActive(false);
            _itemContent.gameObject.SetActive(false);
            _itemWorkingShip.gameObject.SetActive(true);
            _btnGiveUp.gameObject.SetActive(true);
            _btnOccupy.gameObject.SetActive(false);
            // ship_ids is parsed as a single integer id.
            int shinId = int.Parse(_resInfo.ship_ids);
            P_ExploreShip shipFind = Singleton<ExploreShipsInfo>.Instance.FindMineShip(shinId);
            if (_workingItem == null)
            {
                _workingItem = new _ExploreShipSelectItem();
                _workingItem.gameObject = _itemWorkingShip.gameObject;
                _workingItem.OnCreate();
            }
            _workingItem.Init(shipFind);
        }
        else
        {
            _costEng.gameObject.SetActive(true);
            int cost = 0;
            // The base cost is the count of the first item parsed from cost; an empty cost string
            // gives 0.
            if (!string.IsNullOrEmpty(resInfo.cost)) cost = GlobalUtils.ParseItem(resInfo.cost)[0].count;
            int reachTime = WorldUtils.Inst.GetReachTimeFromBase(_planetInfo.planet_id, _planetInfo.GetPlanetType());
            int shipEnergy = 0;
            if (_selectMineShip!=null)
            {
                P_ShipInfo ship = Singleton<ShipYardInfo>.Instance.FindShip(_selectMineShip.ship_id);
                shipEnergy = ship == null ? 0 : ship.hp;
            }
            // The shown cost is base plus travel cost, e.g. base 20 and otherCost 15 display 35.
            // With no selected ship, shipEnergy stays 0.
            int otherCost = WorldUtils.GetActionCostEng2(shipEnergy, reachTime);

            _costEng.text = Lang.Get("能源消耗：<Color=#00ff33ff>{0}</Color>", cost + otherCost);
            _itemContent.gameObject.SetActive(true);
            _itemWorkingShip.gameObject.SetActive(false);
            _btnGiveUp.gameObject.SetActive(false);
            _btnOccupy.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Another player's site cannot be occupied: cost and times are hidden, the button row is
    /// turned off and a tip explains why.
    /// </summary>
    void OthersSoldierShipView()
    {
        _costEng.gameObject.SetActive(false);
        _textCollectTime.gameObject.SetActive(false);
        _textReachTime.gameObject.SetActive(false);
        _textStore.text = string.Format(Lang.Get("伤兵数量：<Color=#00ff33ff>{0}</Color>/{1}"), _resInfo.res_count, _resInfo.max_count);
        _tip.text = Lang.Get("此回收船属于其他玩家，不可占领");
        _btns.SetActive(false);
        _itemContent.gameObject.SetActive(true);
        _itemWorkingShip.gameObject.SetActive(false);
    }

    /// <summary>
    /// Placeholders ("--") shown until harvest info arrives. Only name, owner, travel time, state
    /// flag, icon and position are known from the planet alone.
    /// </summary>
    void SetDefaultText()
    {
        _textMineName.text = _planetInfo.GetPlanetLvName();
        _textOwnerName.text = string.Format(Lang.Get("所属: {0}"), _planetInfo.planet_name);
        _textStore.text = string.Format(Lang.Get("伤兵数量: <Color=#00ff33ff>{0}</Color>/{1}"), "--", "--");
        _costEng.text = string.Format(Lang.Get("能源消耗: <Color=#00ff33ff>{0}</Color>"), "--");
        _textCollectTime.text = string.Format(Lang.Get("{0}: {1}"), Lang.Get("回收时间"), "--");
        _textReachTime.text = string.Format(Lang.Get("{0}: {1}"), Lang.Get("航行时间"), WorldUtils.CountTime(WorldUtils.Inst.GetReachTimeFromBase(_planetInfo.planet_id, _planetInfo.GetPlanetType())));
        _imgState.SetState(_planetInfo.league_id, false);
        _imgIcon.sprite = Cfg.Item.GetItemIcon(WorldUtils.GetResPlanetType(_planetInfo.land_type));
        _textPos.text = string.Format(Lang.Get("坐标: {0}"), WorldPositionCul.PlanetId_to_WorldPos_String(_planetInfo.planet_id));
    }

    void Refresh(P_ResHarvest resInfo)
    {
        if (resInfo == null) return;
        // The harvest callback can arrive after the dialog was closed; it is dropped in that case.
        if (IsShowing == false) return;
        _resInfo = resInfo;
        if (_planetInfo.cqr_uid == User.Uid)
        {
            MySoldierShipView(resInfo);
        }
        else
        {
            OthersSoldierShipView();
        }
    }

    /// <summary>
    /// Order matters. The state is reset before the open check, and HideView and SetDefaultText run
    /// before the async request, so stale data from a previous planet never shows.
    /// </summary>
    public void OnShow(P_WorldUnitInfo planetInfo)
    {
        _resInfo = null;
        // In a Unity ScrollRect, 1 is the top, so the list reopens scrolled up.
        _shipList.ScrollRect.verticalNormalizedPosition = 1;
        _selectMineShip = null;
        _planetInfo = planetInfo;
        if (!Singleton<ExploreShipsInfo>.Instance.CheckMineOpen())
        {
            Close();
            return;
        }
        HideView();
        SetDefaultText();
        // The callback may fire after RefreshMineShipItems below, which then already has a
        // selection to compute the cost with.
        Singleton<ExploreShipsInfo>.Instance.GetMineResInfo(_planetInfo.planet_id, Refresh);

        RefreshMineShipItems(true);
    }

    /// <summary>
    /// With needReSelect the selection is discarded and the first suitable ship is picked
    /// automatically. Otherwise the current choice is kept unless it became invalid.
    /// </summary>
    void RefreshMineShipItems(bool needReSelect = false)
    {
        if (!needReSelect && _selectMineShip != null && (_selectMineShip.ship_id <= 0 || _selectMineShip.status != ExploreShipState.Free))
        {
            _selectMineShip = null;
        } else
        if (needReSelect)
        {
            _selectMineShip = null;
        }

        // A pooled copy is sorted so that MineSlots itself keeps its order; it is released after
        // the rows are built.
        List<P_ExploreShip> mineShips = ListPool<P_ExploreShip>.Get();
        var minsShipsOrigin = Singleton<ExploreShipsInfo>.Instance.MineSlots;
        for (int i = 0; i <minsShipsOrigin.Count; i++)
        {
            mineShips.Add(minsShipsOrigin[i]);
        }

        // Ascending priority, e.g. a Free ship (1) is listed before a Repairing one (4).
        mineShips.Sort((a, b) => ShipPriority(a) - ShipPriority(b));
        _shipList.Clear();
        // Every slot up to MaxExploreSlotCount gets a row. With 3 ships and a maximum of 5, rows 4
        // and 5 become locked rows numbered 4 and 5.
        for (int i = 0; i < Singleton<ExploreShipsInfo>.Instance.MaxExploreSlotCount; i++)
        {
            P_ExploreShip mineShip = i < mineShips.Count ? mineShips[i] : null;
            if (i < mineShips.Count)
            {
                _shipList.AddItem<_ExploreShipSelectItem>().Init(mineShips[i], SelectMineShip);
            }
            else
            {
                _shipList.AddItem<_ExploreShipSelectItem>().InitLock(i + 1);
            }

            if (mineShip != null && mineShip.ship_id != 0)
            {
                P_ShipInfo shipInfo = Uinfo.Instance.ShipYard.FindShip(mineShip.ship_id);
                // Auto-selection takes the first Free ship in sorted order whose hp is at least
                // hp_max.
                if (needReSelect && _selectMineShip == null && mineShip.ship_id > 0 && mineShip.status == ExploreShipState.Free
                    && shipInfo.hp >= shipInfo.hp_max) _selectMineShip = mineShip;
            }
        }
        ListPool<P_ExploreShip>.Release(mineShips);
        // tryHeal false skips the recovery request and just applies focus.
        SelectMineShip(_selectMineShip, false);

        UpdateShipItemTime(TimeManager.ServerTimestamp);
    }

    /// <summary>
    /// Sort key for the slot list; lower values come first.
    /// </summary>
    int ShipPriority(P_ExploreShip a)
    {
        if (a.status == ExploreShipState.Free) return 1;
        if (a.status == ExploreShipState.None) return 2;
        if (a.status == ExploreShipState.Flying || a.status == ExploreShipState.Collecting) return 3;
        if (a.status == ExploreShipState.Repairing) return 4;
        // Any other status uses index_pos as its key, so it sorts among the fixed values 1 to 4 by
        // that number.
        return a.index_pos;
    }

    /// <summary>
    /// With tryHeal, a RecoverSoldier request runs first and the ship is selected only on success.
    /// On failure the message is shown if any soldiers exist; otherwise a jump dialog points to
    /// recruiting.
    /// </summary>
    void SelectMineShip(P_ExploreShip mineShip,bool tryHeal=true)
    {
        if (!tryHeal)
        {
            DoSelectMineShip(mineShip);
            return;
        }

        Singleton<ShipYardInfo>.Instance.RecoverSoldier(mineShip.ship_id, ()=> {
            DoSelectMineShip(mineShip);
            }, (string msg)=> {
            if (Singleton<SoldierInfo>.Instance.GetAllSoldierNum() > 0)
            {
                Alert.Ok(msg, null);
                return;
            }

            DialogManager.Show<_D_JumpConfirm>().OnShow(JumpType.Soldier, 0, null, BaseType.MainBase, Lang.Get("兵力不满，战舰无法进行资源采集作业\n请前往募兵"));
        });
    }

    /// <summary>
    /// Moves focus to the row whose ship is the same object as mineShip. For null it only clears
    /// focus and returns, without touching the button or the view.
    /// </summary>
    void DoSelectMineShip(P_ExploreShip mineShip)
    {
        var minsShipsOrigin = _shipList._listItems;
        _selectMineShip = mineShip;
        if (mineShip == null)
        {
            for (int i = 0; i < minsShipsOrigin.Count; i++)
            {
                _ExploreShipSelectItem item = (_ExploreShipSelectItem)minsShipsOrigin[i];
                item.SetFocus(false);
            }
            return;
        }
        else
        {
            for (int i = 0; i < minsShipsOrigin.Count; i++)
            {
                    _ExploreShipSelectItem item = (_ExploreShipSelectItem)minsShipsOrigin[i];
                // This is a reference comparison, so the argument must be an object taken from the
                // current list rows.
                if (item.GetMineShipInfo() == mineShip)
                {
                    item.Refresh();
                    item.SetFocus(true);
                }
                else
                {
                    item.SetFocus(false);
                }
            }
        }
        // Occupy is clickable only with a selection, and Refresh then recomputes the cost for the
        // chosen ship.
        _btnOccupy.interactable = _selectMineShip != null;
        Refresh(_resInfo);
    }

    void DoAttack()
    {
        if (_planetInfo == null || _resInfo == null) return;
        // The alert tells "nothing selected" apart from "no ship deployed", depending on whether
        // MineShips is empty.
        if (_selectMineShip == null || _selectMineShip.ship_id == 0)
        {
            if (Singleton<ExploreShipsInfo>.Instance.MineShips.Count > 0) Alert.Ok(Lang.Get("未选择出征战舰"));
            else Alert.Ok(Lang.Get("未部署出征战舰"));
            return;
        }

        P_ShipInfo shipInfo = Singleton<ShipYardInfo>.Instance.FindShip(_selectMineShip.ship_id);
        // A damaged ship with soldiers available is healed and the list rebuilt instead of
        // attacking. If no soldiers exist at all, the attack is sent anyway.
        if (shipInfo.hp < shipInfo.hp_max && Singleton<SoldierInfo>.Instance.GetAllSoldierNum() > 0)
        {
            SelectMineShip(_selectMineShip);
            RefreshMineShipItems();
            return;
        }

        // Only a successful request plays the sound and closes the dialog.
        Singleton<ExploreShipsInfo>.Instance.AtkMine(_planetInfo.planet_id, _selectMineShip.ship_id, () =>
        {
            TO_Report.Inst.PlaySound(SoundType.ID_10003);
            Close();
        });
    }

    void CallResBack()
    {
        if (_planetInfo == null || _resInfo == null) return;
        _AlertYesNo alert = Alert.YesNo(Lang.Get("是否放弃伤兵回收船，放弃后将立刻获得已回收的士兵"));
        // The confirm box is closed before the give-up request, so it does not stay open while the
        // request runs.
        alert.SetYesCallback(() =>
        {
            alert.Close();
            Singleton<ExploreShipsInfo>.Instance.GiveUpMine(_planetInfo.planet_id, () =>
            {
                // Marks the world view for an update, since the site's owner changes.
                WorldTrigger.Inst.SetWorldUpdate(true);
                Close();
            });
        });
    }

    public void OnSecondPass(long nowTs)
    {
        if (_planetInfo == null || _resInfo == null) return;
        // The countdown and the live count only apply while a ship is working; the ship rows are
        // updated in both cases.
        if (_resInfo.ts_start != 0)
        {
            _textCollectTime.text = string.Format(Lang.Get("{0}: {1}"), Lang.Get("回收时间"), WorldUtils.getLastTime_HMS(_resInfo.ts_end));
            _textStore.text = string.Format(Lang.Get("伤兵数量：<Color=#00ff33ff>{0}</Color>/{1}"), _resInfo.GetNowLeft(nowTs), _resInfo.max_count);
        }
        UpdateShipItemTime(nowTs);
    }

    void UpdateShipItemTime(long nowTs)
    {
        var shipList = _shipList._listItems;
        for (int i = 0; i < shipList.Count; i++)
        {
            _ExploreShipSelectItem item = (_ExploreShipSelectItem)shipList[i];
            item.UpdateTime(nowTs);
        }
    }

    /// <summary>
    /// Position links carry fields split by '|', with x and y at indexes 3 and 4. A url with fewer
    /// than five fields makes the handler throw.
    /// </summary>
    void SetCoordToTalk()
    {
        _textPos.SetHyperlinkCallback((text,url)=> {
            string[] param = url.Split('|');
            Vector2 pos = new Vector2(int.Parse(param[3]), int.Parse(param[4]));
            DialogManager.Show<_D_Talk>().OnShowWithCoord(pos);
        });
    }
}
