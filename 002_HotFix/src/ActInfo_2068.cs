using System;

/// <summary>
/// 黑洞战 (2068): after the battle the alliance's banquet gives draws of prizes for crystals.
/// </summary>
public class ActInfo_2068 : ActivityInfo
{
    public static ActInfo_2068 Inst
    {
        get { return Singleton<ActivityManager>.Instance.GetActivityInfo(ActivityID.BlackHoleBattle) as ActInfo_2068; }
    }

    // The banquet's draws are open while the activity runs.
    public bool HaveLotteryChance
    {
        get { return IsDuration(); }
    }

    public void GetBlackHoleBanquetInfo(Action<P_BlackHoleBanquetInfo> callback)
    {
        Rpc.SendWithTouchBlocking<P_BlackHoleBanquetInfo>("getBlackHoleBanquetInfo", null, data => callback(data));
    }
}
