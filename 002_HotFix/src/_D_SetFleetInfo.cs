/*
 * Tip popup anchored below a world position for one fleet team, offering rename and share buttons.
 * Share appears only when the yard has at least three slots and the team fills all of them. The
 * ShareFleetDeadLine player flag holds the share cooldown. While it lies in the future the button
 * is disabled and shows remaining seconds, updated on each TimePassSecond tick; once it passes,
 * the button re-enables and unsubscribes. ShareFleetSuccess re-runs this check.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public class _D_SetFleetInfo : TipDialog
{
    private Button _btnModifyName;
    private RectTransform _tip;
    private Button _shareButton;
    private Text _sendTime;

    private int _fleetTeamId;

    protected override void InitRef()
    {
        _btnModifyName = transform.Find<Button>("Inf/ButtonName", true);
        _tip = transform.Find<RectTransform>("Inf", true);
        _shareButton = transform.Find<Button>("Inf/ShareButtonName", true);
        _sendTime = _shareButton.transform.Find<Text>("Text", true);
        InitBtn();
    }

    protected override void OnCreate()
    {
        base.OnCreate();
    }

    void InitBtn()
    {
        _btnModifyName.onClick.AddListener(() =>
        {
            DialogManager.Show<_D_ChangeFleetName>().OnShow(_fleetTeamId);
        });
        _shareButton.onClick.AddListener(() =>
        {
            ShareShip();
        });

        EventCenter.Instance.ShareFleetSuccess.AddListener(RefreshFleetShareButton);
    }

    void ShareShip()
    {
        IShareToChat.CreatShareInfo(ShareType.FleetInfo).ShareOnClick(_fleetTeamId);
    }

    /// <summary>
    /// Chooses between the cooldown display, which subscribes the per-second updater, and the ready
    /// state, which re-enables sharing and unsubscribes it.
    /// </summary>
    void RefreshFleetShareButton()
    {
        long shareFleetTime = Singleton<PlayerFlagsInfo>.Instance.GetFlagInt("ShareFleetDeadLine", 1);
        //是否可以分享
        if (shareFleetTime > TimeManager.ServerTimestamp)
        {
            _shareButton.interactable = false;
            var melt = TimeManager.ToServerDateTime(shareFleetTime - TimeManager.ServerTimestamp);
            _sendTime.text = string.Format("{0}S", melt.Second);

            TimeManager.Instance.TimePassSecond += RefreshShareTime;
        }
        else
        {
            _shareButton.interactable = true;
            _sendTime.text = Lang.Get("分享舰队");

            TimeManager.Instance.TimePassSecond -= RefreshShareTime;
        }
    }

    /// <summary>
    /// When the tick reaches the deadline, control returns to RefreshFleetShareButton, which
    /// switches to the ready state.
    /// </summary>
    void RefreshShareTime(long currentTime)
    {
        long shareFleetTime = Singleton<PlayerFlagsInfo>.Instance.GetFlagInt("ShareFleetDeadLine", 1);
        if (currentTime < shareFleetTime)
        {
            var melt = TimeManager.ToServerDateTime(shareFleetTime - currentTime);
            _sendTime.text = string.Format("{0}S", melt.Second);
        }
        else
        {
            RefreshFleetShareButton();
        }
    }

    public void OnShow(int teamId, Vector3 worldPos)
    {
        _fleetTeamId = teamId;

        SetTipPos(worldPos, _tip, Direction.Down, new Vector2(0f, 30f), null);

        List<P_ShipInfo> l = Singleton<ShipYardInfo>.Instance.GetShipsByTeam(_fleetTeamId);
        int n = Singleton<ShipYardInfo>.Instance.MaxShipSlots;
        // Example: 4 slots with 4 ships shows the button; 4 slots with 3 ships, or 2 slots with 2
        // ships, hides it.
        _shareButton.gameObject.SetActive(n >= 3 && n == l.Count);
        RefreshFleetShareButton();
    }
}
