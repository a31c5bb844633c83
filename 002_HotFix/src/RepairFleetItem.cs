/*
 * Renders one row of a repair-team list and sends its three buttons to the shared ExploreShipsInfo
 * singleton. OnCreate finds the child widgets and wires the events once. Refresh must then be
 * called with a P_RepairTeamInfo before any button or per-second tick uses _info. Refresh stores
 * the team, SetCountText chooses between the garrison marker and the countdown label,
 * RefreshCountDown fills the label from end_ts, and SetButton shows actions only on the current
 * user's own row.
 */
using UnityEngine;
using UnityEngine.UI;
public class RepairFleetItem : ListItem
{

    class P_RepairCastle
    {

        public string get_items = null;//领取维修得到的道具（key：id，value：数量）|string|单修道具产物
        public string cost_item = null;// (optional, default=): 单修消耗道具（key：id，value：数量）|string|单修道具消耗
    }



    GameObject _highLight;//高亮选中底图
    Text _fleetName;//队伍名称
    Text _countDown;//倒计时

    Button _btnSpeedUp;//加速修理
    Button _btnRecall;//召回
    Button _btnGetReward;//领取奖励
    GameObject _inGarrison;//驻扎中

    P_RepairTeamInfo _info;//队伍信息


    public override void OnCreate()
    {
        _highLight = transform.Find("Image").gameObject;
        _fleetName = transform.FindText("FleetName");
        _countDown = transform.FindText("CountDown");

        _btnSpeedUp = transform.FindButton("BtnSpeedUp");
        _btnRecall = transform.FindButton("BtnRecall");
        _btnGetReward = transform.FindButton("BtnGetReward");
        _inGarrison = transform.Find("InGarrison").gameObject;
        InitEvent();
    }

    void InitEvent()
    {
        // Subscribed once when the row is created and removed in OnDestroy; RefreshCountDown skips
        // rows that are inactive or garrisoned.
        TimeManager.Instance.TimePassSecond += RefreshCountDown;
        _btnGetReward.onClick.AddListener(() => { Singleton<ExploreShipsInfo>.Instance.GetCastleRepairReward(_info); });
        _btnSpeedUp.onClick.AddListener(() => { Singleton<ExploreShipsInfo>.Instance.SpeedUpCastleRepair(_info); });
        _btnRecall.onClick.AddListener(() =>
        {
            // Recall goes straight through when the reward was already collected or the repair has
            // reached end_ts. Otherwise the player must confirm, and the alert closes only in the
            // completion callback passed to RevertCastleRepairShip.
            if (_info.IsInGarrison() && _info.get_reward != 0)
            {
                Singleton<ExploreShipsInfo>.Instance.RevertCastleRepairShip(_info);
            }
            else if (_info.IsInGarrison() && _info.end_repair_ts >= _info.end_ts)
            {
                Singleton<ExploreShipsInfo>.Instance.RevertCastleRepairShip(_info);
            }
            else
            {
                var alert = Alert.YesNo(Lang.Get("修复未完成，召回舰队无法获得全部奖励，是否继续召回?"));
                alert.SetYesCallback(() =>
                {
                    Singleton<ExploreShipsInfo>.Instance.RevertCastleRepairShip(_info, () => alert.Close());
                });
            }
        });
    }



    public override void OnDestroy()
    {
        TimeManager.Instance.TimePassSecond -= RefreshCountDown;
        base.OnDestroy();
    }

    public void Refresh(P_RepairTeamInfo info)
    {
        _info = info;
        // The highlight marks the row that belongs to the logged-in user.
        _highLight.SetActive(info.uid == User.Uid);
        _fleetName.text = info.uname;
        SetCountText();
        // Called immediately so an active, non-garrisoned row shows its remaining time without
        // waiting for the next tick.
        RefreshCountDown(TimeManager.ServerTimestamp);
        SetButton();
    }

    private void SetCountText()
    {
        // A non-zero get_reward takes priority over every garrison or repair combination and shows
        // the garrison marker.
        if (_info.get_reward != 0)
        {
            _inGarrison.SetActive(true);
            _countDown.gameObject.SetActive(false);
            return;
        }
        if (_info.IsInGarrison() && _info.end_repair_ts < _info.end_ts)
        {
            _inGarrison.SetActive(false);
            _countDown.gameObject.SetActive(true);
            // While garrisoned and still repairing, the label is static: end_repair_ts minus
            // start_ts. RefreshCountDown leaves it alone because it skips garrisoned teams.
            _countDown.text = TimeParse.Seconds2Countdown((int)(_info.end_repair_ts - _info.start_ts), true);
        }
        else if (_info.IsInGarrison() && _info.end_repair_ts >= _info.end_ts)
        {
            _inGarrison.SetActive(true);
            _countDown.gameObject.SetActive(false);
        }
        else if (!_info.IsInGarrison())
        {
            _inGarrison.SetActive(false);
            _countDown.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// 设置按钮的状态
    /// </summary>
    private void SetButton()
    {
        if (_info.uid != User.Uid)
        {
            _btnGetReward.gameObject.SetActive(false);
            _btnRecall.gameObject.SetActive(false);
            _btnSpeedUp.gameObject.SetActive(false);
        }
        else
        {
            //驻扎且修理完成状态，可以领取奖励，不能加速
            var isCompleteRepair = _info.IsInGarrison() && !(_info.end_repair_ts < _info.end_ts);
            // The reward button needs a finished repair that is not yet claimed, and speed-up
            // needs an unfinished, unclaimed one, so at most one of the two shows. Recall stays
            // visible on the owner's row.
            _btnGetReward.gameObject.SetActive(isCompleteRepair && _info.get_reward == 0);
            _btnSpeedUp.gameObject.SetActive(!isCompleteRepair && _info.get_reward == 0);
            _btnRecall.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// 每秒刷新倒计时文本
    /// </summary>
    private void RefreshCountDown(long serverTimestamp)
    {
        if (_info.IsInGarrison() || !(transform.gameObject.activeInHierarchy))
            return;
        // Remaining seconds until end_ts; for example, end_ts 1000 at server time 940 gives 60.
        var countDown = (int)(_info.end_ts - serverTimestamp);
        _countDown.text = TimeParse.Seconds2Countdown(countDown, true);
    }
}
