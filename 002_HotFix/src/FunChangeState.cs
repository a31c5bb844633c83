/// <summary>
/// Adds or removes one action on the card's info, then recomputes its device type. Flag 0 appends a
/// new action built from the aid, the card's id and device id, and the action id; any other flag
/// removes the first action whose aid matches, and leaves the list unchanged if none does. The zero
/// delay ends the step on its first tick, and a null card ends it without changes.
/// </summary>
public class FunChangeState : DelayState
{
    private _FissionStationCardItem _itemTarget;
    private int _flag;
    private int _actionId;
    private int _aid;

    public FunChangeState(_FissionStationCardItem itemTarget, int flag, int actionId, int aid)
    {
        _itemTarget = itemTarget;
        _flag       = flag;
        _actionId   = actionId;
        _aid        = aid;
    }

    public override void OnEnter()
    {
        base.OnEnter();
        Init(0f);
        if (_itemTarget == null)
        {
            _status = UpdateStatus.End;
            return;
        }

        if (_flag == 0)
        {
            var item = new P_FissionStationActions()
            {
                aid       = _aid,
                id        = _itemTarget.Info.id,
                device_id = _itemTarget.Info.deviceId,
                action    = _actionId,
            };

            _itemTarget.Info.Actions.Add(item);
        }
        else
        {
            for (int i = 0; i < _itemTarget.Info.Actions.Count; i++)
            {
                var act = _itemTarget.Info.Actions[i];
                if (_itemTarget.Info.Actions[i].aid == _aid)
                {
                    _itemTarget.Info.Actions.Remove(act);
                    break;
                }
            }
        }

        // Recomputed from the updated list, so the stored type follows the add or the removal.
        var actValue = Singleton<FissionSpaceStationInfo>.Instance.GetDeviceActionType(_itemTarget.Info.Actions);
        _itemTarget.Info.deviceType = actValue;
        _itemTarget.SetDeviceType(0);
    }
}
