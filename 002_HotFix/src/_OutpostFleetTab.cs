/*
 * Shows three fleet slots for the teams selected in `ActInfo_2108`. `OnCreate` binds Fleet1 to
 * Fleet3 and initialises each slot with its index and the stored dialog. `Update` reads
 * `SelectTeamIds` and refreshes each slot with that team's ships. It runs on `OnShow`, once every
 * server second, and whenever `Update2108Teams` fires, while the listeners are registered. The
 * three fleet-action members required by `DialogFleetAction` report zero jammers and ignore cost
 * and time updates.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.Assertions;
using UnityEngine.EventSystems;

/// <summary>
/// 行军界面
/// </summary>
public class _OutpostFleetTab : TabViewBase, DialogFleetAction
{
    private List<_OutpostFleetItem> _listFleets;

    private GameObject _touchLock; //固定锁

    private Dialog _dialog;

    public int GetJammerCount()
    {
        return 0;
    }

    public void RefreshActionCost(int solderNum, int reachTime)
    {
    }

    public void RefreshFleetTime(int fleetTime)
    {
    }

    public override void OnCreate()
    {
        base.OnCreate();
        _touchLock = transform.Find("_touchLock").gameObject;
        // The touch lock is turned on as soon as the tab is created.
        _touchLock.gameObject.SetActive(true);

        this._listFleets = new List<_OutpostFleetItem>()
        {
            transform.Find("Fleet1").gameObject.AddBehaviour<_OutpostFleetItem>(),
            transform.Find("Fleet2").gameObject.AddBehaviour<_OutpostFleetItem>(),
            transform.Find("Fleet3").gameObject.AddBehaviour<_OutpostFleetItem>(),
        };

        for (int i = 0; i < _listFleets.Count; i++)
        {
            // `Init(Dialog)` must have stored `_dialog` before this runs. Each slot reads the
            // dialog's canvas camera, so a null dialog fails here.
            _listFleets[i].Init(i, _dialog);
        }
    }

    public override void InitEventListener()
    {
        TimeManager.Instance.TimePassSecond += UpdateTime;
        EventCenter.Instance.Update2108Teams.AddListener(Update);
    }

    public override void ClearEventListener()
    {
        TimeManager.Instance.TimePassSecond -= UpdateTime;
        EventCenter.Instance.Update2108Teams.RemoveListener(Update);
    }

    public void Init(Dialog dialog)
    {
        _dialog = dialog;
    }

    public override void OnShow()
    {
        Update();
    }

    /// <summary>
    /// The server time is not used; each tick simply runs a full refresh.
    /// </summary>
    public void UpdateTime(long serverTime)
    {
        Update();
    }

    public void Update()
    {
        // Skips the refresh when there is no activity info or when the outpost dialog is not open.
        // This also covers the per-second ticks while it is hidden.
        if (ActInfo_2108.Instance == null || !DialogManager.IsDialogShown<_D_Outpost>()) return;

        var teams = ActInfo_2108.Instance.SelectTeamIds;

        for (int i = 0; i < _listFleets.Count; i++)
        {
            // Slot i takes team i, so `SelectTeamIds` must hold at least three entries or the
            // indexing fails.
            _listFleets[i].Refresh(ActInfo_2108.Instance.GetTeamShipsByTeamId(teams[i]), teams[i]);
        }
    }
}
