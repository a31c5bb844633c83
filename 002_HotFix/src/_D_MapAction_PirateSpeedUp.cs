/*
 * Shows the pirate speed-up map activity. InitRef sets the static title and description, and
 * OnShow stores the activity info and runs UpdateTime each server second until OnClose
 * unsubscribes.
 */
using UnityEngine.UI;

public class _D_MapAction_PirateSpeedUp : Dialog
{
    Text _txtTime;
    P_MapActInfo _actInfo;
    protected override void InitRef()
    {
        cuh.Get<Text>("_txtTitle").text = MapActConfig.Get[2012].name;
        cuh.Get<Text>("_txtDesc").text = Lang.Get("活动期间，攻击海盗有几率获得建造、研究、募兵加速5分钟的效果（获得后可在主基地看到，点击图标即可使用）");
        _txtTime = cuh.Get<Text>("_txtTime");
        _txtTime.text = "";
        cuh.Get<Button>("_btnConfirm").onClick.AddListener(Close);
        // Subscribed in OnShow after _actInfo is set, since UpdateTime reads it; removed in OnClose.
    }

    protected override void OnClose()
    {
        TimeManager.Instance.TimePassSecond -= UpdateTime;
    }

    public override bool IsFullScreen()
    {
        return false;
    }
    protected override void OnCreate()
    {

    }

    public void OnShow(P_MapActInfo actInfo)
    {
        _actInfo = actInfo;
        // Removing the handler first keeps repeated OnShow calls from adding it twice, and the
        // direct call fills the text before the first tick.
        TimeManager.Instance.TimePassSecond -= UpdateTime;
        TimeManager.Instance.TimePassSecond += UpdateTime;
        UpdateTime(TimeManager.ServerTimestamp);
    }

    public void UpdateTime(long serverTime)
    {
        // Past endts, the dialog closes and shows an alert. Before startts it counts down to the
        // start, and otherwise to the end.
        if (serverTime > _actInfo.endts)
        {
            Close();
            Alert.Ok(string.Format(Lang.Get("已结束"), MapActConfig.Get[2012]));
            return;
        }
        
        if (serverTime < _actInfo.startts)
        {
            _txtTime.text = string.Format(Lang.Get("开启倒计时 {0}"), WorldUtils.getLastTime_DHMS(_actInfo.startts));
        }
        else
        {
            _txtTime.text = string.Format(Lang.Get("活动倒计时 {0}"), WorldUtils.getLastTime_DHMS(_actInfo.endts));
        }
    }

}
