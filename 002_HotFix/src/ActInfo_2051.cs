/// <summary>
/// 时空漩涡定制造舰: while it runs, the ship of set SetId is built on the activity's countdown.
/// </summary>
public class ActInfo_2051 : ActivityInfo
{
    private int _setId;

    /// <summary>
    /// avalue: set_id.
    /// </summary>
    public override void InitUnique()
    {
        if (_data.avalue == null || !_data.avalue.ContainsKey("set_id"))
        {
            return;
        }

        _setId = int.Parse(_data.avalue["set_id"].ToString());
    }

    public int GetSetId()
    {
        return _setId;
    }
}
