/*
 * Sends world-map and fleet requests over Rpc and feeds the replies into client-side singletons.
 * Every getLocalMapByPos overload ends in one std_getLocalMapByPos call. That call formats ids,
 * filters and initialises the returned units, and refreshes WorldInfo's mini-map and galaxy data
 * before calling back. The heal methods mark teams as healing in WorldFleetInfo before sending.
 * They refresh soldiers before shipyard state and clear the marks after both a server success and
 * a server error. The remaining methods forward one request and store or pass on its reply.
 */
using System;
using System.Collections.Generic;



public class WorldNetwork
{
    /// <summary>
    /// Shared instance, created lazily on the first read of Inst.
    /// </summary>
    static WorldNetwork _inst ;
    public static WorldNetwork Inst
    {
        get
        {
            if (_inst == null) { _inst = new WorldNetwork(); }
            return _inst;
        }
    }

    /// <summary>
    /// Builds the comma-separated id text used in requests: [] gives an empty string, [7] gives "7"
    /// and [12, 34, 56] gives "12,34,56". A null list throws on Count.
    /// </summary>
    public static string FormatIdString(IList<int> ids)
    {
        string formatedId;
        if (ids.Count == 0)
        {
            formatedId = "";
        }else if (ids.Count==1)
        {
            formatedId = ids[0].ToString();
        }
        else
        {
            string[] posArray = new string[ids.Count];
            int arraySize = ids.Count;
            for (int i = 0; i < arraySize; i++)
                posArray[i] = ids[i].ToString();
            formatedId = String.Join(",", posArray);
        }
        return formatedId;
    }

    /// <summary>
    /// 获取星球的信息
    /// </summary>
    /// <param name="planetId">Planet identifier.</param>
    /// <param name="callback">Callback.</param>
    public void GetPlanetDetail(int planetId, Action<P_WorldUnitInfo> callback)
    {
        // The two-parameter lambda selects the overload that takes a list and a continuation. Only
        // the first returned unit is passed on, or null when the reply is empty.
        getLocalMapByPos(planetId, false, (list, actionParam) =>
        {
            if (list == null || list.Count == 0)
            {
                callback(null);
                return;
            }
            callback(list[0]);
        });
    }

    /// <summary>
    /// 获取星球的信息
    /// </summary>
    /// <param name="planetId">Planet identifier.</param>
    public void getLocalMapByPos(int planetId, bool changeMapView, Action<List<P_WorldUnitInfo>> callback)
    {
        // Adapts a one-argument callback to the shared path: the continuation argument is dropped,
        // and a null callback is skipped.
        std_getLocalMapByPos(planetId.ToString(), changeMapView,
            (list, f_callback) =>
            {
                if (callback != null)
                {
                    callback(list);
                }
            });
    }
    
    /// <summary>
    /// Each convenience overload supplies a null continuation or formats an id list, then ends in
    /// the four-argument std_getLocalMapByPos. f_callback is never invoked here; it is only handed
    /// to callback as its second argument.
    /// </summary>
    public void getLocalMapByPos(int planetId, bool changeMapView, Action<List<P_WorldUnitInfo>, Action> callback)
    {
        getLocalMapByPos(planetId, changeMapView, callback, null);
    }

    public void getLocalMapByPos(int planetId, bool changeMapView, Action<List<P_WorldUnitInfo>, Action> callback, Action f_callback)
    {
        std_getLocalMapByPos(planetId.ToString(), changeMapView, callback , f_callback);
    }
    public void getLocalMapByPos(IList<int> planetIds, bool changeMapView, Action<List<P_WorldUnitInfo>, Action> callback)
    {
        getLocalMapByPos(planetIds, changeMapView, callback, null );
    }

    public void getLocalMapByPos(IList<int> planetIds, bool changeMapView, Action<List<P_WorldUnitInfo>, Action> callback, Action f_callback)
    {
        string posList = FormatIdString(planetIds);
        std_getLocalMapByPos(posList, changeMapView, callback, f_callback);
    }

    public void std_getLocalMapByPos(string posList, bool changeMapView, Action<List<P_WorldUnitInfo>, Action> callback)
    {
        std_getLocalMapByPos(posList, changeMapView, callback, null);
    }

    /// <summary>
    /// 获取星球的信息
    /// </summary>
    public void std_getLocalMapByPos(string posList, bool changeMapView, Action<List<P_WorldUnitInfo>, Action> callback, Action f_callback)
    {
        // getType is 1 when the request should also move the map view, and 0 otherwise.
        int getType = 0;
        if (changeMapView)
        {
            getType = 1;
        }

        // No ids means no request: the callback receives an empty list at once and synchronously.
        // It is called directly here, so callers must pass a non-null callback.
        if (string.IsNullOrEmpty(posList))
        {
            callback(new List<P_WorldUnitInfo>(), f_callback);
            return ;
        }
        // The payload holds, in order, the id list, getType and the player's current position
        // string.
        Rpc.Send<List<P_WorldUnitInfo>>("getLocalMapByPos", Json.ToJsonString(posList, getType, WorldPosition.Inst.Position_string()), (data) =>
        {
            P_WorldUnitInfo p;
            long now = TimeManager.ServerTimestamp;
            // Walks backwards so that RemoveAt does not shift elements still to be visited. Units
            // rejected by IsVaildWorldUnit, such as side id 1100, are dropped, and the rest are
            // initialised against one shared server timestamp.
            for (int i = data.Count-1; i >= 0; i--)
            {
                p = data[i];
                if (!PlanetTypeID.IsVaildWorldUnit(p.land_type))
                {
                    data.RemoveAt(i);
                    continue;
                }

                p.InitUnitInfo(now);
            }
            // WorldInfo is updated before the callback runs, so the callback already sees the
            // refreshed mini-map and galaxy data.
            WorldInfo.Inst.UpdateMiniMapUnits(data);
            WorldInfo.Inst.UpdateGalaxyUnits(data);

            if (callback != null)
            {
                callback(data, f_callback);
            }
        });
    }

    /// <summary>
    /// With soldiers in stock, marks every team as healing and asks the server to refill them all
    /// in one request. A success refreshes soldiers, then the ships of these teams, then calls
    /// callback. A server error optionally shows an alert, runs callback_false and clears the
    /// marks. With no soldiers, the jump dialog opens when openFalseTip is set and the refresh runs
    /// on confirm; otherwise the refresh runs straight away.
    /// </summary>
    public void HealFleetOneByOne(List<int> teamIds, Action callback,Action callback_false = null, bool openFalseTip = true, bool touchBlock = false)
    {
        if (Singleton<SoldierInfo>.Instance.GetAllSoldierNum() > 0)
        {
            string teamids = FormatIdString(teamIds);
            // Teams are marked before the request is sent, and both the success path and the error
            // path clear the marks.
            teamIds.ForEach((teamid) =>
            {
                Singleton<WorldFleetInfo>.Instance.AddTeamToHealing(teamid);
            });
            // The payload starts with the constant 2, followed by the comma-joined team ids.
            Rpc.SendWithTouchBlocking<P_None>("autoGiveSoldierForTeams", Json.ToJsonString(2, teamids), (resultData) =>
            {
                RefreshSoldierAndShipYardWithTeam(teamids, callback);
            }, 
                (errorMsg)=>
            {
                if(openFalseTip)
                    Alert.Ok(errorMsg);
                //如果callback_false不为空，执行的一些操作
                if (callback_false != null)
                {
                    callback_false();
                }
                Singleton<WorldFleetInfo>.Instance.ClearHealingTeams();
            });
        }
        else
        {
            if (openFalseTip)
            {
                DialogManager.Show<_D_JumpConfirm>().OnShow(JumpType.Soldier, 0, () =>
                {
                    RefreshSoldierAndShipYardAll(callback_false);
                }, BaseType.MainBase, "");
            }
            else
            {
                RefreshSoldierAndShipYardAll(callback_false);
            }
        }
    }

    /// <summary>
    /// Refreshes in a chain: soldier counts first, then ship data for the given teams, then
    /// callback. The healing marks are cleared last, after callback returns.
    /// </summary>
    private void RefreshSoldierAndShipYardWithTeam(string teamIds, Action callback)
    {
        Singleton<SoldierInfo>.Instance.Refresh(
       () =>
       {
           Singleton<ShipYardInfo>.Instance.RefreshShipInfoList(teamIds, () =>
           {
               if (callback != null)
               {
                   callback();
               }
               Singleton<WorldFleetInfo>.Instance.ClearHealingTeams();
           }, false);
       });
    }

    /// <summary>
    /// Does nothing when callback is null. Otherwise it refreshes soldiers, then the whole
    /// shipyard, and passes callback to the shipyard refresh.
    /// </summary>
    private void RefreshSoldierAndShipYardAll(Action callback)
    {
        if (callback != null)
        {
            Singleton<SoldierInfo>.Instance.Refresh(() =>
            {
                Singleton<ShipYardInfo>.Instance.Refresh(callback); // 空间船坞会刷新船只状态
            });
        }
    }

    /// <summary>
    /// Single-team version of the heal flow. isIn2108 routes the refill through ActInfo_2108
    /// instead of the autoGiveSoldierForTeam request. Both routes share the same refresh and error
    /// handling, and errors are always shown as alerts.
    /// </summary>
    public void HealOneFleet(int teamId, Action callback = null, Action callback_false = null, bool isIn2108 = false)
    {
        if (Singleton<SoldierInfo>.Instance.GetAllSoldierNum() > 0)
        {
            Singleton<WorldFleetInfo>.Instance.AddTeamToHealing(teamId);

            if (isIn2108)
            {
                ActInfo_2108.Instance.AddSolider(teamId, () =>
                {
                    RefreshSoldierAndShipYardWithTeam(teamId.ToString(), callback);
                }, (errorMsg) =>
                {
                    Alert.Ok(errorMsg);
                    if (callback_false != null)
                    {
                        callback_false();
                    }
                    Singleton<WorldFleetInfo>.Instance.ClearHealingTeams();
                });
            }
            else
            {
                Rpc.SendWithTouchBlocking<P_None>("autoGiveSoldierForTeam", Json.ToJsonString(teamId), (data) =>
                {
                    RefreshSoldierAndShipYardWithTeam(teamId.ToString(), callback);
                }, (errorMsg) =>
                {
                    Alert.Ok(errorMsg);
                    if (callback_false != null)
                    {
                        callback_false();
                    }
                    Singleton<WorldFleetInfo>.Instance.ClearHealingTeams();
                });
            }
        }
        else
        {
            // With no soldiers, the dialog opens with no confirm action, and callback_false runs
            // immediately without waiting for the dialog.
            JDDebug.Dump("CallSolderLack");
            DialogManager.Show<_D_JumpConfirm>().OnShow(JumpType.Soldier, 0, null, BaseType.MainBase, "");
            if (callback_false != null)
            {
                callback_false();
            }
        }
    }

    /// <summary>
    /// Sends 1 or 0 together with the base type's integer value. The local auto-heal flag changes
    /// only after the server replies successfully.
    /// </summary>
    public void OpenAutoGiveSoldier(bool isAuto, BaseType type, Action callback)
    {
        int intIsAuto = isAuto ? 1 : 0;
        Rpc.Send<P_None>("openAutoGiveSoldier", Json.ToJsonString(intIsAuto, (int)type), (data) =>
        {
            Singleton<WorldFleetInfo>.Instance.SetAutoShipSoldier(type, isAuto);
            if (callback != null)
            {
                callback();
            }
        });
    }

    public void GetAutoGiveSoldier(Action callback)
    {
        Rpc.Send<int[]>("getAutoGiveSoldier", null, (data) =>
        {
            // Resets first, then reads the reply array by each base type's integer value; a type
            // whose index falls outside the array keeps its reset state. Example: with data [0,
            // 1], type 1 turns auto-heal on, type 0 turns it off and type 2 is skipped.
            Singleton<WorldFleetInfo>.Instance.ResetAutoHeal();
            for (int i = 0; i < GameRules.AllBaseType.Count; ++i)
            {
                var type = GameRules.AllBaseType[i];
                int index = (int)type;
                if (index >= 0 && index < data.Length)
                {
                    bool isAuto = data[index] == 1;
                    Singleton<WorldFleetInfo>.Instance.SetAutoShipSoldier(type, isAuto);
                }
            }
            
            if (callback != null)
            {
                callback();
            }
        });
    }

    public void GetStarDestroyerStatus(int basePos, Action<P_checkStarDestroyer> callback)
    {
        // callback is passed straight to Rpc.Send, so it receives the reply unchanged.
        Rpc.Send<P_checkStarDestroyer>("checkStarDestroyer", Json.ToJsonString(basePos), callback);
    }

    public void GetAllStarDestroyer(int areaIndex)
    {
        // Has no completion callback; the reply replaces the area's star destroyer list in
        // WorldInfo.
        Rpc.Send<List<P_checkStarDestroyer>>("getAllStarDestroyer", Json.ToJsonString(areaIndex), (startDestoryers) =>
        {
            WorldInfo.Inst.ResetAreaStarDestroyers(startDestoryers);
        });
    }

    public void GetMiniMapPlayerUnits(int areaIndex, Action callback)
    {
        // Sends the same request as GetMiniMapNPCUnits; the leading 1 selects player units and 2
        // selects NPC units.
        Rpc.Send<List<P_MiniMapUnit>>("getWorldInfoByPos", Json.ToJsonString(1, areaIndex), (data) =>
        {
            WorldInfo.Inst.ResetPlayerMiniMapUnits(data);
            if (callback != null)
            {
                callback();
            }
        });
    }

    public void GetMiniMapNPCUnits(int areaIndex, Action callback)
    {
        Rpc.Send<List<P_MiniMapUnit>>("getWorldInfoByPos", Json.ToJsonString(2, areaIndex), (data) =>
        {
            WorldInfo.Inst.ResetNPCMiniMapUnits(data);
            if (callback != null)
            {
                callback();
            }
        });
    }

    /// <summary>
    /// Returns drop info as an unparsed string; this overload leaves out the planet id that the
    /// other overload sends.
    /// </summary>
    public void GetDrop(int type, int lv, Action<string> callback)
    {
        Rpc.Send<string>("getWildDropInfo", Json.ToJsonString(type, lv), (data) =>
        {
            if (callback != null)
            {
                callback(data);
            }
        });
    }

    public void GetDrop(int type,int lv,int planetId, Action<string> callback)
    {
        Rpc.Send<string>("getWildDropInfo", Json.ToJsonString(type, lv,planetId), (data) =>
        {
            if (callback != null)
            {
                callback(data);
            }
        });
    }

    public void GetAreaMapWild(Action callback = null)
    {
        // Sent with touch blocking. The reply list replaces the wild seek info held by WorldInfo
        // before callback runs.
        Rpc.SendWithTouchBlocking<List<P_WildSeekData>>("getWorldCompassInfo", null, (data) =>
        {
            WorldInfo.Inst.ResetWildSeekInfo(data);
            if (callback != null)
            {
                callback();
            }
        });
    }

    public void GetPlanetWarInfoBase(int cid, Action<List<P_PlanetWarInfo>> callback, Action falseCallback)
    {
        Rpc.Send<List<P_PlanetWarInfo>>("getGroupInfoDetailByPos", Json.ToJsonString(cid),
                (data) =>
                {
                    // callback fires only for a non-empty list and is called without a null check.
                    // A null or empty reply goes to falseCallback when one is given.
                    if (data != null && data.Count > 0)
                    {
                        callback(data);
                    }
                    else
                    {
                        if (falseCallback != null)
                        {
                            falseCallback();
                        }
                    }
                });
    }
}
