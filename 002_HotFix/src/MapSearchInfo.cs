/*
 * Caches world-map search results from the "mapSearch" RPC and hands them out one entry at a time.
 * Pirates, resources and planets are fetched by type codes 1, 2 and 3. Each pirate or resource
 * reply replaces its lists and resets the cursors over them. GetNextPiratePos and GetNextResPos
 * reuse the cached list while the player stays on the planet recorded at the last fetch, refetch
 * when the planet changes, and walk the list round-robin. RefreshResInfo pages through the same
 * resource list with its own cursor. The collection members keep a local copy of the player's
 * saved positions, changed only after the server replies to each add or remove.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MapSearchInfo : Singleton<MapSearchInfo>
{
    public List<P_WorldUnitInfo_sim> PirateList;
    public List<P_WorldUnitInfo_sim> ResList;
    public List<P_WorldUnitInfo_sim> ResListMine;
    public List<P_WorldUnitInfo_sim> PlanetList;
    /// <summary>
    /// Null means "fetch before use": GetNextPiratePos fetches whenever it finds null, and
    /// SetTargetPirateLv sets it back to null.
    /// </summary>
    public List<P_WorldUnitInfo_sim> AllPirateList = null;
    public int[] RandomPirateList = null;
    public int TargetPariteLevel { get; private set; }

    /// <summary>
    /// Keyed by planet_id and filled only by GetCollectionInfo. GetCollectionInfo_sim,
    /// AddCollection and RemoveCollection touch only CollectionPosList, so this map can lag behind
    /// it.
    /// </summary>
    public Dictionary<int, P_WorldUnitInfo_sim> CollectionList = new Dictionary<int, P_WorldUnitInfo_sim>();
    public List<int> CollectionPosList = new List<int>();

    /// <summary>
    /// Own resources (ResListMine) followed by the wild ones; both GetNextResPos and RefreshResInfo
    /// walk this list.
    /// </summary>
    public List<P_WorldUnitInfo_sim> AllWildResList = new List<P_WorldUnitInfo_sim>();

    /// <summary>
    /// Round-robin cursor for GetNextPiratePos; it wraps to 0 at the list end and is reset by each
    /// pirate fetch.
    /// </summary>
    int AllPirateIndex = 0;
    int CollectPirateIndex = 0;
    /// <summary>
    /// AllResIndex drives GetNextResPos and CollectResIndex drives RefreshResInfo. The two move
    /// independently over AllWildResList, and both reset to 0 on each resource fetch.
    /// </summary>
    int AllResIndex = 0;
    int CollectResIndex = 0;

    /// <summary>
    /// Player planet at the time of the last pirate fetch; -1 until a fetch completes,
    /// so the first comparison against the current planet never matches.
    /// </summary>
    int PlayerPlanetId = -1;

    /// <summary>
    /// Player planet at the time of the last resource fetch; -1 until a fetch completes.
    /// </summary>
    int ResPlanetId = -1;

    /// <summary>
    /// Page size for RefreshResInfo.
    /// </summary>
    readonly int REFRESH_LIST_NUM = 5;
    /// <summary>
    /// Reused by every RefreshResInfo call, so a caller that keeps the list sees it cleared and
    /// refilled by the next call.
    /// </summary>
    List<P_WorldUnitInfo_sim> RefreshList = new List<P_WorldUnitInfo_sim>();

    public void GetMapSearchInfo(int type, Action callback)
    {
                // Any other type sends nothing, and the callback is never invoked.
                if (type == 1)
        {
            GetPirateInfo(callback);
        }
        else if(type == 2)
        {
            GetResourceInfo(callback);
        }
        else if(type == 3)
        {
            GetPlanetInfo(callback);
        }
    }

    public void GetPirateInfo(Action callback, int type=0)
    {
        // The request carries search kind 1 plus the type argument. The reply is an array: element
        // 0 must be 1, element 1 is the nearby pirate list, and element 2 is the full list walked
        // by GetNextPiratePos.
        Rpc.SendWithTouchBlocking("mapSearch",Json.ToJsonString(1, type),message => 
        {
            // A status other than 1 throws inside the reply handler, so the lists and cursors keep
            // their old values and callback does not run.
            if ((int)message[0] != 1)
                throw new Exception("mapSearch has wrong!");
            // A missing list becomes an empty one, so later code can test Count without a null
            // check.
            PirateList = Rpc.ToObject<List<P_WorldUnitInfo_sim>>(message[1]) ?? new List<P_WorldUnitInfo_sim>();
            AllPirateList = Rpc.ToObject<List<P_WorldUnitInfo_sim>>(message[2]) ?? new List<P_WorldUnitInfo_sim>();
            AllPirateIndex = 0;
            CollectPirateIndex = 0;
            callback?.Invoke();
        });
    }

    public void GetResourceInfo(Action callback)
    {
        // Reply layout: status, own resources, nearby resources, wild resources.
        Rpc.SendWithTouchBlocking("mapSearch", Json.ToJsonString(2), message => 
        {
            if ((int)message[0] != 1)
                throw new Exception("mapSearch Resource has wrong!");
            ResListMine = Rpc.ToObject<List<P_WorldUnitInfo_sim>>(message[1]) ?? new List<P_WorldUnitInfo_sim>();
            ResList = Rpc.ToObject<List<P_WorldUnitInfo_sim>>(message[2]) ?? new List<P_WorldUnitInfo_sim>();
            AllWildResList = Rpc.ToObject<List<P_WorldUnitInfo_sim>>(message[3]) ?? new List<P_WorldUnitInfo_sim>();
            // Own resources go in front, so the cursors visit them first; for example, 2 own and 3
            // wild give a 5-entry list that starts with the own pair.
            AllWildResList.InsertRange(0, ResListMine);
            AllResIndex = 0;
            CollectResIndex = 0;
            callback?.Invoke();
        });
    }

    public void GetPlanetInfo(Action callback)
    {
        // The reply is read directly as the planet list, with no status element, and no cursor is
        // kept for it.
        Rpc.SendWithTouchBlocking("mapSearch", Json.ToJsonString(3), (List<P_WorldUnitInfo_sim> data) => 
        {
            PlanetList = data;
            callback?.Invoke();
        });
    }

    public void GetCollectionInfo(Action callback)
    {
        Rpc.SendWithTouchBlocking<List<P_WorldUnitInfo_sim>>("getMapCollection", null, (List<P_WorldUnitInfo_sim> data) => 
        {
            // Both collections are rebuilt from the reply, in the server's order.
            CollectionPosList.Clear();
            CollectionList.Clear();
            for (int i = 0; i < data.Count; i++)
            {
                CollectionPosList.Add(data[i].planet_id);
                // Dictionary.Add throws on a repeated planet_id, which would end the loop and skip
                // callback.
                CollectionList.Add(data[i].planet_id, data[i]);
            }
            callback?.Invoke();
        });
    }

    public void GetCollectionInfo_sim(Action callback)
    {
        // This lighter reply holds only planet ids, and CollectionList is left as it was.
        Rpc.SendWithTouchBlocking<List<int>>("getMapCollectionSimple", null, (List<int> data) =>
        {
            CollectionPosList.Clear();
            for (int i = 0; i < data.Count; i++)
            {
                CollectionPosList.Add(data[i]);
            }
            callback?.Invoke();
        });
    }

    public void RefreshResInfo(Action<List<P_WorldUnitInfo_sim>> callback)
    {
        // Takes at most five entries from the cursor to the end, without wrapping inside one page.
        // With 12 entries and the cursor at 10, NumToAdd is min(5, 2) = 2, entries 10 and 11 are
        // returned, and the cursor wraps to (2 + 10) % 12 = 0.
        int NumToAdd = Mathf.Min(REFRESH_LIST_NUM, AllWildResList.Count - CollectResIndex);

        RefreshList.Clear();

        RefreshList.AddRange(AllWildResList.GetRange(CollectResIndex, NumToAdd));

        // The modulo needs AllWildResList to be non-empty; with no entries the index stays at 0.
        CollectResIndex = AllWildResList.Count == 0 ? 0 : (NumToAdd + CollectResIndex) % AllWildResList.Count;

        callback?.Invoke(RefreshList);
    }

    public bool IsCollected(int planet_id)
    {
        // Linear search over the id list.
        return CollectionPosList.Contains(planet_id);
    }

    public bool IsCollected(int posx, int posy)
    {
        // Map coordinates are turned into the castle id that the collection stores as planet id.
        int xy = WorldPositionCul.XY_to_CastleId(posx, posy);
        return IsCollected(xy);
    }

    public void AddCollection(int planet_id, Action callback)
    {
        // The local list changes only in the reply handler, so it follows the server's acceptance.
        Rpc.SendWithTouchBlocking<P_None>("collectCastle", Json.ToJsonString(planet_id), (P_None data) => 
        {
            // Removing before adding keeps each id once and moves a re-added id to the end.
            if (CollectionPosList.Contains(planet_id))
            {
                CollectionPosList.Remove(planet_id);
            }
            CollectionPosList.Add(planet_id);
            callback?.Invoke();
        });
    }

    public void RemoveCollection(int planet_id, Action callback)
    {
        Rpc.SendWithTouchBlocking<P_None>("unCollectCastle", Json.ToJsonString(planet_id), (P_None data) => 
        {
            // An id not in the list is ignored locally.
            if (CollectionPosList.Contains(planet_id))
            {
                CollectionPosList.Remove(planet_id);
            }
            callback?.Invoke();
        });
    }

    public void SetTargetPirateLv(int lv)
    {
        TargetPariteLevel = lv;
        // Dropping the cached list forces the next GetNextPiratePos call to fetch again, so the
        // new level is searched in fresh data.
        AllPirateList = null;
    }

    /// <summary>
    /// Delivers one pirate, asynchronously when a fetch is needed. With a target level above 0 and
    /// returnDirectResult false, it gives the first pirate whose land_lv equals that level, which
    /// is the same pirate each time for an unchanged list. If none matches, it calls itself with
    /// returnDirectResult true and returns the next pirate in round-robin order. An empty list
    /// gives null, except that an empty cached list is fetched once more first.
    /// </summary>
    public void GetNextPiratePos(Action<P_WorldUnitInfo_sim> callback, bool returnDirectResult = false)
    {
        if (AllPirateList == null)
        {
            GetPirateInfo(() => 
            {
                // The planet is read when the reply arrives and recorded, so later calls from the
                // same planet reuse this list.
                PlayerPlanetId = WorldPosition.GetPlayerPlanetId();
                if (AllPirateList.Count == 0)
                {
                    callback(null);
                    return;
                }
                if (TargetPariteLevel <= 0 || returnDirectResult)
                {
                    // Round-robin step: with 3 pirates and the cursor at 2, pirate 2 is returned
                    // and the cursor moves to 3, which equals Count, so it wraps to 0.
                    callback?.Invoke(AllPirateList[AllPirateIndex++]);
                    if (AllPirateIndex == AllPirateList.Count)
                    {
                        AllPirateIndex = 0;
                    }
                    return;
                }
                for (int i = 0; i < AllPirateList.Count; i++)
                {
                    if (AllPirateList[i].land_lv == TargetPariteLevel)
                    {
                        callback(AllPirateList[i]);
                        return;
                    }
                }

                // The list is now non-null, so this pass normally takes the cached branch with the
                // direct flag and returns the pirate at the cursor.
                GetNextPiratePos(callback, true);
            });
        }
        else
        {
            // A planet different from the one recorded at the last fetch, including the initial
            // -1, marks the cached list as stale.
            int currentPos = WorldPosition.GetPlayerPlanetId();
            if (PlayerPlanetId == currentPos)
            {
                if (AllPirateList.Count == 0)
                {
                    // The direct flag marks a retry, so a second empty result returns null instead
                    // of fetching again and again.
                    if (returnDirectResult)
                    {
                        callback(null);
                        return;
                    }
                    GetPirateInfo(() => 
                    {
                        GetNextPiratePos(callback, true);
                    });
                    return;
                }
                if (TargetPariteLevel <= 0 || returnDirectResult)
                {
                    callback?.Invoke(AllPirateList[AllPirateIndex++]);
                    if (AllPirateIndex == AllPirateList.Count)
                    {
                        AllPirateIndex = 0;
                    }
                    return;
                }
                for (int i = 0; i < AllPirateList.Count; i++)
                {
                    if (AllPirateList[i].land_lv == TargetPariteLevel)
                    {
                        callback(AllPirateList[i]);
                        return;
                    }
                }

                GetNextPiratePos(callback, true);
            }
            else
            {
                GetPirateInfo(() => 
                {
                    // Records the planet read before the request, not at reply time.
                    PlayerPlanetId = currentPos;
                    if (AllPirateList.Count == 0)
                    {
                        callback(null);
                        return;
                    }
                    if (TargetPariteLevel <= 0 || returnDirectResult)
                    {
                        callback?.Invoke(AllPirateList[AllPirateIndex++]);
                        if (AllPirateIndex == AllPirateList.Count)
                        {
                            AllPirateIndex = 0;
                        }
                        return;
                    }
                    for (int i = 0; i < AllPirateList.Count; i++)
                    {
                        if (AllPirateList[i].land_lv == TargetPariteLevel)
                        {
                            callback(AllPirateList[i]);
                            return;
                        }
                    }

                    GetNextPiratePos(callback, true);
                });
            }
        }
    }

    /// <summary>
    /// Follows the same caching rule as GetNextPiratePos, without level filtering. The list is
    /// reused while the player stays on the planet in ResPlanetId and refetched otherwise.
    /// ResPlanetId starts at -1, so the first call fetches unless the current planet id is also -1.
    /// </summary>
    public void GetNextResPos(Action<P_WorldUnitInfo_sim> callback)
    {
        if (AllWildResList == null)
        {
            GetResourceInfo(() => 
            {
                ResPlanetId = WorldPosition.GetPlayerPlanetId();
                if (AllWildResList.Count == 0)
                {
                    callback?.Invoke(null);
                    return;
                }
                callback?.Invoke(AllWildResList[AllResIndex++]);
                if (AllResIndex == AllWildResList.Count)
                {
                    AllResIndex = 0;
                }
            });
        }
        else
        {
            int currentPos = WorldPosition.GetPlayerPlanetId();
            if (ResPlanetId == currentPos)
            {
                if (AllWildResList.Count == 0)
                {
                    callback(null);
                    return;
                }
                callback(AllWildResList[AllResIndex++]);
                if (AllResIndex == AllWildResList.Count)
                {
                    AllResIndex = 0;
                }
            }
            else
            {
                GetResourceInfo(() => 
                {
                    // Records the planet read before the request.
                    ResPlanetId = currentPos;
                    if (AllWildResList.Count == 0)
                    {
                        callback?.Invoke(null);
                        return;
                    }
                    callback(AllWildResList[AllResIndex++]);
                    if (AllResIndex == AllWildResList.Count)
                    {
                        AllResIndex = 0;
                    }
                });
            }
        }
    }

    private int[] GetRandomIntTable(int capacity)
    {
        List<int> tempList = new List<int>();
        for (int i = 0; i < capacity; i++)
        {
            tempList.Add(i);
        }
        tempList.Sort((a, b) => 
        {
            System.Random rand = new System.Random(a * b + a + b);
            return rand.Next(-1, 1);
        });
        return tempList.ToArray();
    }
}
