/*
 * Sends an attack request against an urgent-task monster on a world unit and reports the result.
 */
using System;
using UnityEngine;
public class UrgentTaskInfo : Singleton<UrgentTaskInfo>
{
    public void AtkUrgentTaskMonster(P_WorldUnitInfo planetInfo, string fleetList, Action callback, Action<string> errorAc)
    {
        // The payload is planet_id, fleetList and land_type. A null callback is skipped, while
        // errorAc is invoked directly.
        Rpc.SendWithTouchBlocking<P_None>("atkUrgentMonst", Json.ToJsonString(planetInfo.planet_id, fleetList, planetInfo.land_type), (data) =>
        {
            if (callback != null) callback.Invoke();
        }, (string error) =>
        {
            errorAc.Invoke(error);
        });
    }
}
