/*
 * Entry button for one map activity. Refresh stores the activity info, hiding the button for null
 * or aid 0, and sets title and icon from MapActConfig. Update sorts the server time into CLOSE,
 * PRE_OPEN or OPEN, applies visual changes only when that state differs from the last applied one,
 * and rewrites the countdown each call. Clicks open a dialog chosen by aid only in PRE_OPEN or
 * OPEN.
 */
using UnityEngine;

[HotFix]
public class _MapActButton : _EntryButton
{
    private P_MapActInfo _actInfo;

    /// <summary>
    /// State computed by the current Update call; _currentState holds the last one whose visuals
    /// were applied.
    /// </summary>
    private ActState _frameState = ActState.CLOSE;
    private long _timeTS;
    public ActState _currentState;//当前功能入口开放状态

    private long _countTs;
    private Color _defaultColor = Color.white;
    /// <summary>
    /// Channels divided by 255 give RGB (1, 216/255, 0).
    /// </summary>
    private Color _lockColor = new Color(255f / 255, 216f / 255, 0);

    /// <summary>
    /// Hides the base member with new and just returns base.gameObject.
    /// </summary>
    public new GameObject gameObject
    {
        get
        {
            return base.gameObject;
        }
    }

    public override void InitFunction()
    {
        UI.gameObject.name = "_MapActButton";
        _btnLock.onClick.AddListener(() =>
        {
            Alert.Ok(Lang.Get("活动尚未开启"));
        });

        _btn.onClick.AddListener(() =>
        {
            switch (_currentState)
            {
                case ActState.PRE_OPEN:
                    ShowDetailDialog();
                    break;
                case ActState.OPEN:
                    ShowDetailDialog();
                    break;
                default:
                    Alert.Ok(Lang.Get("活动尚未开启"));
                    break;
            }
        });

        // After logout UI and _actInfo are null until the next Refresh supplies new info.
        EventCenter.Instance.Logout.AddListener(() =>
        {
            UI = null;
            _actInfo = null;
        });
    }

    ///<summary>按活动id打开不同的活动界面</summary>
    private void ShowDetailDialog()
    {
        int aid = _actInfo.aid;
        switch (aid)
        {
            case 2012://海盗活动
                DialogManager.Show<_D_MapAction_PirateSpeedUp>().OnShow(_actInfo);
                break;
            case 10001://跨服修行场
            case 10002://跨服远征
                // The flag is true only while the activity is not yet OPEN, which here means
                // PRE_OPEN.
                DialogManager.Show<_D_CrossAreaBattle>().OnShow(_actInfo, (_currentState != ActState.OPEN) ? true : false);
                break;
            default:
                Alert.Ok(Lang.Get("该活动暂无更多信息"));
                break;
        }
    }

    /// <summary>
    /// UNDEFINED never equals a computed state, so the next Update always reapplies the lock button
    /// and text colour.
    /// </summary>
    public override void SetActive(bool x)
    {
        base.SetActive(x);
        _currentState = ActState.UNDEFINED;
    }

    /// <summary>
    /// 单个活动按钮的显示逻辑
    /// </summary>
    public void Refresh(P_MapActInfo newActInfo)
    {
        JDDebug.Dump(newActInfo, "getMapActInfo");
        // Null or aid 0 clears the info and hides the button.
        if (newActInfo == null || newActInfo.aid == 0)
        {
            _actInfo = null;
            UI.gameObject.name = "mapAct0";
        }
        else
        {
            _actInfo = newActInfo;
            UI.gameObject.name = "mapAct" + newActInfo.aid;
        }

        SetActive(_actInfo != null);
        if (_isActive)
        {
            _title.text = MapActConfig.Get[_actInfo.aid].name;
            _icon.sprite = JDResources.Load<Sprite>(MapActConfig.Get[_actInfo.aid].iconPath);

            // Runs Update straight away so the lock state and countdown are correct as soon as the
            // button appears.
            Update(TimeManager.ServerTimestamp);
        }
    }

    public override void Update(long serverTime)
    {
        if (_isActive)
        {
            _timeTS = TimeManager.ServerTimestamp;

            // The end check comes first, so a time past endts is CLOSE whatever the start time.
            if (_timeTS > _actInfo.endts)
            {
                //活动关闭状态
                _frameState = ActState.CLOSE;
                _countTs = 0;
            }
            else if (_timeTS < _actInfo.startts)
            {
                //活动预开启状态
                _frameState = ActState.PRE_OPEN;
                _countTs = _actInfo.startts;
            }
            else if ((_actInfo.aid == 10001 || _actInfo.aid == 10002) && (_timeTS - _actInfo.startts > 48 * 3600//跨服修行场位于开始48小时后
                || WorldPosition.Inst.GetPlayerAreaLevel() == 0))//等级过低入驻效率为0的时候处于不可修行状态
            {
                //和关闭状态一样
                _frameState = ActState.CLOSE;
                // For 10001 and 10002, CLOSE also applies once more than 48 hours have passed
                // since start (e.g. 50 h is 180000 s, over 172800) or the player's area level is
                // 0.
                _countTs = 0;
            }
            else
            {
                //活动开启状态
                _frameState = ActState.OPEN;
                _countTs = _actInfo.endts;
            }

            // Visuals change only on a state change; the countdown below uses _countTs on every
            // call, 0 when closed.
            if (_frameState != _currentState)
            {
                _currentState = _frameState;
                switch (_currentState)
                {
                    // SetActive(false) also resets _currentState to UNDEFINED.
                    case ActState.CLOSE:
                        //所有活动类型关闭时物体关闭，不会在地图按钮区显示
                        SetActive(false);
                        break;
                    case ActState.PRE_OPEN:
                        _btnLock.gameObject.SetActive(true);
                        SetTextColor(_time, _lockColor);
                        break;
                    default:
                        // Only 10001 and 10002 call RemoveLabelChange when they enter OPEN.
                        if (_actInfo.aid == 10001 || _actInfo.aid == 10002)
                            RemoveLabelChange();

                        _btnLock.gameObject.SetActive(false);
                        SetTextColor(_time, _defaultColor);
                        break;
                }
            }

            //更新倒计时
            _time.text = WorldUtils.getLastTime_DHMS(_countTs);
        }
    }

    /// <summary>
    /// Returns 0 when no activity is assigned.
    /// </summary>
    public int aid
    {
        get
        {
            if (_actInfo != null)
            {
                return _actInfo.aid;
            }
            return 0;
        }
    }
}
