/*
 * Plays and tracks pooled world-map effects: warp flashes when a planet leaves or enters, timed
 * grid flashes and 11x11 highlights, square grid outlines clipped to an area, line links from star
 * gates and bases, and single-planet markers. Init must run first, because every method reads the
 * stored _World for its planet map, anchors and lock set. Timed effects rely on DOTween completion
 * callbacks to return objects to the pool or destroy them. Link and marker effects are kept in
 * dictionaries keyed by planet id, so duplicates are skipped and entries can be removed one by one
 * or all together.
 */
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;

public class WorldEffectManager : HelperBase
{
    /// <summary>
    /// Seconds of tween time; the completion callbacks of the flash, leave and entry tweens wait on
    /// these.
    /// </summary>
    public const float _warpFlashDur = 2.5f;
    public const float _warpFlashDur_leave = 2f;
    public const float _warpFlashDur_enter = 2.5f;
    public const float _warpFlashDur_enterDelay = 2f;


    private _World world;

    public void Init(_World world)
    {
        this.world = world;

        // Animator controller that SetPlanetWarpLeave attaches to the leaving planet's unit.
        _baseWarpLeave = JDResources.Load<RuntimeAnimatorController>("player_Scale");

    }


    RuntimeAnimatorController _baseWarpLeave;

    /// <summary>
    /// Places a pooled flash at the planet's scene position under the unit anchor. Player planets
    /// get one prefab and every other type gets the second. The flash returns itself to the pool
    /// after _warpFlashDur seconds.
    /// </summary>
    private void PlayPlanetFlashEffect(int planetId, PlanetType planetType, bool _isEntry = false)
    {
        WorldEffect flashEffect;
        var _parentOneUnit = world.UnitAnchor;
        if (planetType == PlanetType.Player)
        {
            flashEffect = WorldEffect.Get("pfb_PlanetFlash");
        }
        else
        {
            flashEffect = WorldEffect.Get("pfb_PlanetFlash2");
        }

        flashEffect.transform.SetParent(_parentOneUnit);
        var _ctl = flashEffect.gameObject.GetComponent<_BaseWarpEffectControl>();
        // Pooled objects keep state from earlier use, so the control is reset before Init.
        _ctl.Reset();
        //如果是传入星球吧传出星球引用传入进去
        if (_isEntry)
        {
            _WorldUnit wu;
            // If the planet is not in the map, the control is left uninitialised after the reset.
            if (world.planetMap.TryGetValue(planetId, out wu))
            {
                _ctl.Init(_isEntry, wu.GetPlanetObj());
            }
        }
        else
        {
            _ctl.Init(false, null);
        }

        var pos = WorldPosition.PlanetId_to_WorldPos_V2(planetId);

        flashEffect.transform.localPosition = WorldPosition.WorldPosToScenePos(pos);

        //都给2.5是为了让units的动画先片操作，然后再放回到池子，否则units会找不到对象的错误
        flashEffect.transform
            .DOScaleZ(1, _warpFlashDur)
            .OnComplete(
                () =>
                {
                    flashEffect.StoreToPool();
                });
    }


    public void SetPlanetWarpLeave(int oid, PlanetType planetType)
    {
        _WorldUnit _worldUnit;
        // An unknown oid takes no lock, because the unlock only runs in the tween callback below.
        if (world.planetMap.TryGetValue(oid, out _worldUnit))
        {
            world._lockPlanetIDs.Add(oid);
            PlayPlanetFlashEffect(oid, planetType);
            var animator = _worldUnit.AddAnimator();
            animator.runtimeAnimatorController = _baseWarpLeave;

            _worldUnit.GetUI().HideNamePanel();

            // The Z-scale tween on DgRoot only times the 2-second callback below.
            world.DgRoot.transform
            .DOScaleZ(1, _warpFlashDur_leave)
            .OnComplete(
            () =>
            {
                // The lock is removed only if the id is still present.
                if (world._lockPlanetIDs.Contains(oid))
                { 
                    world._lockPlanetIDs.Remove(oid);
                }

                // The animator is destroyed and the id removed before the refresh, so the planet
                // is rebuilt without its leave animation.
                _worldUnit.DestroyAnimator();
                world.RemovePlanetId(oid);

                world.RefreshOnePlanet(oid);
            });
        }

    }

    /// <summary>
    /// Hides the planet body and shows its name panel at once. After _warpFlashDur_enter seconds it
    /// shows the whole unit and resets the base position. The entry flash is given the planet
    /// object. An id not in the map does nothing.
    /// </summary>
    public void SetPlanetWarpEntry(int pid, PlanetType planetType)
    {
        if (world.planetMap.TryGetValue(pid, out var wu))
        { 
            wu.HidePlanet();
            wu.GetUI().ShowNamePanel();
            wu.gameObject.transform.DOScaleZ(1, _warpFlashDur_enter).OnComplete(() =>
            {
                wu.ShowAll();
                world.ResetBasePos();
            });
            // The flash is placed by the planet_id in the unit's info, not by pid.
            PlayPlanetFlashEffect(wu.GetPlanetInfo().planet_id, planetType, true);
        }
    }

    #region 字面意思和WorldGridPlusModule重复的工具函数 整合到这里

    /// <summary>
    /// One live 11x11 highlight per planet id; AddGridHighLight_11x11 deletes each entry after five
    /// seconds.
    /// </summary>
    private Dictionary<int,GameObject> _eff11x11Dic = new Dictionary<int, GameObject>();
    
    private void SetObjPos(Transform obj, int planet_id)
    {
        Vector2 pos = WorldPosition.PlanetId_to_WorldPos_V2(planet_id);
        obj.localPosition = WorldPosition.WorldPosToScenePos(pos);
    }

    /// <summary>
    /// Takes an effect from the pool by type and places it on the grid root at the planet's
    /// position. DOKill clears tweens left on the reused transform. Only FLASH and VICTORY get a
    /// tween that returns them to the pool; other types are not returned here.
    /// </summary>
    public void SetGridEffect(GRID_EFFECT _effectType , int planet_id)
    {
        var effectName = WorldResourceNameHelper.GetGridEffectName(_effectType);

        WorldEffect effect = WorldEffect.Get(effectName);

        Transform effectObj = effect.transform;

        effectObj.SetParent(world.GridRoot);

        SetObjPos(effectObj, planet_id);

        effectObj.DOKill();

        if (_effectType == GRID_EFFECT.FLASH || _effectType == GRID_EFFECT.VICTORY)
        {
            // The move to y 0 times the pool return to GetGridEffectDur, which is 2.9 seconds for
            // these two types.
            effectObj.DOMoveY(0,GetGridEffectDur(_effectType))
                .OnComplete(() => {
                    effect.StoreToPool();
                });
        }
    }
    
    private float GetGridEffectDur(GRID_EFFECT _eType)
    {
        switch (_eType)
        { 
            case GRID_EFFECT.FLASH:
                return 2.9f;
            case GRID_EFFECT.VICTORY:
                return 2.9f;
            default: 
                return 0.1f;
        }
    }
    
    /// <summary>
    /// While a highlight for this planet is still alive, a repeat call returns early instead of
    /// drawing a second copy. The new one is anchored at the planet's world position shifted by -5
    /// on both axes, e.g. (100, 40) becomes (95, 35). After five seconds it is destroyed and its
    /// key removed, so a later call can draw it again.
    /// </summary>
    public void AddGridHighLight_11x11(int planetId)
    {
        //避免闪烁
        if (_eff11x11Dic.ContainsKey(planetId))
        {
            return;
        }
        var effRoot = GameObject.Instantiate(JDResources.Load<GameObject>("EffectHexGridEdge"), world.GridRoot);
        effRoot.transform.eulerAngles = Vector3.zero;
        _eff11x11Dic[planetId] = effRoot;
        var script =  effRoot.GetComponent<EffectHexGridEdge>();
            
        script.Init();
        script.transform.localScale = new Vector3(21.94f,21.94f,21.94f);
        script.DrawEdges(10, 10);
        var pos = WorldPosition.PlanetId_to_WorldPos_V2(planetId);
        script.transform.localPosition = WorldPosition.WorldPosToScenePos(new Vector2(pos.x - 5, pos.y - 5));
        script.gameObject.SetActive(true);
        DOTween.Sequence().AppendInterval(5f).OnComplete(()=>
        {
            GameObject.Destroy(_eff11x11Dic[planetId]);
            _eff11x11Dic.Remove(planetId);
        });
    }

    /// <summary>
    /// Outlines a square of half-width effLength around the planet, clipped to the planet's area.
    /// For example, a planet at (10, 10) with effLength 2 spans 8 to 12; if the area starts at x 9,
    /// the span becomes 9 to 12.
    /// </summary>
    public GameObject CreateGridEff(int planetId, int effLength, Transform parent)
    {
        var worldEdge = WorldPositionCul.GetAreaEdge(WorldPositionCul.GetAreaIndex(planetId));
        var effEdge = GetGridEffEdge(planetId, effLength);
        var curEdge = GetIntersection(worldEdge, effEdge);
        var effGo = CreateEdgeEff(planetId,curEdge, parent);
        return effGo;
    }

    private WorldAreaEdge GetGridEffEdge(int planetId, int effLength)
    {
        var pos = WorldPositionCul.PlanetId_to_WorldPosV2(planetId);

        return new WorldAreaEdge
        {
            minX = (int)pos.x - effLength,
            maxX = (int)pos.x + effLength,
            minY = (int)pos.y - effLength,
            maxY = (int)pos.y + effLength
        };
    }
    
    /// <summary>
    /// Narrows a to its overlap with b and returns a. When they do not overlap, min ends up above
    /// max, and the loops in CreateEdgeEff then draw nothing.
    /// </summary>
    private WorldAreaEdge GetIntersection(WorldAreaEdge a, WorldAreaEdge b)
    {
        a.minX = Mathf.Max(a.minX, b.minX);
        a.maxX = Mathf.Min(a.maxX, b.maxX);
        a.minY = Mathf.Max(a.minY, b.minY);
        a.maxY = Mathf.Min(a.maxY, b.maxY);
        return a;
    }

    /// <summary>
    /// Builds a new parent object under parent, with pieces placed relative to the planet's centre
    /// through GetShiftPos. Each x column gets a lower and an upper edge piece, each y row gets a
    /// left and a right piece, and each cell gets a grid tile. A 5 by 5 span therefore makes 20
    /// edge pieces and 25 tiles.
    /// </summary>
    private GameObject CreateEdgeEff(int planetId, WorldAreaEdge edge, Transform parent)
    {
        var go = new GameObject("gridEff");
        go.transform.SetParent(parent);

        var pCenterX = (int) WorldPositionCul.PlanetId_to_WorldPosV2(planetId).x;
        var pCenterY = (int) WorldPositionCul.PlanetId_to_WorldPosV2(planetId).y;
        
        
        for (var i = edge.minX; i <= edge.maxX; i++)
        {
            var ldPrefab = JDResources.Load<GameObject>("Battle/GridEdgeLD");
            var ruPrefab = JDResources.Load<GameObject>("Battle/GridEdgeRU");
            var ld = GameObject.Instantiate(ldPrefab, go.transform);
            var ru = GameObject.Instantiate(ruPrefab, go.transform);
                
            // Edge pieces add the shift to the prefab's own local position, while grid tiles below
            // are set to the shift directly.
            ld.transform.localPosition += GetShiftPos(i*1-pCenterX, edge.minY-pCenterY);
            ru.transform.localPosition += GetShiftPos(i*1-pCenterX, edge.maxY-pCenterY);
        }

        for (var i = edge.minY; i <= edge.maxY; i++)
        {
            var luPrefab = JDResources.Load<GameObject>("Battle/GridEdgeLU");
            var rdPrefab = JDResources.Load<GameObject>("Battle/GridEdgeRD");
            var lu = GameObject.Instantiate(luPrefab, go.transform);
            var rd = GameObject.Instantiate(rdPrefab, go.transform);
            
            lu.transform.localPosition += GetShiftPos(edge.minX-pCenterX, i*1-pCenterY);
            rd.transform.localPosition += GetShiftPos(edge.maxX-pCenterX, i*1-pCenterY);
        }
        
        // 中心星球
        for (var x = edge.minX; x <= edge.maxX; x++)
        {
            for (var y = edge.minY; y <= edge.maxY; y++)
            {
                var grid = GameObject.Instantiate(JDResources.Load<GameObject>("pfb_planetContendGrid"), go.transform);
                grid.transform.localPosition = GetShiftPos(x*1-pCenterX, y*1-pCenterY);
            }
        }

        return go;
    }

    /// <summary>
    /// Converts a grid offset to scene units along two skewed axes. Each y step moves (16.52, 0,
    /// 9.53) and each x step moves (16.52, 0, -9.53), so an offset of (1, 1) gives (33.04, 0, 0).
    /// </summary>
    private Vector3 GetShiftPos(int diffX, int diffY)
    {
        const float a = 16.52f;
        const float b = 9.530001f;
        var z = new Vector3(diffY * a, 0, diffY * b);
        var x = new Vector3(diffX * a, 0, -diffX * b);
        return z + x;
    }
    
    #endregion


    #region 跳跃点


    /// <summary>
    /// Star gate id maps to copy base id, which maps to the link effect between them.
    /// </summary>
    private Dictionary<int, Dictionary<int, WorldEffect>> _dicStarGateLink = new Dictionary<int, Dictionary<int, WorldEffect>>();
    /// <summary>
    /// 创建跳跃点的连线特效
    /// </summary>
    /// <param name="starGatePlanetId"></param>
    /// <param name="copyBasePlanetId"></param>
    public void CreateStarGateLinkEffect(int starGatePlanetId, int copyBasePlanetId)
    {
        // A pair that is already linked is left as it is.
        if (_dicStarGateLink.ContainsKey(starGatePlanetId) && _dicStarGateLink[starGatePlanetId].ContainsKey(copyBasePlanetId))
        {
            return;
        }
        
        WorldEffect fx = WorldEffect.Get("pfb_world_star_gate_link");

        Transform trans = fx.transform;
        trans.SetParent(world.UnitAnchor);

        //用linerender将这两个点连起来
        LineRenderer renderLink = trans.GetComponent<LineRenderer>();

        var starGatePos =
            WorldPosition.WorldPosToScenePos(
                WorldPosition.PlanetId_to_WorldPos_V2(starGatePlanetId));

        var copyBasePos =
            WorldPosition.WorldPosToScenePos(
                WorldPosition.PlanetId_to_WorldPos_V2(copyBasePlanetId));

        trans.localPosition = starGatePos;

        var linkDir = copyBasePos - starGatePos;


        // Both points are offsets from the star gate. The line starts 10 units along the link and
        // ends at the copy base, e.g. offset (30, 0, 40) gives (6, 0, 8) and (30, 0, 40).
        renderLink.SetPosition(0, linkDir.normalized * 10);
        renderLink.SetPosition(1, linkDir);

        if (!_dicStarGateLink.ContainsKey(starGatePlanetId))
        {
            _dicStarGateLink.Add(starGatePlanetId, new Dictionary<int, WorldEffect>());
        }

        _dicStarGateLink[starGatePlanetId].Add(copyBasePlanetId, fx);
    }


    /// <summary>
    /// 刷新跳跃点的连线特效
    /// </summary>
    /// <param name="starGatePlanetId"></param>
    /// <param name="copyBasePlanetId"></param>
    public void RefreshStarGateLinkEffects(int starGatePlanetId, List<int> copyBasePlanetId)
    {
        // Keeps exactly the listed links for this gate. Missing pairs are stopped first, then
        // every listed pair is created, and create skips pairs that already exist. The keys are
        // copied to a list because stopping removes entries from the dictionary being read.
        if (_dicStarGateLink.ContainsKey(starGatePlanetId))
        {
            var dicKeys = _dicStarGateLink[starGatePlanetId].Keys.ToList();

            for (int i = 0; i < dicKeys.Count; i++)
            {
                if (!copyBasePlanetId.Contains(dicKeys[i]))
                {
                    StopStarGateLinkEffect(starGatePlanetId,dicKeys[i]);
                }
            }
        }
        
        for (int i = 0; i < copyBasePlanetId.Count; i++)
        {
            CreateStarGateLinkEffect(starGatePlanetId, copyBasePlanetId[i]);
        }
    }
    

    /// <summary>
    /// 删除跳跃点的连线特效
    /// </summary>
    /// <param name="starGatePlanetId"></param>
    /// <param name="copyBasePlanetId"></param>
    public void StopStarGateLinkEffect(int starGatePlanetId, int copyBasePlanetId)
    {
        // Unlinks the pair and returns its effect to the pool; a pair that is not tracked is
        // ignored.
        if (_dicStarGateLink.ContainsKey(starGatePlanetId) && _dicStarGateLink[starGatePlanetId].ContainsKey(copyBasePlanetId))
        {
            WorldEffect fx = _dicStarGateLink[starGatePlanetId][copyBasePlanetId];
            _dicStarGateLink[starGatePlanetId].Remove(copyBasePlanetId);
            fx.StoreToPool();
        }
    }

    /// <summary>
    /// 删除跳跃点的连线特效
    /// </summary>
    public void ClearAllStarGateLinkEffect()
    {
        // Returns every tracked effect to the pool, then replaces the whole map, which also drops
        // the empty inner dictionaries left by earlier stops.
        var linkStarGatePids = _dicStarGateLink.Keys.ToList();
        for (int i = 0; i < linkStarGatePids.Count; i++)
        {
            var starGatePid = linkStarGatePids[i];
            var copyBaseStarGatePidsPids = _dicStarGateLink[starGatePid].Keys.ToList();
            for (int j = 0; j < copyBaseStarGatePidsPids.Count; j++)
            {
                var copyBaseStarGatePid = copyBaseStarGatePidsPids[j];
                _dicStarGateLink[starGatePid][copyBaseStarGatePid].StoreToPool();
            }
        }

        _dicStarGateLink = new Dictionary<int, Dictionary<int, WorldEffect>>();
    }

    #endregion


    #region 基地剩余特效

    /// <summary>
    /// Base id maps to dead star id, which maps to the link effect. The methods below repeat the
    /// star gate logic, with the same prefab and the same line geometry.
    /// </summary>
    private Dictionary<int, Dictionary<int, WorldEffect>> _dicRemainBaseLink = new Dictionary<int, Dictionary<int, WorldEffect>>();
    /// <summary>
    /// 创建基地剩余舰队的特效
    /// </summary>
    public void CreateBaseLinkEffect(int basePlanetId, int deadStarPlanetId)
    {
        // A pair that already exists is skipped.
        if (_dicRemainBaseLink.ContainsKey(basePlanetId) && _dicRemainBaseLink[basePlanetId].ContainsKey(deadStarPlanetId))
        {
            return;
        }
        
        WorldEffect fx = WorldEffect.Get("pfb_world_star_gate_link");

        Transform trans = fx.transform;
        trans.SetParent(world.UnitAnchor);

        //用linerender将这两个点连起来
        LineRenderer renderLink = trans.GetComponent<LineRenderer>();

        var starGatePos =
            WorldPosition.WorldPosToScenePos(
                WorldPosition.PlanetId_to_WorldPos_V2(basePlanetId));

        var copyBasePos =
            WorldPosition.WorldPosToScenePos(
                WorldPosition.PlanetId_to_WorldPos_V2(deadStarPlanetId));

        trans.localPosition = starGatePos;

        var linkDir = copyBasePos - starGatePos;


        // Same geometry as the star gate link: the line starts 10 units out from the base and ends
        // at the dead star.
        renderLink.SetPosition(0, linkDir.normalized * 10);
        renderLink.SetPosition(1, linkDir);

        if (!_dicRemainBaseLink.ContainsKey(basePlanetId))
        {
            _dicRemainBaseLink.Add(basePlanetId, new Dictionary<int, WorldEffect>());
        }

        _dicRemainBaseLink[basePlanetId].Add(deadStarPlanetId, fx);
    }

    /// <summary>
    /// 删除基地剩余舰队的特效
    /// </summary>
    public void StopBaseLinkEffect(int basePlanetId, int deadStarPlanetId)
    {
        // Unlinks the pair and returns its effect to the pool; a pair that is not tracked is
        // ignored.
        if (_dicRemainBaseLink.ContainsKey(basePlanetId) && _dicRemainBaseLink[basePlanetId].ContainsKey(deadStarPlanetId))
        {
            WorldEffect fx = _dicRemainBaseLink[basePlanetId][deadStarPlanetId];
            _dicRemainBaseLink[basePlanetId].Remove(deadStarPlanetId);
            fx.StoreToPool();
        }
    }

    /// <summary>
    /// 删除基地剩余舰队的特效
    /// </summary>
    public void ClearAllBaseLinkEffect()
    {
        // Returns every base link to the pool, then replaces the map.
        var linkStarGatePids = _dicRemainBaseLink.Keys.ToList();
        for (int i = 0; i < linkStarGatePids.Count; i++)
        {
            var starGatePid = linkStarGatePids[i];
            var copyBaseStarGatePidsPids = _dicRemainBaseLink[starGatePid].Keys.ToList();
            for (int j = 0; j < copyBaseStarGatePidsPids.Count; j++)
            {
                var copyBaseStarGatePid = copyBaseStarGatePidsPids[j];
                _dicRemainBaseLink[starGatePid][copyBaseStarGatePid].StoreToPool();
            }
        }

        _dicRemainBaseLink = new Dictionary<int, Dictionary<int, WorldEffect>>();
    }

    #endregion


    #region 2111点


    /// <summary>
    /// One marker effect per planet id.
    /// </summary>
    private Dictionary<int, WorldEffect> _dic2111PointEffect = new Dictionary<int, WorldEffect>();

    ///<summary>
    ///创建2111点特效
    /// <param name="state">1.表示胜利，2.表示失败</param>
    ///</summary> 
    public void Create2111PointEffect(int planetId, int state)
    {
        // A planet that already has a marker keeps it, whatever state is passed.
        if (_dic2111PointEffect.ContainsKey(planetId))
        {
            return;
        }

        WorldEffect effect;
        // Every state branch loads the same prefab.
        switch (state)
        {
            case 1:
                effect = WorldEffect.Get("World/PFB_World_LightLine_Blue");
                break;
            case 2:
                effect = WorldEffect.Get("World/PFB_World_LightLine_Blue");
                break;
            default:
                effect = WorldEffect.Get("World/PFB_World_LightLine_Blue");
                break;
        }

        Transform trans = effect.transform;
        trans.SetParent(world.UnitAnchor);
        SetObjPos(trans, planetId);

        if (!_dic2111PointEffect.ContainsKey(planetId))
        {
            _dic2111PointEffect.Add(planetId, effect);
        }
    }

    /// <summary>
    /// True while a marker for the planet is tracked.
    /// </summary>
    public bool IsExist2111Point(int planetId)
    {
        if (_dic2111PointEffect.ContainsKey(planetId))
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Untracks the marker and returns it to the pool; an unknown id does nothing.
    /// </summary>
    public void Remove2111PointEffect(int planetId)
    {
        if (_dic2111PointEffect.ContainsKey(planetId))
        {
            WorldEffect effect = _dic2111PointEffect[planetId];
            _dic2111PointEffect.Remove(planetId);
            effect.StoreToPool();
        }
    }

    public void ClearAll2111PointEffect()
    {
        // The keys are copied before each marker is returned to the pool, and then the map is
        // replaced.
        var efPids = _dic2111PointEffect.Keys.ToList();
        for (int i = 0; i < efPids.Count; i++)
        {
            var efPid = efPids[i];
            _dic2111PointEffect[efPid].StoreToPool();
        }

        _dic2111PointEffect = new Dictionary<int, WorldEffect>();
    }

    #endregion
}
