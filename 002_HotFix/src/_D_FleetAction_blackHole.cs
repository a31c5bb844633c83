/*
 * Shows a full-screen dialog for sending selected fleets to a black hole battle at a target point.
 * OnCreate builds the fleet-selection module, InitRef wires the action button and the per-second
 * time tick, and OnShow refreshes the module and stores the target point. A press sends the
 * selected list with that point through WorldWar.DoBlackHoleBattleAttend and then closes only this
 * dialog. There is no alert check and no follow-up refresh.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class _D_FleetAction_blackHole : Dialog, DialogFleetAction
{
    #region Variables

    private _Action_FleetGroup _myFleetMod;

    private Button _btnAction;

    private GameObject _touchLock;

    private int _targetPoint;

    #endregion

    #region Interface

    public int GetJammerCount()
    {
        return 0;
    }

    #endregion

    #region Override

    #region Call with IL Hook

    public void UpdateTime(long serverTime)
    {
        _myFleetMod.Update(serverTime);
    }

    protected override void InitRef()
    {
        _touchLock = cuh.Get<GameObject>("_touchLock");
        _touchLock.gameObject.SetActive(false);

        _btnAction = cuh.Get<Button>("_btnAction");
        // The listener is added in InitRef, but it reads _myFleetMod only when pressed, after
        // OnCreate has built it. An empty list makes the press do nothing.
        _btnAction.onClick.AddListener(() =>
        {
            var list = _myFleetMod.GetAtkList(false);
            if (!string.IsNullOrEmpty(list))
            {
                _myFleetMod.GetReadyForBattle((_healed) =>
                {
                    if (_healed)
                    {
                        _touchLock.gameObject.SetActive(true);
                        _btnAction.transform.DOKill();
                        // When the fleet needed healing, the send waits for this tween to finish
                        // after _healDelay seconds; DOKill first clears any earlier tween, so
                        // repeated presses do not stack sends.
                        _btnAction.transform.DOScaleX(1f, _Action_FleetGroup._healDelay).OnComplete(() =>
                        {
                            _touchLock.gameObject.SetActive(false);
                            WorldWar.DoBlackHoleBattleAttend(list, _targetPoint);
                            Close();
                        });
                    }
                    else
                    {
                        WorldWar.DoBlackHoleBattleAttend(list, _targetPoint);
                        Close();
                    }
                });
            }
        });

        TimeManager.Instance.TimePassSecond += UpdateTime;
    }

    public override bool IsFullScreen()
    {
        return true;
    }

    protected override void OnCreate()
    {
        var go = GameObject.Instantiate(JDResources.Load<GameObject>("pfb_Action_FleetGroup")) as GameObject;
        go.transform.SetParent(cuh.Get<Transform>("_fleetModAnchor"), false);
        _myFleetMod = new _Action_FleetGroup();
        _myFleetMod.Init(this, this, go.GetComponent<ObjectGroup>());
        _myFleetMod.InitFleets(this, this);
    }

    #endregion

    #endregion

    #region Notification

    public void RefreshActionCost(int solderNum, int reachTime)
    {
    }

    public void OnShow(int targetPoint)
    {
        _touchLock.gameObject.SetActive(false);

        // A black hole has no target info, so null is passed. The point is stored afterwards and
        // read only when the button sends.
        _myFleetMod.Refresh(FLEET_ACTION_TYPE.BLACKHOLE, null, 0, 0, PlayerWarType.Undefine);
        _targetPoint = targetPoint;
    }

    #endregion

    public void RefreshFleetTime(int time)
    {
    }
}
