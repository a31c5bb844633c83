/// <summary>
/// On entry sets the target card's device type to the given value and shows its effect; the zero
/// delay ends the step on its first tick, and leaving resets the type to 0.
/// </summary>
public class DelaySetDeviceTypeState : DelayState
{
    private _FissionStationCardItem _itemTarget;
    private int _type;
    private int _targetId;
    private int _place;

    public DelaySetDeviceTypeState(int targetId, int place, int type)
    {
        _type     = type;
        _targetId = targetId;
        _place    = place;
    }

    public override void OnEnter()
    {
        base.OnEnter();
        // The card is kept so that OnLeave resets the same one; if it is missing, both are
        // skipped.
        _itemTarget = _D_FissionStation.Instance.Tab1.FindItem(_targetId, _place);
        if (_itemTarget != null)
        {
            _itemTarget.SetDeviceType(_type);
            _itemTarget.ShowEffect();
        }

        Init(0f);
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
