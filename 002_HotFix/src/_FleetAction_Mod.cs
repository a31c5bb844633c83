/*
 * Singleton controller for the on-screen fleet list, holding normal rows keyed by action id and
 * resource rows keyed by the action's ship_ids string. Init wires buttons, logout cleanup, push
 * code 2068 and a per-frame timer that calls Update. While shown, Update compares WorldFleetInfo's
 * version with _ver and, when it is newer, rebuilds both row sets through RefreshFleet and
 * RefreshRes, then ticks every active row. Rows are pooled: Get* pops or clones the hidden
 * template and parents it under _listFrame, Store* pushes it back under _listBack. Resource rows
 * sit after the normal rows and can be collapsed behind a bottom button group.
 */
using System;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine;
using System.Linq;
using DG.Tweening;

[HotFix]
public class _FleetAction_Mod : IUpdate
{
    /// <summary>
    /// Created on first access of Inst; Init must still be called before Show or Update do anything
    /// useful.
    /// </summary>
    private static _FleetAction_Mod _inst;

    public static _FleetAction_Mod Inst
    {
        get
        {
            if (_inst == null)
            {
                _inst = new _FleetAction_Mod();
            }
            return _inst;
        }
    }

    public GameObject gameObject { get; private set; }

    #region Mod UI GameObject

    private ObjectGroup UI;
    private Transform transform;
    private GameObject _fleetItem0;

    //由上至下
    private Transform _listFrame;
    private Transform _listBack;
    private Button _btnHideFleet;
    private GameObject _btnShowFleet;
    private Transform _fleetListMod;

    //查看其他资源矿CD
    private Button _btnShowOtherFleets;
    private Button _btnHideOtherFleets;
    private Transform _transOtherFleetsBtns;
    /// <summary>
    /// Resets to false on every Show, so resource rows start collapsed whenever normal rows exist.
    /// </summary>
    private bool _isShowOtherFleets;
    //底部资讯饼
    private _LabelChange _dbLabel;

    #endregion

    #region Data

    private bool _isShow;
    /// <summary>
    /// Constant true, so the animated hide paths are the ones taken; the direct branches run only
    /// if this is changed.
    /// </summary>
    private static readonly bool _showFleetItemAnim = true;

    Dictionary<int, _FleetAction_Item> _activedFleets;
    Stack<_FleetAction_Item> _fleetPool;

    /// <summary>
    /// Keys are the action's ship_ids string, which RefreshRes also parses as an int ship id.
    /// </summary>
    Dictionary<string, _FleetAction_ItemRes> _activedResFleets;
    Stack<_FleetAction_ItemRes> _resFleetPool;

    /// <summary>
    /// Starts at -1 so any non-negative version reported by WorldFleetInfo counts as newer.
    /// </summary>
    private int _ver = -1;
    private Dictionary<int, P_FleetAction_common> _actionList = new Dictionary<int, P_FleetAction_common>();
    Dictionary<string, P_FleetAction_common> _resactionList = new Dictionary<string, P_FleetAction_common>();
    Dictionary<int, P_ExploreShip> _exploreShips = new Dictionary<int, P_ExploreShip>();
    /// <summary>
    /// Reused scratch list so keys are collected first and rows removed afterwards, never while the
    /// dictionary is being enumerated.
    /// </summary>
    List<string> _removeResKeys = new List<string>();

    #endregion

    /// <summary>
    /// Hide at the end sets the initial hidden state, and the timer tied to _fleetListMod's
    /// GameObject drives Update from then on.
    /// </summary>
    public void Init(ObjectGroup _ui)
    {
        UI = _ui;
        transform = UI.transform;
        gameObject = UI.gameObject;

        _btnHideFleet = UI.Get<Button>("_btnHideFleet");
        _btnShowFleet = UI.Get<GameObject>("_showFleet");
        _fleetListMod = UI.Get<Transform>("_fleetList");

        if (_showFleetItemAnim)
            _btnHideFleet.onClick.AddListener(DoAnimHide);
        else
            _btnHideFleet.onClick.AddListener(Hide);

        _fleetItem0 = UI.Get<GameObject>("_fleetMod0");
        _fleetItem0.SetActive(false);

        _listFrame = UI.Get<Transform>("_listFrame");
        _listBack = UI.Get<Transform>("_listBack");

        _btnShowOtherFleets = UI.Get<Button>("ButtonShowAllFleets");
        _btnHideOtherFleets = UI.Get<Button>("ButtonHideOtherFleets");
        _transOtherFleetsBtns = UI.Get<Transform>("_listBottomButton");

        _activedFleets = new Dictionary<int, _FleetAction_Item>();
        _fleetPool = new Stack<_FleetAction_Item>();

        _activedResFleets = new Dictionary<string, _FleetAction_ItemRes>();
        _resFleetPool = new Stack<_FleetAction_ItemRes>();

        _dbLabel = new _LabelChange();
        _dbLabel.Init(_fleetListMod.gameObject);

        // Only the collections are emptied; this code does not destroy the row GameObjects.
        EventCenter.Instance.Logout.AddListener(() =>
        {
            _fleetPool.Clear();
            _activedFleets.Clear();
            _resFleetPool.Clear();
            _activedResFleets.Clear();
        });

        // Push code 2068 refreshes only the resource rows, not the normal ones.
        EventCenter.Instance.Push.AddListener((code, data) =>
        {
            if (code == 2068)
            {
                RefreshRes();
            }
        });

        _btnShowOtherFleets.onClick.AddListener(() =>
        {
            _isShowOtherFleets = true;
            RefreshRes();
        });

        _btnHideOtherFleets.onClick.AddListener(() =>
        {
            _isShowOtherFleets = false;
            RefreshRes();
        });

        _isShow = false;
        Hide();

        ZensaDexObjectTimer.StartNew(_fleetListMod.gameObject, 0, Update);
    }

    /// <summary>
    /// ClearAllFleets returns every row to its pool, so the next Show rebuilds the list from
    /// scratch.
    /// </summary>
    public void Hide()
    {
        _isShow = false;
        Game.Instance.AudioManager.PlaySound(AudioType.Building, 86);
        _fleetListMod.gameObject.SetActive(false);
        _btnShowFleet.gameObject.SetActive(true);
        ClearAllFleets();
    }

    /// <summary>
    /// Rows start their hide animation, then a 0.5-second scale tween acts as a delay before Hide;
    /// DOKill first cancels a pending tween so a repeated click does not queue a second Hide.
    /// </summary>
    public void DoAnimHide()
    {
        foreach (var pair in _activedFleets)
        {
            pair.Value.SetAnimHide();
        }
        foreach (var pair in _activedResFleets)
        {
            pair.Value.SetAnimHide();
        }
        _fleetListMod.DOKill();
        _fleetListMod.DOScaleX(1, 0.5f).OnComplete(() =>
        {
            Hide();
        });
    }

    /// <summary>
    /// Unlike normal rows, resource rows are pooled without StopAction.
    /// </summary>
    private void ClearAllResFleets()
    {
        foreach (var pair in _activedResFleets)
        {
            _FleetAction_ItemRes resfleet = pair.Value;
            resfleet.SetNull();
            StoreResFleet(resfleet);
        }
        _activedResFleets.Clear();
    }

    private void ClearAllNormalFleets()
    {
        foreach (var pair in _activedFleets)
        {
            _FleetAction_Item fleet = pair.Value;
            fleet.StopAction();
            fleet.SetNull();
            StoreFleet(fleet);
        }
        _activedFleets.Clear();
    }

    public void ClearAllFleets()
    {
        ClearAllResFleets();
        ClearAllNormalFleets();
    }

    #region Model Control

    /// <summary>
    /// Normal rows are refreshed before resource rows because RefreshRes positions its rows after
    /// _activedFleets.Count and decides on the toggle buttons from it.
    /// </summary>
    public void Show()
    {
        _isShow = true;
        _isShowOtherFleets = false;
        _fleetListMod.gameObject.SetActive(true);
        _btnShowFleet.gameObject.SetActive(false);
        RefreshFleet();
        RefreshRes();
        Game.Instance.AudioManager.PlaySound(AudioType.Building, 85);
    }

    void HideResFleet(string key)
    {
        if (_showFleetItemAnim)
        {
            HideResFleetWithAnimation(key);
            return;
        }
        HideResFleetDirect(key);
    }

    void HideResFleetDirect(string key)
    {
        _FleetAction_ItemRes resFleet = _activedResFleets[key];
        resFleet.SetNull();
        if (_activedResFleets.Remove(key))
        {
            StoreResFleet(resFleet);
        }
    }
    /// <summary>
    /// The key is removed at once so a refresh during the animation can create a fresh row for it;
    /// the old row reaches the pool only when its animation ends.
    /// </summary>
    void HideResFleetWithAnimation(string key)
    {
        _FleetAction_ItemRes resFleet = _activedResFleets[key];
        _activedResFleets.Remove(key);
        resFleet.SetAnimHide(() =>
        {
            resFleet.SetNull();
            StoreResFleet(resFleet);
        });
    }


    public void RefreshRes()
    {
        // Nothing is rebuilt while hidden or while building 26 is inactive, but the bottom button
        // group is still updated below.
        if (_isShow && Uinfo.Instance.Building.IsBuildingActive(26))
        {
            _resactionList.Clear();
            //采集飞机信息
            _exploreShips.Clear();
            // Dictionary.Add throws if two mine ships share a ship_id, and the same holds for
            // duplicate ship_ids keys a few lines below.
            foreach (var shipInfo in Singleton<ExploreShipsInfo>.Instance.MineShips)
            {
                _exploreShips.Add(shipInfo.ship_id, shipInfo);
            }
            var actionList = Singleton<WorldFleetInfo>.Instance.GetPlayerFleetAction(false);
            foreach (var _actionInfo in actionList)
            {
                FleetActionType _mType = _actionInfo.GetActionType();
                if (_mType == FleetActionType.Res || _mType == FleetActionType.GotoRes || _mType == FleetActionType.GarrisonOrRepair || _mType == FleetActionType.GarrisonOrRepair_onway)
                {
                    _resactionList.Add(_actionInfo.ship_ids, _actionInfo);
                }
            }

            // Rows whose key has left the action list are hidden first, before any new rows are
            // added.
            _removeResKeys.Clear();
            foreach (var pair in _activedResFleets)
            {
                if (_resactionList.ContainsKey(pair.Key) == false)
                {
                    _removeResKeys.Add(pair.Key);
                }
            }
            _removeResKeys.ForEach(HideResFleet);

            // This return skips the final sibling and visibility update, so the bottom group keeps
            // whatever visibility it had before.
            if (_resactionList.Count == 0)
            {
                _btnShowOtherFleets.gameObject.SetActive(false);
                _btnHideOtherFleets.gameObject.SetActive(false);
                return;
            }
            else
            {
                // With no normal rows there is nothing to collapse behind, so both toggles are
                // hidden and every resource row is shown.
                if (_activedFleets.Count == 0)
                {
                    _btnShowOtherFleets.gameObject.SetActive(false);
                    _btnHideOtherFleets.gameObject.SetActive(false);
                }
                //隐藏
                else if (!_isShowOtherFleets)
                {
                    _btnShowOtherFleets.gameObject.SetActive(true);
                    _btnHideOtherFleets.gameObject.SetActive(false);

                    // Collapsed: every resource row is hidden and the group stays visible so the
                    // show button can be pressed.
                    _activedResFleets.Keys.ToList().ForEach(HideResFleet);
                    _transOtherFleetsBtns.gameObject.SetActive(true);
                    return;
                }
                //显示！
                else
                {
                    _btnShowOtherFleets.gameObject.SetActive(false);
                    _btnHideOtherFleets.gameObject.SetActive(true);
                }
            }

            // New rows go right after the previous resource row; the first goes to index
            // _activedFleets.Count, so with 3 normal rows it lands at index 3.
            string lastKey = null;
            foreach (var action in _resactionList)
            {
                _FleetAction_ItemRes resFleet = null;
                if (!_activedResFleets.TryGetValue(action.Key, out resFleet))
                {
                    resFleet = GetResFleet();
                    _activedResFleets.Add(action.Key, resFleet);
                    if (lastKey != null)
                        resFleet.transform.SetSiblingIndex(_activedResFleets[lastKey].transform.GetSiblingIndex() + 1);
                    else
                        resFleet.transform.SetSiblingIndex(_activedFleets.Count);
                    if (_showFleetItemAnim)
                        resFleet.SetAnimShow();
                }
                // Existing rows are refreshed too; ship_ids must parse as one int present among
                // MineShips, otherwise Parse or the indexer throws.
                resFleet.SetOnTheWay(action.Value, _exploreShips[int.Parse(action.Value.ship_ids)]);
                lastKey = action.Key;
            }
        }
        // Moved last so the buttons stay below the rows, and visible only while at least one
        // resource row is active.
        _transOtherFleetsBtns.SetAsLastSibling();
        _transOtherFleetsBtns.gameObject.SetActive(_activedResFleets.Count > 0);
    }

    /// <summary>
    /// Clones the hidden template, initialises it and parks it in the pool under _listBack until
    /// GetFleet takes it.
    /// </summary>
    void AddFleetItem()
    {
        _FleetAction_Item actionItem = new _FleetAction_Item();
        GameObject go = UnityEngine.Object.Instantiate(_fleetItem0);
        actionItem.Init(go.GetComponent<ObjectGroup>());

        actionItem.transform.SetParent(_listBack, false);

        _fleetPool.Push(actionItem);
    }

    void AddResFleetItem()
    {
        _FleetAction_ItemRes actionItem = new _FleetAction_ItemRes();
        GameObject go = UnityEngine.Object.Instantiate(_fleetItem0);
        actionItem.Init(go.GetComponent<ObjectGroup>());

        actionItem.transform.SetParent(_listBack, false);

        _resFleetPool.Push(actionItem);

        // Resource rows also register their time and battle texts with _dbLabel.
        _dbLabel.Add(actionItem._txtTime, actionItem._txtBattle);//输出文本加载任务
    }

    void StoreFleet(_FleetAction_Item fleet)
    {
        fleet.transform.SetParent(_listBack, false);
        _fleetPool.Push(fleet);
    }

    void StoreResFleet(_FleetAction_ItemRes resFleet)
    {
        _resFleetPool.Push(resFleet);
        resFleet.transform.SetParent(_listBack, false);
    }

    /// <summary>
    /// Grows the pool by one only when it is empty, then moves the row under the visible
    /// _listFrame.
    /// </summary>
    _FleetAction_Item GetFleet()
    {
        if (_fleetPool.Count == 0)
        {
            AddFleetItem();
        }
        _FleetAction_Item fleet = _fleetPool.Pop();

        fleet.transform.SetParent(_listFrame, false);

        return fleet;
    }

    _FleetAction_ItemRes GetResFleet()
    {
        if (_resFleetPool.Count == 0)
        {
            AddResFleetItem();
        }
        _FleetAction_ItemRes resFleet = _resFleetPool.Pop();

        resFleet.transform.SetParent(_listFrame, false);
        return resFleet;
    }

    void HideFleet(int id)
    {
        if (_showFleetItemAnim)
        {
            HideFleetWithAnimation(id);
            return;
        }
        HideFleetDirect(id);
    }

    /// <summary>
    /// The key is dropped at once, while pooling waits for the hide animation to finish.
    /// </summary>
    void HideFleetWithAnimation(int id)
    {
        _FleetAction_Item fleetAction = _activedFleets[id];
        _activedFleets.Remove(id);
        fleetAction.SetAnimHide(() =>
        {
            fleetAction.SetNull();
            StoreFleet(fleetAction);
        });
    }

    void HideFleetDirect(int id)
    {
        _FleetAction_Item fleet = _activedFleets[id];
        fleet.SetNull();
        if (_activedFleets.Remove(id))
        {
            StoreFleet(fleet);
        }
    }

    /// <summary>
    /// Rows are removed only when their key leaves _actionList; an existing row that fails the
    /// filters below is not removed by this method.
    /// </summary>
    public void RefreshFleet()
    {
        if (_isShow)
        {
            // The version is stored before reading the actions, so Update will not rebuild again
            // until WorldFleetInfo reports a newer version.
            _ver = Singleton<WorldFleetInfo>.Instance.GetFleetUpdVer();
            _actionList = Singleton<WorldFleetInfo>.Instance.GetPlayerFleetActionDictionary(true);

            JDDebug.Dump(_actionList, "_actionList");

            List<int> list = ListPool<int>.Get();
            foreach (var pair in _activedFleets)
            {
                if (_actionList.ContainsKey(pair.Key) == false)
                {
                    list.Add(pair.Key);
                }
            }
            list.ForEach(HideFleet);
            ListPool<int>.Release(list);

            int lastKey = -1;
            foreach (var pair in _actionList)
            {
                //资源相关的主键 和 编队数为0的舰队 不需要实例化。
                P_FleetAction_common info = pair.Value;
                FleetActionType _type = info.GetActionType();
                int _key = pair.Key;
                // Resource-type actions are left to RefreshRes, and actions with no team ids get
                // no row.
                if (_type != FleetActionType.Res && _type != FleetActionType.GotoRes
                    && _type != FleetActionType.GarrisonOrRepair && _type != FleetActionType.GarrisonOrRepair_onway
                    && new List<int>(Singleton<WorldFleetInfo>.Instance.GetActionTeamID(info)).Count > 0)
                {
                    // Parallel-universe actions (parallel_universe above 0) are listed only while
                    // ActInfo_2108 exists and reports IsDuration.
                    if (info.parallel_universe <= 0 || (ActInfo_2108.Instance != null && ActInfo_2108.Instance.IsDuration()))
                    {
                        //主键
                        _FleetAction_Item fleetAction = null;
                        if (!_activedFleets.TryGetValue(_key, out fleetAction))
                        {
                            fleetAction = GetFleet();
                            _activedFleets.Add(_key, fleetAction);
                            // The first listed row takes index 0 and each later one goes just
                            // after its predecessor, keeping the list in _actionList's enumeration
                            // order.
                            if (lastKey >= 0)
                                fleetAction.transform.SetSiblingIndex(_activedFleets[lastKey].transform.GetSiblingIndex() + 1);
                            else
                                fleetAction.transform.SetSiblingIndex(0);
                            if (_showFleetItemAnim)
                                fleetAction.SetAnimShow();
                        }
                        fleetAction.SetInfo(info);
                        lastKey = pair.Key;
                    }
                }
            }

            _transOtherFleetsBtns.SetAsLastSibling();
        }
    }

    /// <summary>
    /// Called every frame by the timer set up in Init.
    /// </summary>
    public void Update()
    {
        if (_isShow)
        {
            if (_ver < Singleton<WorldFleetInfo>.Instance.GetFleetUpdVer())
            {
                RefreshFleet();
                RefreshRes();
                // Once the player has no fleet actions left, the whole panel hides itself.
                if (WorldFleetInfo.PLAYER_ACTION_COUNT <= 0)
                {
                    Hide();
                }
            }
            // Rows whose GameObject is inactive, such as ones not yet switched on, are skipped.
            foreach (var pair in _activedFleets)
            {
                if (pair.Value.gameObject.activeSelf)
                    pair.Value.Update();
            }
            foreach (var pair in _activedResFleets)
            {
                if (pair.Value.gameObject.activeSelf)
                    pair.Value.Update();
            }
        }
    }

    #endregion
}
