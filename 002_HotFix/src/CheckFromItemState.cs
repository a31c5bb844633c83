/// <summary>
/// A zero-delay step that looks up the source card on entry and, if it is gone, kills the given
/// state without completing it.
/// </summary>
public class CheckFromItemState:DelayState
{
    private int        _fromId;
    private int        _place;
    private IStateCore _checkState;

    public CheckFromItemState(int fromId, int place, IStateCore state)
    {
        _fromId     = fromId;
        _place      = place;
        _checkState = state;
    }

    public override void OnEnter()
    {
        base.OnEnter();
        var itemFrom = _D_FissionStation.Instance.Tab1.FindItem(_fromId, _place);
        if (itemFrom == null)
        {
            _checkState.Kill(false);
        }
        // Zero delay, so the step ends on its first tick either way.
        Init(0f);
    }
}
