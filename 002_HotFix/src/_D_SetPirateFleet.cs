/*
 * Fleet-order picker shared by several FleetOrderType modes: pirate auto-battle, stage, armed
 * rebel, base intelligence, the two 2108 activity modes and the read-only ArmedRebelShow. OnShow
 * stores the mode and callback, seeds CacheIds from saved orders for some modes, and lists one
 * _PriateFleetItem per existing base. CheckFleetsCorrectness toggles fleet ids in CacheIds and
 * broadcasts FleetOrderChange, which SetBtn listens to. On confirm the ids are joined into a comma
 * string and saved per mode through RPC or info singletons. The callback then usually receives
 * Close so the caller decides when the dialog shuts.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public class _D_SetPirateFleet : Dialog
{
    JDText _txtSub;
    Button _btnOk;
    JDText _txtTitle;

    /// <summary>
    /// Receives an action that closes the dialog in most modes; ArmedRebel passes null and closes
    /// by itself after calling it.
    /// </summary>
    Action<Action> _callback;

    JDText _txtTip;

    ListView _listView;

    /// <summary>
    /// Tick counter for the rotating hint, cycling 0 to 3.
    /// </summary>
    long _ts;

    /// <summary>
    /// Working selection in dispatch order; public, and cleared on every close.
    /// </summary>
    public List<int> CacheIds;

    FleetOrderType _type;

    /// <summary>
    /// Static handle to the dialog, assigned each time InitRef runs.
    /// </summary>
    public static _D_SetPirateFleet Instance;


    protected override void InitRef()
    {
        Instance = this;
        _txtSub = transform.Find<JDText>("Main_01/Main/Text/Text", true);
        _btnOk = transform.Find<Button>("Main_01/Button", true);
        _txtTitle = transform.Find<JDText>("Main_01/Text_Title", true);
        _txtTip = transform.Find<JDText>("Main_01/TextTip", true);

        var trans = transform.Find("Main_01/FleetPanel");
        _listView = ListView.Create<_PriateFleetItem>(trans);
    }

    public override bool IsFullScreen()
    {
        return false;
    }

    protected override void OnCreate()
    {
        CacheIds = new List<int>(3);
        _btnOk.onClick.AddListener(() =>
        {
            var fleetIds = CacheIds;
            // This check precedes the per-mode branches, so an empty selection in the 2108 modes
            // reaches the callback without the three-fleet alert.
            if (fleetIds == null || fleetIds.Count == 0)
            {
                //全部撤离,
                if (_callback != null)
                    _callback(Close);
                else
                    Close();
                return;
            }
            // Example: ids [3, 1, 2] become "3,1,2".
            string fleetStr = "";
            for (int i = 0; i < fleetIds.Count; i++)
                fleetStr += fleetIds[i] + (i == fleetIds.Count - 1 ? "" : ",");

            if (_type == FleetOrderType.Stage)
            {
                // The server replies with the saved order string, which is stored in
                // RebelInfo.battle_order; FleetIds is then re-read from BattleOrder.
                Rpc.SendWithTouchBlocking<string>("saveRebelBattleOrder", Json.ToJsonString(fleetStr), delegate (string data)
                {
                    var info = Singleton<StageInfo>.Instance;
                    info.RebelInfo.battle_order = data;
                    info.FleetIds = info.RebelInfo.BattleOrder;

                    if (_callback != null)
                        _callback(Close);
                    else
                        Close();
                });
            }
            else if (_type == FleetOrderType.ArmedRebel)
            {
                var info = Singleton<StarTravelInfo>.Instance;
                // Here the callback receives null rather than Close, and the dialog closes itself
                // afterwards.
                info.SaveArmedRebelBattleOrder(fleetStr, delegate ()
                {
                    if (_callback != null)
                        _callback(null);
                    Close();
                });
            }
            else if (_type == FleetOrderType.Pirate)
            {
                //海盗
                Rpc.SendWithTouchBlocking<string>("saveAutoPirateBattleOrder", Json.ToJsonString(fleetStr), delegate (string data)
                {
                    // The returned order is written into choose_teams and also passed to
                    // SaveOrder.
                    Singleton<KillPirateInfo>.Instance.Info.choose_teams = data;
                    Singleton<KillPirateInfo>.Instance.SaveOrder(data);
                    if (_callback != null)
                        _callback(Close);
                    else
                        Close();
                });
            }
            else if (_type == FleetOrderType.BaseIntelligence)
            {
                var info = Singleton<BaseIntelligenceShipInfo>.Instance;
                // This mode ignores _callback and only closes after saving.
                info.BIFlightRebelSaveFleetIds(fleetStr, delegate ()
                {
                    Close();
                });
            }
            else if (_type == FleetOrderType.Act2108Enter)
            {
                //进入活动地图
                if (fleetIds.Count < 3)
                {
                    Alert.Ok(Lang.Get("必须选择3队舰队才能进入活动地图"));
                    Close();
                    return;
                }

                if(_callback == null)
                {
                    Close();
                    return;
                }

                _callback(Close);
            }
            else if (_type == FleetOrderType.Act2108Change)
            {
                //更换舰船时替换临时车间
                if (fleetIds.Count < 3)
                {
                    Alert.Ok(Lang.Get("必须选择3队舰队进行替换"));
                    Close();
                    return;
                }

                // The copy base is selected on the server side before the callback runs.
                ActInfo_2108.Instance.SelectCopyBase(fleetStr, delegate ()
                {
                    if (_callback == null)
                    {
                        Close();
                        return;
                    }

                    _callback(Close);
                });
            }
        });

        // Per-second hint ticker, subscribed once in OnCreate. It reads the mode's saved fleet ids
        // from the info singletons, not CacheIds, to decide whether to prompt for a fleet.
        TimeManager.Instance.TimePassSecond += delegate (long ts)
        {
            if (_type == FleetOrderType.ArmedRebelShow)
            {
                _txtSub.text = Lang.Get("舰队顺序代表星海遨游活动出征顺序");
                return;
            }

            var ids = new List<int>(3);

            if (_type == FleetOrderType.Pirate)
                ids = Singleton<KillPirateInfo>.Instance.FleetIds;
            else if (_type == FleetOrderType.Stage)
                ids = Singleton<StageInfo>.Instance.FleetIds;
            else if (_type == FleetOrderType.ArmedRebel
                || _type == FleetOrderType.ArmedRebelShow)
                ids = Singleton<StarTravelInfo>.Instance.FleetIds;
            else if (_type == FleetOrderType.BaseIntelligence)
                ids = Singleton<StarTravelInfo>.Instance.FleetIds;

            if (ids == null || ids.Count == 0)
            {
                _txtSub.text = Lang.Get("请指派出征舰队");
                return;
            }

            // _ts cycles 0 to 3: ticks 0 and 1 show the tap-to-cancel hint, ticks 2 and 3 the
            // order hint, then it wraps to 0.
            if (_ts >= 0 && _ts < 2)
            {
                _txtSub.text = Lang.Get("点击选中舰队可取消");
            }
            else
            {
                _txtSub.text = Lang.Get("数字代表出征顺序");
            }

            _ts++;
            if (_ts >= 4)
            {
                _ts = 0;
            }
        };

        // A space-tunnel refresh rebuilds the open dialog through OnShow with the current mode and
        // callback.
        EventCenter.Instance.SpaceTunnelRefresh.AddListener(delegate ()
        {
            if (DialogManager.IsDialogShown<_D_SetPirateFleet>())
                OnShow(_type, _callback);
        });

        EventCenter.Instance.FleetOrderChange.AddListener(SetBtn);
    }

    public void OnShow(FleetOrderType type, Action<Action> callback = null)
    {
        _type = type;
        _callback = callback;

        // Refills CacheIds from saved data; other modes rely on OnClose having emptied it.
        CopyFleetIds();

        // Restarting at 0 makes the hint rotation begin with the tap-to-cancel text.
        _ts = 0;
        _listView.Clear();
        SetBtn();
        SetText();
        // Editable modes enable scrolling and list MainBase first, then DeadStar, Moon2 and Moon1
        // only if those bases exist.
        if (_type == FleetOrderType.Pirate
        || _type == FleetOrderType.Stage
        || _type == FleetOrderType.ArmedRebel
        || _type == FleetOrderType.BaseIntelligence
        || _type == FleetOrderType.Act2108Enter
        || _type == FleetOrderType.Act2108Change)
        {
            _listView.ScrollRect.vertical = true;
            _listView.AddItem<_PriateFleetItem>().OnRefresh(BaseType.MainBase, type);

            if (Singleton<MoonsInSpace>.Instance.CheckMoonExists(BaseType.DeadStar))
                _listView.AddItem<_PriateFleetItem>().OnRefresh(BaseType.DeadStar, type);

            if (Singleton<MoonsInSpace>.Instance.CheckMoonExists(BaseType.Moon2))
                _listView.AddItem<_PriateFleetItem>().OnRefresh(BaseType.Moon2, type);

            if (Singleton<MoonsInSpace>.Instance.CheckMoonExists(BaseType.Moon1))
                _listView.AddItem<_PriateFleetItem>().OnRefresh(BaseType.Moon1, type);
        }

        // The read-only mode shows one item built from the type alone, with scrolling off.
        if (_type == FleetOrderType.ArmedRebelShow)
        {
            _listView.ScrollRect.vertical = false;
            _listView.AddItem<_PriateFleetItem>().OnRefresh(type);
        }
    }

    /// <summary>
    /// The callback receives CacheIds itself, then the close action runs; OnClose clears that same
    /// list, so a caller must copy it inside the callback to keep the ids.
    /// </summary>
    public void OnShow2108Enter(Action<List<int>> callback = null)
    {
        OnShow(FleetOrderType.Act2108Enter, delegate(Action action)
        {
            if (callback != null)
                callback(CacheIds);
            if (action != null)
                action();
        });
    }

    public void OnShow2108(Action<List<int>> callback = null)
    {
        OnShow(FleetOrderType.Act2108Change, delegate (Action action)
        {
            if (callback != null)
                callback(CacheIds);
            if (action != null)
                action();
        });
    }

    /// <summary>
    /// Stage, ArmedRebel and BaseIntelligence need the full fleet count before confirming. Stage
    /// uses MainBase for the limit and the others use the current scene base. Example: max 4 with 2
    /// chosen hides the button and asks for 2 more.
    /// </summary>
    void SetBtn()
    {
        if (_type == FleetOrderType.Stage || _type == FleetOrderType.ArmedRebel || _type == FleetOrderType.BaseIntelligence)
        {
            var baseType = _type == FleetOrderType.Stage ? BaseType.MainBase : _GameSceneManager.Instance.GetCurrentBaseType();
            int max = Singleton<ShipYardInfo>.Instance.GetBaseMaxFleetCount(baseType);
            int n = CacheIds.Count;
            if (n < max)
            {
                _btnOk.gameObject.SetActive(false);
                _txtTip.text = string.Format(Lang.Get("已配置{0}支舰队，请再配置{1}支舰队"), n, max - n);
            }
            else
            {
                _btnOk.gameObject.SetActive(true);
                _txtTip.text = "";
            }
        }
        else if (_type == FleetOrderType.Pirate)
        {
            _btnOk.gameObject.SetActive(true);
            _txtTip.text = "";
        }
        else if (_type == FleetOrderType.ArmedRebelShow)
        {
            _btnOk.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Unlisted modes keep whatever title is already shown.
    /// </summary>
    void SetText()
    {
        switch (_type)
        {
            case FleetOrderType.Pirate:
                _txtTitle.text = Lang.Get("挂机舰队选择");
                break;
            case FleetOrderType.Stage:
                _txtTitle.text = Lang.Get("副本舰队设置");
                break;
            case FleetOrderType.ArmedRebel:
                _txtTitle.text = Lang.Get("星海遨游舰队设置");
                break;
            case FleetOrderType.ArmedRebelShow:
                _txtTitle.text = Lang.Get("星海遨游舰队详情");
                break;
            case FleetOrderType.BaseIntelligence:
                _txtTitle.text = Lang.Get("叛军追击任务舰队设置");
                break;
            case FleetOrderType.Act2108Enter:
            case FleetOrderType.Act2108Change:
                _txtTitle.text = Lang.Get("舰队选择");
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// 从上次保存中复制编队
    /// </summary>
    void CopyFleetIds()
    {
        // Ids are copied element by element into CacheIds, so editing the selection does not
        // change the singleton's saved list.
        if (_type == FleetOrderType.Pirate || _type == FleetOrderType.Stage || _type == FleetOrderType.BaseIntelligence)
            CacheIds.Clear();
        if (_type == FleetOrderType.Pirate)
        {
            for (int i = 0; i < Singleton<KillPirateInfo>.Instance.FleetIds.Count; i++)
            {
                CacheIds.Add(Singleton<KillPirateInfo>.Instance.FleetIds[i]);
            }
        }
        else if(_type == FleetOrderType.Stage)
        {
            for (int i = 0; i < Singleton<StageInfo>.Instance.FleetIds.Count; i++)
            {
                CacheIds.Add(Singleton<StageInfo>.Instance.FleetIds[i]);
            }
        }
        else if(_type == FleetOrderType.BaseIntelligence)
        {
            var temp = Singleton<BaseIntelligenceShipInfo>.Instance.BIFlightRebelGetFleetIds();
            for (int i = 0; i < temp.Count; i++)
            {
                CacheIds.Add(temp[i]);
            }
        }
    }

    /// <summary>
    /// Emptying here is what later OnShow calls in non-copying modes rely on.
    /// </summary>
    protected override void OnClose()
    {
        CacheIds.Clear();
    }

    /// <summary>
    /// Toggles a fleet: an id already chosen is removed and later ones move up, otherwise it is
    /// appended if under the cap. Example: [5, 2] with 5 gives [2], then 7 gives [2, 7]. Pirate and
    /// 2108 modes cap at three, and Stage, ArmedRebel and BaseIntelligence use the MainBase limit.
    /// ArmedRebelShow never adds ids.
    /// </summary>
    public void CheckFleetsCorrectness(int fleetId)
    {
        var cache = CacheIds;
        if (cache == null)
            return;

        if (cache.Contains(fleetId))
        {
            cache.Remove(fleetId);
            EventCenter.Instance.FleetOrderChange.Broadcast();
            return;
        }

        if (_type == FleetOrderType.Pirate
        || _type == FleetOrderType.Act2108Enter
        || _type == FleetOrderType.Act2108Change)
        {
            if (cache.Count >= 3)
            {
                MessageManager.Show(Lang.Get("指挥官，您最多可派出三支舰队"));
                return;
            }
            cache.Add(fleetId);
            EventCenter.Instance.FleetOrderChange.Broadcast();
            return;
        }

        if (_type == FleetOrderType.Stage || _type == FleetOrderType.ArmedRebel
            || _type == FleetOrderType.BaseIntelligence)
        {
            var tempBaseType = BaseType.MainBase;

            var max = Singleton<ShipYardInfo>.Instance.GetBaseMaxFleetCount(tempBaseType);
            if (cache.Count >= max)
            {
                // The limit is passed as the format argument for the message.
                MessageManager.Show(Lang.Get("指挥官，您最多可派出{0}支舰队"), max);
                return;
            }
            cache.Add(fleetId);
            EventCenter.Instance.FleetOrderChange.Broadcast();
            return;
        }
    }
}
