/// <summary>
/// 溢出加成: while it runs, the overflow buffs (items 13036, 13037) are worth Buff, which their
/// descriptions show.
/// </summary>
public class ActInfo_2084 : ActivityInfo
{
    public int Buff;

    /// <summary>
    /// avalue: buff.
    /// </summary>
    public override void InitUnique()
    {
        if (_data.avalue == null || !_data.avalue.ContainsKey("buff"))
        {
            return;
        }

        Buff = int.Parse(_data.avalue["buff"].ToString());
    }
}
