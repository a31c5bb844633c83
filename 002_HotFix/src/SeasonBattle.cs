/*
 * Client wrappers for the season battle server calls for a planet's monitor: reading its info and
 * garrison teams, attacking it, garrisoning teams there and retreating them. Each call serializes
 * its arguments with Json.ToJsonString and passes the reply, or just a completion signal, to an
 * optional callback. The methods keep no state. IsInNight reads only the server clock.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SeasonBattle : Singleton<SeasonBattle>
{
    public void GetMStationInfo(int planetId, Action<P_MStation> ac)
    {
        Rpc.Send<P_MStation>("getBHMonitorInfo", Json.ToJsonString(planetId),
            data =>
            {
                if (ac != null)
                {
                    ac(data);
                }
            });
    }
    /// <summary>
    /// The teams string and aimLandType go to the server unchanged. The reply is typed as P_None,
    /// so the callback only signals that the call finished.
    /// </summary>
    public void AtkBHMonitor(int planetId, string teams, int aimLandType, Action callback)
    {
        Rpc.SendWithTouchBlocking<P_None>("atkBHMonitor", Json.ToJsonString(planetId, teams, aimLandType),
           data =>
           {
               if (callback != null)
               {
                   callback();
               }
           });
    }
    public void GetGarrisonInfo(int planetId, Action<List<P_GrrisonTeam>> ac)
    {
        Rpc.Send<List<P_GrrisonTeam>>("getBHMonitorDefendInfo", Json.ToJsonString(planetId),
            data =>
            {
                if (ac != null)
                {
                    ac(data);
                }
            });
    }
    public void RetreatTeam(int planetId, int teamId, Action ac = null)
    {
        Rpc.SendWithTouchBlocking<P_None>("retreatTeamFromBHMonitor", Json.ToJsonString(planetId, teamId),
            data =>
            {
                if (ac != null)
                {
                    ac();
                }
            });
    }
    public void GoToGarrison(int planetId, string teams, int aimLandType, Action callback)
    {
        Rpc.SendWithTouchBlocking<P_None>("defendBHMonitor", Json.ToJsonString(planetId, teams, aimLandType),
           data =>
           {
               if (callback != null)
               {
                   callback();
               }
           });
    }
    /// <summary>
    /// Only server hours 0 to 7 count as night. For example, 07:59 returns true and 08:00 returns
    /// false.
    /// </summary>
    public bool IsInNight()
    {
        if(TimeManager.ServerDateTime.Hour < 8)
        {
            return true;
        }
        return false;
    }
}
