/*
 * Reads the activity's start and end timestamps from its avalue data when InitUnique runs and
 * exposes them read-only.
 */
using UnityEngine;
public class ActInfo_2041 : ActivityInfo
{
    private long start_ts;
    public long startTS
    {
        get
        {
            return start_ts;
        }
    }

    private long end_ts;
    public long endTS
    {
        get
        {
            return end_ts;
        }
    }

    public override void InitUnique()
    {
        JDDebug.Dump(_data, "ActInfo_2041.InitUnique");
        // Both keys must exist and hold numeric text; otherwise parsing throws, and a failure here
        // leaves end_ts unset.
        start_ts = long.Parse(_data.avalue["startts"].ToString());
        end_ts = long.Parse(_data.avalue["endts"].ToString());
    }
}
