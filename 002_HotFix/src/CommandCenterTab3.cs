/*
 * Shows two countdowns, base protection and resource protection, and refreshes them every server
 * second while the tab is open. OnShow subscribes to the tick and OnClose removes it, so the two
 * calls must stay paired. The add buttons open a shield purchase dialog or the dialog for using
 * item 11009.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

/// <summary>
///     产出情况
/// </summary>
public class CommandCenterTab3 : TabViewBase
{
    #region UI Character
    //城池保护
    [Tooltip("城池保护剩余时间")]
    private Text _proLeftTime;
    private Button _addBtn0;

    //资源矿保护
    [Tooltip("资源矿保护剩余时间")]
    private Text _resLeftTime;
    private Button _addBtnRes;
    #endregion

    public override void OnCreate()
    {
        _proLeftTime = transform.Find<Text>("List_01/01/TextProLeftTime");
        _addBtn0 = transform.Find<Button>("List_01/01/Button");

        _resLeftTime = transform.Find<Text>("List_01/03/TextResProtectTime");
        _addBtnRes = transform.Find<Button>("List_01/03/Button");

    }

    public override void OnShow()
    {
        TimeManager.Instance.TimePassSecond +=  OnTimePass;
        // The resource protection button is usable only while the bag holds at least one item
        // 11009.
        _addBtnRes.interactable = Singleton<BagInfo>.Instance.GetItemCount(11009) > 0;
        UpdateData();
    }

    public override void OnClose()
    {
        TimeManager.Instance.TimePassSecond -= OnTimePass;

    }

    void UpdateData()
    {
        RefreshProfitInfo();
        UpdateProgress();
    }

    private void OnTimePass(long curTime)
    {
        UpdateProgress();
    }

    /// <summary>
    /// 更新UI上保护及增产时间及展示内容
    /// </summary>
    private void RefreshProfitInfo()
    {
        // The shield dialog needs fresh planet details, so it is opened from the GetPlanetDetail
        // callback. Its completion callback redraws the countdowns.
        _addBtn0.onClick.SetListener(() =>
        {
            WorldNetwork.Inst.GetPlanetDetail(Singleton<PlayerInfo>.Instance.Info.castle_id,
                (_planetDetail) =>
                {
                    DialogManager.Show<_D_BuyProp>().OnShowBaseShield(_planetDetail, () =>
                    {
                        UpdateProgress();
                    });
                });
        });

        _addBtnRes.onClick.SetListener(() => { DialogManager.Show<_D_BagUseItem>().Show(11009, -1); });
    }

    /// <summary>
    /// 刷新城池保护进度条及保护倒计时
    /// </summary>
    private void UpdateProgress()
    {
        //城池保护倒计时
        long protTime = -1;
        var baseType = _GameSceneManager.Instance.GetCurrentBaseType();
        // On base types 01–03 the time comes from that moon's details, but only when MoonList has
        // a positive entry for it. Otherwise protTime stays -1 and the text reads "none".
        if (baseType == BaseType.BaseType01 || baseType == BaseType.BaseType02 || baseType == BaseType.BaseType03)//月球
        {
            if (Singleton<MoonsInSpace>.Instance.MoonList[baseType] > 0)
            {
                protTime = Singleton<MoonsInSpace>.Instance.GetMoonDetailInfo(baseType).longProtectTime;
            }
        }
        else
        {
            // Any other base type uses the player's castle protection timestamp.
            protTime = Singleton<PlayerInfo>.Instance.Info.protect_ts;
        }
        //城池保护倒计时

        if (protTime <= TimeManager.ServerTimestamp)
            _proLeftTime.text = Lang.Get("无");
        else
            _proLeftTime.text = string.Format(Lang.Get("剩余时间: {0}"), WorldUtils.getLastTime_DHMS(protTime));

        // The item count is rechecked for the resource button only when the base protection time
        // differs from the resource protection time.
        if (protTime != Singleton<PlayerInfo>.Instance.Info.dj_protect_ts)
            _addBtnRes.interactable =   Singleton<BagInfo>.Instance.GetItemCount(11009) > 0;
        //资源矿保护倒计时
        protTime = Singleton<PlayerInfo>.Instance.Info.dj_protect_ts;
        // Resource protection always reads dj_protect_ts. A time at or before server now shows
        // "none"; otherwise it shows the time left as days, hours, minutes and seconds.
        if (protTime <= TimeManager.ServerTimestamp)
            _resLeftTime.text = Lang.Get("无");
        else
            _resLeftTime.text = string.Format(Lang.Get("剩余时间: {0}"), WorldUtils.getLastTime_DHMS(protTime));
    }
}
