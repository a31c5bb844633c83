/*
 * One fleet slot on the outpost panel. `Awake` finds the Fleet and FleetLock children. `Init`
 * builds an `_Action_Fleet` on the Fleet object group using the dialog's camera, creates its ship
 * list and wires the heal button. `Refresh` then hands the ships and team id to it in outpost
 * mode. The calls must come in the order `Awake`, `Init`, `Refresh`.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.Assertions;
using UnityEngine.EventSystems;

public class _OutpostFleetItem : JDBehaviour
{
    private _Action_Fleet _actionFleet;
    private GameObject _objFleet; //舱位
    private GameObject _objFleetLock; //法阵
    private JDText _textFleetLock;

    private int _fleetIndex;
    private int _teamId;

    public override void Awake()
    {
        _objFleet = transform.Find("Fleet").gameObject;
        _objFleetLock = transform.Find("FleetLock").gameObject;

        _textFleetLock = _objFleetLock.transform.Find<JDText>("Lock");
    }

    public void Init(int fleetIndex, Dialog _mainDialog)
    {
        _fleetIndex = fleetIndex;
        _actionFleet = new _Action_Fleet();
        var objFleetGroup = _objFleet.GetComponent<ObjectGroup>();
        _actionFleet.Init(objFleetGroup, fleetIndex, _mainDialog.Canvas.worldCamera);
        // The ship item list is created with no ship data; real ships arrive later through
        // `Refresh`.
        _actionFleet.CreateShipItemList(null, fleetIndex);

        // The lambda reads `_teamId` at click time, so it heals the team most recently passed to
        // `Refresh`.
        objFleetGroup.Get<Button>("_btnAddSoldier").onClick.SetListener(() =>
        {
            WorldNetwork.Inst.HealOneFleet(_teamId);
        });
    }

    public void Refresh(List<P_ShipInfo> p_ShipInfos, int teamId)
    {
        _teamId = teamId;
        _actionFleet.SetOutPostMode(p_ShipInfos, teamId);
    }
}
