/// <summary>
/// 每日签到 (ActivityID.DailySignIn): one reward a day; at login the calendar opens on it once a
/// day while today's reward is still to be taken.
/// </summary>
public class ActInfo_2058 : ActivityInfo
{
    private bool _signed;

    /// <summary>
    /// The player has been shown the activity today.
    /// </summary>
    public bool HasRemind { get { return !IsDailyRemind; } }

    public override void InitUnique()
    {
        if (_data.avalue == null || !_data.avalue.ContainsKey("signed"))
        {
            return;
        }

        // Any nonzero value means today's reward is taken.
        _signed = int.Parse(_data.avalue["signed"].ToString()) != 0;
    }

    public override bool IsAvaliable()
    {
        return IsDuration() && !_signed;
    }
}
