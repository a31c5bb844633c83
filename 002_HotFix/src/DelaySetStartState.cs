/// <summary>
/// Looks up the target card on entry, waits the given delay, and calls SetStartState on the card
/// when the step is left; with no card found, the wait still runs but nothing is set.
/// </summary>
public class DelaySetStartState : DelayState
{
    private _FissionStationCardItem _itemTarget;
    private float _delayTime;
    private int _targetId;
    private int _place;

    public DelaySetStartState(int targetId, int place, float delayTime)
    {
        _targetId  = targetId;
        _place     = place;
        _delayTime = delayTime;
    }

    public override void OnEnter()
    {
        base.OnEnter();
        _itemTarget = _D_FissionStation.Instance.Tab1.FindItem(_targetId, _place);
        Init(_delayTime);
    }

    public override void OnLeave()
    {
        base.OnLeave();
        if (_itemTarget != null)
        {
            _itemTarget.SetStartState();
        }
    }
}
