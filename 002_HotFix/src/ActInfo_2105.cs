using System;

/// <summary>
/// 星云争夺: nebulae on the world map that open for a limited time and are held by fleets.
/// </summary>
public class ActInfo_2105 : ActivityInfo
{
    private static ActInfo_2105 _inst;
    public static ActInfo_2105 Instance
    {
        get
        {
            // Same expiry rule as the other activities: once out of duration the cache is dropped
            // and Instance returns null.
            if (_inst != null && !Singleton<ActivityManager>.Instance.IsActDuration(2105))
            {
                _inst = null;
            }
            else if (_inst == null)
            {
                _inst = (ActInfo_2105)Singleton<ActivityManager>.Instance.GetActivityInfo(2105);
            }
            return _inst;
        }
    }

    public void GetNebulaCastleInfo(int planetId, Action<P_2105NebulaInfo> callback)
    {
        Rpc.Send<P_2105NebulaInfo>("getAct2105NebulaInfo", Json.ToJsonString(planetId), callback);
    }

    /// <summary>
    /// Sends the fleets (";"-separated) to take a nebula; a refusal comes back as its text.
    /// </summary>
    public void AttackLimitTimeLocation(P_WorldUnitInfo planetInfo, string fleetList, Action callback, Action<string> errorCallback)
    {
        Rpc.SendWithTouchBlocking<P_None>("atkAct2105Nebula", Json.ToJsonString(planetInfo.planet_id, fleetList, planetInfo.land_type), data => callback(), errorCallback);
    }

    public void GiveUpLimitTimeLocation(int planetId, Action callback)
    {
        Rpc.SendWithTouchBlocking<P_None>("giveUpAct2105Nebula", Json.ToJsonString(planetId), data => callback());
    }
}

public class P_2105NebulaInfo
{
    /// <summary>When the nebula closes, and who holds it (empty: the pirates).</summary>
    public int end_ts;
    public string nebula_name;
}
