/*
 * Tracks the player's farm resource records fetched from the server and gives each one a free map
 * tile near the player's castle. GetUserFarmRes merges each fetched batch into _resList and stamps
 * a refresh counter, so records missing from the batch are dropped afterwards. ResetPosList builds
 * the candidate tiles from _posDelta, marks the occupied ones from a local map query, then places
 * every record. _enablePos, _posIndex and _planetIdtoResId are shared by placement and removal and
 * must stay consistent. Init has to run before ResetPosList, since it fills _posDelta. A fetch
 * places new records only after GotoActived has been called.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

public class FarmResControl : Singleton<FarmResControl>
{
    /// <summary>
    /// Resource records keyed by their id; a stored value is the object from the server and is
    /// replaced when its status changes.
    /// </summary>
    Dictionary<int, P_FarmRes> _resList = new Dictionary<int, P_FarmRes>();
    /// <summary>
    /// State of each candidate tile, keyed by planet id: CODE_EMPTY, CODE_PLANET when something
    /// else occupies it, or CODE_RES when a resource is placed there.
    /// </summary>
    Dictionary<int, int> _enablePos = new Dictionary<int, int>();
    /// <summary>
    /// Reverse index from a placed tile to the resource id on it.
    /// </summary>
    Dictionary<int, int> _planetIdtoResId = new Dictionary<int, int>();
    /// <summary>
    /// Candidate tile ids in _posDelta order; SetResPosition scans it circularly.
    /// </summary>
    List<int> _posIndex = new List<int>();
    bool _isActived = false;

    /// <summary>
    /// Incremented on every fetch; records whose ver does not match after a fetch are removed by
    /// CheckOutTimeRes.
    /// </summary>
    int version = 0; // refresh id
    long refresh_ts = 0L;

    const int CODE_EMPTY = 0;
    const int CODE_PLANET = 10;
    const int CODE_RES = 1;

    public void GotoActived()
    {
        this._isActived = true;
    }

    /// <summary>
    /// Two-step lookup, tile to resource id and then resource id to record; returns false when
    /// either step misses.
    /// </summary>
    public bool TryGetResInfo(int planet_id, out P_FarmRes _resultRes)
    {
        int id;
        if (this._planetIdtoResId.TryGetValue(planet_id, out id))
        {
            return this._resList.TryGetValue(id, out _resultRes);
        }
        _resultRes = null;
        return false;
    }

    List<Vector2> _posDelta;
    public void Init(Action callback)
    {
        _isActived = false;
        // Offsets from the castle tile in order of preference: the 8 tiles with both coordinates
        // within 1, then the 16 at distance 2, then 18 tiles at distance 3. ResetPosList keeps
        // only those in the castle's area.
        _posDelta = new List<Vector2>() {
            new Vector2(1, -1),
            new Vector2(-1, 1),
            new Vector2(0, -1),
            new Vector2(0, 1),
            new Vector2(1, 0),
            new Vector2(-1, 0),
            new Vector2(1, 1),
            new Vector2(-1, -1),
            new Vector2(0, -2),
            new Vector2(1, -2),
            new Vector2(2, -2),
            new Vector2(2, -1),
            new Vector2(2, 0),
            new Vector2(-2, 0),
            new Vector2(-2, 1),
            new Vector2(-2, 2),
            new Vector2(-1, 2),
            new Vector2(0, 2),
            new Vector2(-1, -2),
            new Vector2(1, 2),
            new Vector2(-2, -1),
            new Vector2(2, 1),
            new Vector2(-2, -2),
            new Vector2(2, 2),
            new Vector2(3, -3),
            new Vector2(2, -3),
            new Vector2(3, -2),
            new Vector2(3, -1),
            new Vector2(1, -3),
            new Vector2(-3, 3),
            new Vector2(-3, 2),
            new Vector2(-2, 3),
            new Vector2(-1, 3),
            new Vector2(-3, 1),
            new Vector2(-3, 0),
            new Vector2(0, 3),
            new Vector2(0, -3),
            new Vector2(3, 0),
            new Vector2(-3, -1),
            new Vector2(1, 3),
            new Vector2(-1, -3),
            new Vector2(3, 1),
        };
        RefreshUpdate(callback);
        RegisterEventer();
    }

    void RegisterEventer()
    {
    }

    public Dictionary<int, P_FarmRes> GetResList()
    {
        return this._resList;
    }

    public P_FarmRes GetResInfo(int id)
    {
        P_FarmRes info = null;
        this._resList.TryGetValue(id, out info);
        return info;
    }

    /// <summary>
    /// Fetches the whole list again; the callback runs only if the id is still present after the
    /// merge.
    /// </summary>
    public void RefreshId(int id, Action<P_FarmRes> callback = null)
    {
        GetUserFarmRes(() =>
        {
            P_FarmRes info;
            if (callback != null && this._resList.TryGetValue(id, out info))
            {
                callback(info);
            }
        });
    }

    public bool CheckWorldNeedUpdate()
    {
        var pos = WorldPosition.GetPlayerCastlePosition();
        return WorldPosition.Inst.IsPositionInRange(pos, 7.0f);
    }

    public void RefreshUpdate(Action callback)
    {
        GetUserFarmRes(() =>
        {
            if (callback != null)
            {
                callback();
            }
        });
    }

    void CallWorldUpdatePos(int planet_id)
    {
        if (!this._isActived)
            return;
    }

    void CallWorldRemovePos(int planet_id)
    {
        if (!this._isActived)
            return;
    }

    public void CallWorldUpdateAllFarmRes()
    {
        // Runs for every tile that currently holds a resource.
        foreach (var one in this._planetIdtoResId)
        {
            CallWorldUpdatePos(one.Key);
        }
    }

    public void CallWorldRemoveAllFarmRes()
    {
        foreach (var one in this._planetIdtoResId)
        {
            CallWorldRemovePos(one.Key);
        }
    }

    void CheckOutTimeRes()
    {
        // Two parallel pooled lists, released at the end; removal waits until after the loop
        // because a Dictionary cannot be changed while it is enumerated.
        List<int> rid_remove = ListPool<int>.Get();
        List<int> planetid_remove = ListPool<int>.Get();
        foreach (var one in this._resList)
        {
            // A record missing from the last batch is not stamped with the current version.
            // Neither is one that changed to status 2, because the merge leaves it unstamped.
            if (one.Value.ver != version)
            {
                rid_remove.Add(one.Key);
                planetid_remove.Add(one.Value.planet_id);
            }
        }
        for (int i = 0; i < planetid_remove.Count; i++)
        {
            this._resList.Remove(rid_remove[i]);
            this._planetIdtoResId.Remove(planetid_remove[i]);
            // Frees the tile so a later placement can reuse it.
            this._enablePos[planetid_remove[i]] = CODE_EMPTY;
            CallWorldRemovePos(planetid_remove[i]);
        }
        ListPool<int>.Release(rid_remove);
        ListPool<int>.Release(planetid_remove);
    }

    // farmRes
    public void GetUserFarmRes(Action callback)
    {
        // Server call for the full list; the reply handler merges it into _resList.
        Rpc.Send<List<P_FarmRes>>("getUserTerrain", null, (List<P_FarmRes> data) =>
        {
            this.version++;
            this.refresh_ts = 0;
            for (int i = 0; i < data.Count; i++)
            {
                var info = data[i];
                int id = info.id;

                // Each incoming record starts unplaced (planet_id -1) and stamped with the new
                // version.
                info.ver = this.version;
                info.planet_id = -1;
                // Keeps the smallest refresh_ts of the batch; 0 counts as unset, so the next
                // record's value replaces it.
                if (refresh_ts == 0 || refresh_ts > info.refresh_ts)
                {
                    refresh_ts = info.refresh_ts;
                }

                P_FarmRes saveInfo;
                if (this._resList.TryGetValue(id, out saveInfo))
                {
                    // IsSame compares only id and status, so the stored object and its tile are
                    // kept and only re-stamped.
                    if (info.IsSame(saveInfo))
                    {
                        saveInfo.ver = this.version;
                        continue;
                    }
                    // A changed record with status 2 is neither stored nor stamped, so
                    // CheckOutTimeRes drops it and frees its tile. Any other change replaces the
                    // stored object but keeps its tile.
                    if (info.status != 2)
                    {
                        info.planet_id = saveInfo.planet_id;
                        this._resList[id] = info;
                        CallWorldUpdatePos(info.planet_id);
                    }
                }
                else
                {
                    // New records that are already at status 2 are skipped.
                    if (info.status != 2)
                    {
                        this._resList.Add(id, info);
                        // When not active, the record keeps planet_id -1 until a ResetPosList call
                        // places it.
                        if (this._isActived)
                        {
                            SetResPosition(info.id);
                            // 刷新地块
                            if (info.planet_id > 0)
                            {
                                CallWorldUpdatePos(info.planet_id);
                            }
                        }
                    }
                }
            }
            // Runs before the callback, so callers see the list without stale records.
            CheckOutTimeRes();
            if (callback != null)
            {
                callback();
            }
        });
    }

    /// <summary>
    /// Puts one resource on the first CODE_EMPTY tile in _posIndex, starting at (id * resid) % 5
    /// and wrapping. Example: id 7 and resid 3 give 21 % 5 = 1, so with 10 candidates the scan
    /// checks indexes 1 to 9, then 0. If no tile is empty, planet_id stays 0 and the record has no
    /// tile.
    /// </summary>
    void SetResPosition(int resid)
    {
        P_FarmRes info = this._resList[resid];
        // Drops the old reverse mapping first, so a record being moved is not indexed at two
        // tiles.
        if (this._planetIdtoResId.ContainsKey(info.planet_id))
        {
            this._planetIdtoResId.Remove(info.planet_id);
        }
        info.planet_id = 0;
        int startpos = info.id * (info.resid) % 5;
        for (int i = 0; i < this._posIndex.Count; i++)
        {

            int pos = startpos + i;
            if (pos >= this._posIndex.Count)
            {
                pos -= this._posIndex.Count;
            }
            int planetid = this._posIndex[pos];
            if (this._enablePos[planetid] == CODE_EMPTY)
            {
                info.planet_id = planetid;
                this._enablePos[planetid] = CODE_RES;
                this._planetIdtoResId.Add(planetid, resid);
                return;
            }
        }
    }

    /// <summary>
    /// Places the records in dictionary order, so earlier records get first pick of the empty
    /// tiles.
    /// </summary>
    void RefreshAllResPos()
    {
        foreach (var one in this._resList)
        {
            SetResPosition(one.Key);
        }
    }

    public void ResetPosList()
    {
        // Visuals are removed before the maps are cleared, since the removal walks
        // _planetIdtoResId.
        CallWorldRemoveAllFarmRes();
        this._planetIdtoResId.Clear();
        this._enablePos.Clear();
        this._posIndex.Clear();
        // Each candidate is the castle tile plus one offset, kept only when it lies in the same
        // area as the player.
        Vector2 pos = WorldPosition.PlanetId_to_WorldPos_V2(Uinfo.Instance.Player.Info.castle_id);

        int curAreaId = WorldPosition.GetPlayerAreaIndex();

        // 先固定位置
        for (int i = 0; i < this._posDelta.Count; i++)
        {
            Vector2 curPos = pos + this._posDelta[i];
            int id = Vector2Extension.ToPlanetID(curPos);
            if (WorldPositionCul.GetAreaIndex(curPos.x, curPos.y) == curAreaId)
            {
                this._enablePos.Add(id, CODE_EMPTY);
                this._posIndex.Add(id);
            }
        }
        // Queries the map for the candidate tiles. Any returned unit covering a candidate tile
        // marks it CODE_PLANET, including units that span several tiles, read through
        // GetPositions.
        WorldNetwork.Inst.getLocalMapByPos(this._posIndex, false, (List<P_WorldUnitInfo> data, Action data2) =>
        {
            foreach (P_WorldUnitInfo one in data)
            {
                if (one.GetPositionCount() == 1)
                {
                    if (this._enablePos.ContainsKey(one.planet_id))
                    {
                        this._enablePos[one.planet_id] = CODE_PLANET;
                    }
                }
                else
                {
                    List<int> pArray = one.GetPositions();
                    for (int i = 0; i < pArray.Count; i++)
                    {
                        int id = pArray[i];
                        if (this._enablePos.ContainsKey(id))
                        {
                            this._enablePos[id] = CODE_PLANET;
                        }
                    }
                }
            }
            // Placement runs only after occupancy is known, and the visuals are refreshed
            // afterwards.
            CallWorldRemoveAllFarmRes();
            RefreshAllResPos();
            CallWorldUpdateAllFarmRes();
        }
        );
    }

    /// <summary>
    /// Keeps a candidate tile in step with the map. exist true marks it occupied and moves any
    /// resource placed there to another free tile; exist false frees it unless a resource holds it.
    /// Tiles outside the candidate list are ignored.
    /// </summary>
    public void SetPosition(int planet_id, bool exist, bool updateObj)
    {
        if (this._enablePos.ContainsKey(planet_id))
        {
            if (exist)
            {
                this._enablePos[planet_id] = CODE_PLANET;
                if (this._planetIdtoResId.ContainsKey(planet_id))
                {
                    // 被标记成位置遮挡物了
                    int resid = this._planetIdtoResId[planet_id];
                    CallWorldRemovePos(planet_id);
                    // The old tile is now CODE_PLANET, so the scan skips it.
                    SetResPosition(resid);
                    if (updateObj && this._resList[resid].planet_id > 0)
                    {
                        CallWorldUpdatePos(this._resList[resid].planet_id);
                    }
                }
            }
            else
            {
                if (this._enablePos[planet_id] != CODE_RES)
                {
                    this._enablePos[planet_id] = CODE_EMPTY;
                }
            }
        }
    }

    public void Debug()
    {
        JDDebug.Dump(this._planetIdtoResId, "FarmRes _planetIdtoResId ");
        foreach (var one in this._resList)
        {
            JDDebug.Dump(one.Value, "FarmRes " + one.Key.ToString());
        }
    }

}
