/*
 * Grows the target card's particle count text to 1.8 times its size over 0.75 seconds, after
 * setting the card's device type and calling ShowFlyUp, and writes the target count in OnLeave.
 */
using UnityEngine;

public class TxtCountScaleUpState : ScaleState
{
    private _FissionStationCardItem _itemTarget;
    private int _targetCount;
    private int _actType;
    private int _targetId;
    private int _place;

    public TxtCountScaleUpState(int targetId, int place, int targetCount, int actType)
    {
        _actType     = actType;
        _targetCount = targetCount;
        _targetId    = targetId;
        _place       = place;
    }

    public override void OnEnter()
    {
        base.OnEnter();
        // With no target card the step ends at once.
        _itemTarget = _D_FissionStation.Instance.Tab1.FindItem(_targetId, _place);
        if (_itemTarget == null)
        {
            _status = UpdateStatus.End;
            return;
        }
        _itemTarget.SetDeviceType(_actType);
        _itemTarget.ShowFlyUp();
        Init(_itemTarget.TxtParticleCount.transform, Vector3.one * 1.8f, 0.75f);
    }

    public override void OnLeave()
    {
        base.OnLeave();
        if (_itemTarget != null)
        {
            // Set on leave, so the new count appears once the scale-up ends.
            _itemTarget.SetParticle(_targetCount);
        }
    }
}
