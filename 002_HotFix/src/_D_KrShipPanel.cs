/*****    脚本备注   *****/
//  摧毁家的货运飞船集资详情
/*****    脚本备注：具体逻辑看文档wl999   *****/

using UnityEngine.UI;

/// <summary>
/// Shows the initiator and a live funding countdown for one world unit passed in through OnShow.
/// </summary>
public class _D_KrShipPanel : Dialog
{
    //货运飞船信息
    private Text _launchName;
    private Text _time;
    private Button _closeBtn;
    //货运飞船信息
    private P_WorldUnitInfo _krShipInfo;

    protected override void InitRef()
    {
        _launchName = Find<Text>("New_01/_infoMod/Text_launchName");
        _time = Find<Text>("New_01/_infoMod/Text_time");
        _closeBtn = Find<Button>("New_01/ButtonList/Btn");
        // The per-second callback is registered once in InitRef; SetTime ignores ticks while the
        // dialog is not showing.
        AddTimePassSecondEvent((ts) => { SetTime(ts); });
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
        _closeBtn.onClick.AddListener(Close);
    }

    public void OnShow(P_WorldUnitInfo krShipInfo)
    {
        _krShipInfo = krShipInfo;
        _launchName.text = Lang.Get("发起人：Lv.{0} {1}({2})",krShipInfo.ufs_ulv, krShipInfo.planet_name,Singleton<ServerLeagueList>.Instance.GetLeagueName(krShipInfo.ufs_state));
        SetTime(TimeManager.ServerTimestamp);
    }

    private void SetTime(long nowTs)
    { 
        if (!IsShowing)
            return;
        // Remaining time is ufs_ets minus the current timestamp; e.g. 90 left shows the formatted
        // countdown, while 0 or less shows the ended text.
        var time = _krShipInfo.ufs_ets - nowTs;
        if (time > 0)
        {
            _time.text = Lang.Get("集资剩余时间：<color=#66FF66>{0}</color>", GLobal.TimeFormat(time));
        }
        else
        {
            _time.text = Lang.Get("集资已结束");
        }
        
    }

    protected override void OnClose()
    {
        base.OnClose();
        // After base.OnClose, the grid highlight is added only if funding is still running,
        // passing extra_int to the world controller.
        if (_krShipInfo.ufs_ets > TimeManager.ServerTimestamp)
        {
            //服务器地图位置红色高亮显示
            WorldConfig.WorldController.AddGridHighLight_11x11(_krShipInfo.extra_int);
        }
    }
}
