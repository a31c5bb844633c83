/*
 * Shows one resource-related fleet in the fleet list, either travelling (SetOnTheWay) or parked on
 * a resource planet (SetInRes). Each setter stores its data, then RefreshUI picks icons, text
 * colour and buttons, RefreshTime maps server timestamps onto Unity's Time.time for the progress
 * bar, and one Update fills the text before the row is switched on. Afterwards Update runs every
 * frame from _FleetAction_Mod, rewriting the countdown and, while InRes, the amount gathered so
 * far. _workState decides whether _resInfo or _actionInfo is read, so the setter matching the
 * state must have supplied it.
 */
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine;
using System.Linq.Expressions;
using System.Linq;

[HotFix]
public class _FleetAction_ItemRes : _FleetAction_Item
{
    private P_ResplanetFarming _resInfo;
    /// <summary>
    /// SetInRes does not clear this, so RefreshUI's colour check still sees the last action passed
    /// to SetOnTheWay.
    /// </summary>
    private P_FleetAction_common _actionInfo;
    private P_ExploreShip _shipInfo;
    private ResShipState _workState;
    private int _targetPos;//点击定位用。

    private int _indexInTeam;

    /// <summary>
    /// Both are in Time.time seconds, not server time, so the bar can be interpolated locally
    /// between server syncs.
    /// </summary>
    private float _startTime;//进度条专用
    private float _endTime;//进度条专用
    /// <summary>
    /// Starts at 0, so the first Update sees a gap larger than 2 and resyncs through RefreshTime
    /// instead of interpolating.
    /// </summary>
    private System.Int64 _lastFrameTs;
    private System.Int64 _thisFrameTs;

    private string _battleTextColor;

    /// <summary>
    /// Base InitUI runs first so the shared widgets exist before _txtBattle is looked up and shown.
    /// </summary>
    public override void InitUI()
    {
        base.InitUI();
        _txtBattle = UI.Get<Text>("_txtBattle");
        _txtBattle.gameObject.SetActive(true);
        UI.gameObject.name = "_FleetAction_ResItem";
    }

    /// <summary>
    /// The listeners read the fields at click time, so they act on whatever data the latest
    /// SetInRes or SetOnTheWay stored.
    /// </summary>
    public override void InitButton()
    {
        _btnLocation.onClick.AddListener(() =>
        {
            WorldUtils.GotoLocation(_targetPos);
        });

        _btnSpeedup.onClick.AddListener(() =>
        {
            WorldFleetInfo.SpeedUp(_actionInfo);
        });

        _btnCallback.onClick.AddListener(() =>
        {
            //召回舰队。
            WorldFleetInfo.Return(_actionInfo);
        });

        // Only RefreshUI's InRes branch shows this button, which matters because the request reads
        // _resInfo.planet_id.
        _btnCallback2.onClick.AddListener(() =>
        {
            //放弃资源矿。
            _AlertYesNo alert = Alert.YesNo(Lang.Get("是否放弃该资源矿，放弃后将立刻获得已开采的资源。"));
            alert.SetYesCallback(() =>
            {
                alert.Close();
                // The planet id is sent as a one-element JSON array; on reply the world is flagged
                // for an update instead of this row changing itself.
                Rpc.SendWithTouchBlocking<P_None>("giveUpResCastle", Json.ToJsonString(new object[] { _resInfo.planet_id }), (data) =>
                {
                    WorldTrigger.Inst.SetWorldUpdate(true);
                });
            });
        });
    }

    public void SetInRes(P_ResplanetFarming _info, P_ExploreShip shipInfo)
    {
        _workState = ResShipState.InRes;
        _resInfo = _info;
        _shipInfo = shipInfo;
        RefreshUI();
        RefreshTime();
        // Update runs before activation so the row never appears with stale text.
        Update();
        transform.gameObject.SetActive(true);
    }

    public void SetOnTheWay(P_FleetAction_common actionInfo, P_ExploreShip shipInfo)
    {
        _workState = ResShipState.OntheWay;
        _actionInfo = actionInfo;
        _shipInfo = shipInfo;
        RefreshUI();
        RefreshTime();
        Update();
        transform.gameObject.SetActive(true);
    }

    /// <summary>
    /// 时间，图标，按钮状态刷新。
    /// </summary>
    private void RefreshUI()
    {
        // GetStu() of 1 or more picks 00FFCC; a lower status or no action at all (InRes rows that
        // never had one) picks FFCC00.
        if(_actionInfo != null && _actionInfo.GetStu() >= 1)
        {
            _battleTextColor = "00FFCC";
        }
        else
        {
            _battleTextColor = "FFCC00";
        }

        // Every widget is reset to a baseline before the state switch so nothing shown for a
        // previous state leaks into this one.
        transform.gameObject.SetActive(true);
        _txtTime.gameObject.SetActive(false);
        _iconBattle.gameObject.SetActive(true);
        _txtBattle.gameObject.SetActive(false);
        _iconFleet.gameObject.SetActive(false);
        ClearAllButtons();
        switch (_workState)
        {
            case ResShipState.OntheWay:
                {

                    SetShipIcon_Text();
                    _targetPos = _actionInfo.GetEndPos().ToPlanetID();
                    //不显示战斗属性。
                    _txtBattle.gameObject.SetActive(false);

                    //显示时间，同时开始计时。
                    _txtTime.DOKill(); //这行保证显示时间文本的优先级高于 编队状态的计时方法
                    // A zero-duration fade sets alpha straight back to 1, undoing any blink left
                    // by the killed tween.
                    _txtTime.DOFade(1, 0); //使闪烁的时间文本还原

                    //Icon
                    if (_actionInfo.GetStu() == 0)
                    {
                        //前往
                        _iconBattle.sprite = JDResources.Load<Sprite>("Icon/icon_06");
                    }
                    else
                    {
                        //采集
                        _iconBattle.sprite = JDResources.Load<Sprite>("Icon/icon_260");
                    }

                    _txtTime.gameObject.SetActive(true);

                    //Button 两侧加速判断
                    if (_actionInfo.GetStu() == 1)
                    {
                        // The status check comes first, so an action with GetStu() of 1 gets only
                        // the speed-up button even when its type is Res.
                        SetButtonActive(_btnSpeedup, true, _btnAnchorLeft);
                    }
                    else if (_actionInfo.GetActionType() == FleetActionType.Res) //资源矿去程
                    {
                        // Outbound trips to a resource planet can be recalled but not sped up;
                        // every other outbound type gets both buttons.
                        SetButtonActive(_btnCallback, true, _btnAnchorLeft);
                        SetButtonActive(_btnSpeedup, false);
                    }
                    else
                    {
                        SetButtonActive(_btnCallback, true, _btnAnchorLeft);
                        SetButtonActive(_btnSpeedup, true, _btnAnchorRight);
                    }

                    break;
                }
            case ResShipState.InRes:
                {
                    SetShipIcon_Text();

                    //所处星球
                    _targetPos = _resInfo.planet_id;

                    //图标资源
                    string sAtlasIcon = "";
                    // itemid picks the resource icon; 0 and any unlisted id fall back to the same
                    // default icon.
                    switch (_resInfo.itemid)
                    {
                        case 1:
                            sAtlasIcon = "Icon/icon_194";
                            break;
                        case 2:
                            sAtlasIcon = "Icon/icon_193";
                            break;
                        case 3:
                            sAtlasIcon = "Icon/icon_195";
                            break;
                        case 10:
                            sAtlasIcon = "Icon/icon_192";
                            break;
                        case 0:
                        default:
                            sAtlasIcon = "Icon/icon_226";
                            break;
                    }
                    _iconBattle.sprite = JDResources.Load<Sprite>(sAtlasIcon);

                    //优先显示 显示工作效率

                    _txtBattle.gameObject.SetActive(true);
                    _txtTime.gameObject.SetActive(true);

                    //放弃
                    SetButtonActive(_btnCallback2, true, _btnAnchorLeft);
                }
                break;
        }

        // Runs after every SetButtonActive call so the button background matches the final set of
        // visible buttons.
        CheckButtonBg();
    }

    /// <summary>
    /// _shipInfo must be non-null; with ship_id 0 or less only the text is set and _iconFleet stays
    /// hidden from RefreshUI's reset.
    /// </summary>
    private void SetShipIcon_Text()
    {
        //设置图标
        if (_shipInfo.ship_id > 0)
        {
            _iconFleet.gameObject.SetActive(true);
            _iconFleet.sprite = Cfg.Ship.GetShipIcon(_shipInfo.ship_id);
            // The ship name is wrapped in a colour tag chosen from the ship's quality in the
            // player's shipyard.
            _txtFleet.text = string.Format(Lang.Get("<Color={0}>{1}</Color>"),
                _ColorConfig.GetQuaColorText(Uinfo.Instance.ShipYard.GetShipQua(_shipInfo.ship_id)),
                Cfg.Ship.GetShipBaseData(_shipInfo.ship_id).name);

            _iconTeam.sprite = Cfg.Ship.GetShipTypeNewIcon(Cfg.Ship.GetShipType(_shipInfo.ship_id));
        }
        else
        {
            _txtFleet.text = "<color=#00CCFF>" + Lang.Get("空港") + "</color>";
        }
    }

    public override void RefreshTime()
    {
        if (_workState == ResShipState.InRes)
        {
            // Example: Time.time 100, server now 1000, ts_start 990, ts_end 1050 gives _startTime
            // 90 and _endTime 150, a 60-second span that started 10 seconds ago.
            _startTime = Time.time + (_resInfo.ts_start - TimeManager.ServerTimestamp);
            _endTime = _startTime + (_resInfo.ts_end - _resInfo.ts_start);
        }
        else if (_workState == ResShipState.OntheWay)
        {
            _startTime = Time.time + (_actionInfo.GetStartTs() - TimeManager.ServerTimestamp);
            _endTime = _startTime + (_actionInfo.GetEndTs() - _actionInfo.GetStartTs());
        }
    }

    public override void Update()
    {
        _thisFrameTs = TimeManager.ServerTimestamp;
        switch (_workState)
        {
            case ResShipState.OntheWay:
                {
                    _txtTime.text = "<color=#" + _battleTextColor + ">" + WorldUtils.getLastTime_HMS(_actionInfo.GetEndTs()) + "</color>";

                    // A jump of more than 2 server seconds since the last frame, such as after the
                    // app was paused, triggers a full resync; otherwise the bar just advances
                    // smoothly.
                    if (_thisFrameTs - _lastFrameTs > 2)
                    {
                        RefreshTime();
                    }
                    else
                    {
                        ShowProcessingTimeSmooth(_startTime, _endTime);
                    }

                    _lastFrameTs = _thisFrameTs;

                    break;
                }
            case ResShipState.InRes:
                {
                    _txtTime.text = WorldUtils.getLastTime_HMS(_resInfo.ts_end);
                    // Gathered amount is floor(max_count / max_time × seconds since ts_start),
                    // clamped at 0; e.g. 600 over 300 s after 60 s shows 120.
                    _txtBattle.text = Mathf.Max(0, Mathf.FloorToInt(_resInfo.max_count / _resInfo.max_time * (_thisFrameTs - _resInfo.ts_start))).ToString();
                   
                    if (_thisFrameTs - _lastFrameTs > 2)
                    {
                        RefreshTime();
                    }
                    else
                    {
                        ShowProcessingTimeSmooth(_startTime, _endTime);
                    }

                    _lastFrameTs = _thisFrameTs;
                    break;
                }
        }
    }
}
