/*
 * Scales the target card's particle count text back to scale 1 over 0.25 seconds, then resets the
 * card's device type to 0 on leave; these are the values TxtCountScaleUpState changes. A missing
 * card ends the step at once.
 */
using UnityEngine;

public class TxtCountScaleDownState : ScaleState
{
    private _FissionStationCardItem _itemTarget;
    private int _targetId;
    private int _place;

    public TxtCountScaleDownState(int targetId, int place)
    {
        _targetId = targetId;
        _place    = place;
    }

    public override void OnEnter()
    {
        base.OnEnter();
        _itemTarget = _D_FissionStation.Instance.Tab1.FindItem(_targetId, _place);
        if (_itemTarget == null)
        {
            _status = UpdateStatus.End;
            return;
        }
        Init(_itemTarget.TxtParticleCount.transform, Vector3.one, 0.25f);
    }

    public override void OnLeave()
    {
        base.OnLeave();
        if (_itemTarget != null)
        {
            _itemTarget.SetDeviceType(0);
        }
    }
}
