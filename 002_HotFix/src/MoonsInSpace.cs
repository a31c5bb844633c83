/*
 * Maps the player's bases (main base, dead star and two moons) to planet ids, and caches map
 * details for the moon planets. Begin creates empty stores and a four-entry base list with every
 * id set to -1. OnLoadingFinish then registers listeners and asks the server for star destroyer
 * status on each placed base. Refresh gets the three moon ids from the server and writes them into
 * _dictPlanetID, _moonPosList and the base list. It then broadcasts MoonPositionUpdate and loads
 * map details for those ids into RefreshDetail, which rebuilds the detail cache and runs the
 * queued callbacks.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

using DG.Tweening;
using UnityEngine.UI;



public class MoonsInSpace:Singleton<MoonsInSpace>
{
    /// <summary>
    /// 设计中的卫星上限是3个
    /// Moon1  Moon2  死星
    /// </summary>
    public const int MoonDesignCount = 3;


    /// <summary>
    /// 星球类型对应ID
    /// </summary>
    private Dictionary<BaseType, int> _dictPlanetID;

    /// <summary>
    /// 地图缓存的星球列表
    /// </summary>
    private Dictionary<int, P_WorldUnitInfo> _dictPlanetDetail;

    /// <summary>
    /// 通知更新 卫星坐标 回调列表
    /// </summary>
    private List<Action> _callbackList;

    /// <summary>
    /// 保存卫星坐标列表 （预留设计上的3个卫星）
    /// </summary>
    private int[] _moonPosList;

    /// <summary>
    /// Holds one entry per base type, in the order MainBase, DeadStar, Moon1, Moon2. Lookups that
    /// scan it return the first match in that order, and a PlanetId of -1 marks a base that has not
    /// been placed yet.
    /// </summary>
    private List<BaseData> _myBaseList;
    /// <summary>
    /// Exposes the live dictionary. It is empty until the first Refresh response and never has a
    /// MainBase key.
    /// </summary>
    public Dictionary<BaseType, int> MoonList { get { return _dictPlanetID; } }
    public List<BaseData> BaseList { get { return _myBaseList; } }
    /// <summary>
    /// Every store is created here, so this must run before any other member reads or writes them.
    /// </summary>
    public override void Begin()
    {
        base.Begin();
        _dictPlanetID = new Dictionary<BaseType, int>();
        _dictPlanetDetail = new Dictionary<int, P_WorldUnitInfo>();
        _callbackList = new List<Action>();
        // Slots 0, 1 and 2 hold moon_1, moon_2 and moon_3 and stay 0 until Refresh. The whole
        // array, zeros included, is sent to getLocalMapByPos.
        _moonPosList = new int[MoonDesignCount];

        // These four types are exactly the cases SetMoonPosList handles. An entry of any other
        // type here makes that method throw.
        _myBaseList = new List<BaseData>()
        {
            new BaseData{ BaseType = BaseType.MainBase ,PlanetId = -1 },
            new BaseData{ BaseType = BaseType.DeadStar ,PlanetId = -1 },
            new BaseData{ BaseType = BaseType.Moon1 ,PlanetId = -1 },
            new BaseData{ BaseType = BaseType.Moon2 ,PlanetId = -1 },
        };
    }

    /// <summary>
    /// Each call adds another set of listeners, so this relies on OnLoadingFinish running once.
    /// </summary>
    private void InitEvent()
    {
        // Push code 2105 triggers a full Refresh with no callback.
        EventCenter.Instance.AddPushListener(2105,(code,data)=>Refresh());
        // On a planet move, only the MainBase entry is updated, from the player's castle_id. Moon
        // entries keep their ids until the next Refresh.
        EventCenter.Instance.MovePlanet.AddListener((oldPos,moveInfo)=>{
            var baseData = FindBaseData(BaseType.MainBase);
            if(baseData != null)
            {
                /////当前玩家信息中的星球ID
                baseData.PlanetId = Uinfo.Instance.Player.Info.castle_id;
            }
        });

        WorldInfo.Inst.StarDestroyerActiveEvent.AddListener(CheckMoonUnderStartDestroyerAttack);
    }
    public override void OnLoadingFinish()
    {
        base.OnLoadingFinish();
        InitEvent();

        // Runs after the listeners are added. Bases still at -1, because neither Refresh nor a
        // move has set them, are skipped inside.
        CheckMoonUnderStartDestroyerAttackAll();
    }

    /// <summary>
    /// Raises an alert for the first base whose planet is the defended castle. An event whose
    /// end_ts is at or before server time is ignored; for example, end_ts 1000 with a server time
    /// of 1000 shows nothing.
    /// </summary>
    private void CheckMoonUnderStartDestroyerAttack(P_checkStarDestroyer info)
    {
        if (_myBaseList == null)
            return;
        if (TimeManager.ServerTimestamp >= info.end_ts)
        {
            //已过时间，忽略
            return;
        }
        for (int i = 0, len = _myBaseList.Count; i < len; i++)
        {
            var baseData = _myBaseList[i];
            // The > 0 test skips the -1 placeholder and moon ids that the server left at 0.
            if (baseData.PlanetId > 0 &&
                baseData.PlanetId == info.def_castle_id)
            {
                ShowUnderStartDestroyerAttackAlert(baseData.BaseType, baseData.PlanetId, info);
                // Returning here means each event raises at most one alert.
                return;
            }

        }
    }

    /// <summary>
    /// Builds the text from the base name and the time left until end_ts. The yes button closes the
    /// alert and enters the world view at basePos.
    /// </summary>
    private void ShowUnderStartDestroyerAttackAlert(BaseType baseType, int basePos, P_checkStarDestroyer data)
    {
        var tip = string.Format(Lang.Get("我们的{0}遭到歼星炮锁定，充能剩余时间{1}。摧毁敌方死星以中断歼星炮的充能。")
            , GameText.GetBaseName(baseType)
            , WorldUtils.getLastTime_shortCut(data.end_ts));
        var alert = Alert.YesNo(tip);
        alert.SetYesButonText(Lang.Get("查看"));
        alert.SetYesCallback(() =>
        {
            alert.Close();
            WorldConfig.WorldController.EnterWorld(false, basePos);
        });
    }

    /// <summary>
    /// Sends one status request per placed base, so several alerts can appear if several bases are
    /// locked.
    /// </summary>
    private void CheckMoonUnderStartDestroyerAttackAll()
    {
        if (_myBaseList == null)
            return;

        for (int i = 0, len = _myBaseList.Count; i < len; i++)
        {
            var baseData = _myBaseList[i];
            if (baseData.PlanetId > 0)
            {
                WorldNetwork.Inst.GetStarDestroyerStatus(baseData.PlanetId, data =>
                {
                    // end_ts > 0 marks an active lock. baseData.PlanetId is read when the response
                    // arrives, so a base that moved in the meantime no longer matches.
                    if (data.end_ts > 0 && data.def_castle_id == baseData.PlanetId)
                    {
                        ShowUnderStartDestroyerAttackAlert(baseData.BaseType, baseData.PlanetId, data);
                    }
                });
            }
        }
    }

    #region 网络
    /// <summary>
    /// 刷新卫星坐标，再请求卫星星球详细
    /// </summary>
    public void Refresh(Action callback = null)
    {
        /// 返回
        /// {"moon_1":typeinfo,"moon_2":typeinfo,"moon_3":typeinfo}
        Rpc.Send<P_getBaseMoonsInMap>("getBaseMoonsInMap",null,_resultData=>
        {
            ////死星服务器数据
            int deadplanetID = GetMoonPlanetID(BaseType.DeadStar);
            // The cached dead star id must be read before SetMoonPosList overwrites it. For
            // example, cached 5 and server moon_3 of 9 broadcasts MovePlanet(5, P_MovePlanet(9,
            // 1)). No broadcast happens when nothing was cached (id -1).
            if(deadplanetID > 0 && deadplanetID != _resultData.moon_3)
            {
                JDDebug.Dump(_resultData.moon_3,Time.time.ToString()+" MovePlanet.Broadcast "+ deadplanetID);
                EventCenter.Instance.MovePlanet.Broadcast(deadplanetID,new P_MovePlanet(_resultData.moon_3,1));
            }
            
            SetMoonPosList(_resultData);

            // Listeners see the new ids here, while the detail cache still holds the previous
            // entries until RefreshDetail runs.
            EventCenter.Instance.MoonPositionUpdate.Broadcast();
            // The callback is queued and runs later inside RefreshDetail, after the details
            // arrive.
            if (callback != null)
                _callbackList.Add(callback);

            WorldNetwork.Inst.getLocalMapByPos(_moonPosList, false, RefreshDetail);
        });
    }


    /// <summary>
    /// Clearing first lets the Add calls below run without duplicate-key exceptions. moon_3 is
    /// stored as the dead star in both the dictionary and the base list.
    /// </summary>
    private void SetMoonPosList(P_getBaseMoonsInMap moonPosData)
    {
        _dictPlanetID.Clear();
        _dictPlanetID.Add(BaseType.DeadStar, moonPosData.moon_3);
        _dictPlanetID.Add(BaseType.Moon1, moonPosData.moon_1);
        _dictPlanetID.Add(BaseType.Moon2, moonPosData.moon_2);

        _moonPosList[0] = moonPosData.moon_1;
        _moonPosList[1] = moonPosData.moon_2;
        _moonPosList[2] = moonPosData.moon_3;

        for (int i = 0, len = _myBaseList.Count; i < len; i++)
        {
            var baseData = _myBaseList[i];
            switch (baseData.BaseType)
            {
                case BaseType.MainBase:
                    // MainBase is only changed when player info is loaded; otherwise it keeps its
                    // earlier id.
                    if (Uinfo.Instance.Player.Info != null)
                        baseData.PlanetId = Uinfo.Instance.Player.Info.castle_id;
                    break;
                case BaseType.Moon1:
                    baseData.PlanetId = moonPosData.moon_1;
                    break;
                case BaseType.Moon2:
                    baseData.PlanetId = moonPosData.moon_2;
                    break;
                case BaseType.DeadStar:
                    baseData.PlanetId = moonPosData.moon_3;
                    break;
                default:
                    // Throws for any base list entry type other than the four cases above.
                    throw new ArgumentOutOfRangeException("_myBaseList",string.Format("_myBaseList[{0}].BaseType:{1}", i, baseData.BaseType));
            }
        }
    }
    ///卫星星球详细信息刷新
    public void RefreshDetail(List<P_WorldUnitInfo> data, Action f_callback)
    {
        //强制更新
        _dictPlanetDetail.Clear();
        // The cache was cleared above, so planets missing from this response disappear. When two
        // items share a planet_id, the first one is kept.
        for (int i = 0, len = data.Count; i < len; i++)
        {
            var _tempInfo = data[i];
            ///动态添加星球数据
            if (!_dictPlanetDetail.ContainsKey(_tempInfo.planet_id))
            {
                _dictPlanetDetail.Add(_tempInfo.planet_id, _tempInfo);
            }
        }
        JDDebug.Dump(_dictPlanetID,"Moon");
        JDDebug.Dump(_dictPlanetDetail,"MoonDetail");
        // f_callback runs before the queued Refresh callbacks. The queue is then cleared so each
        // callback fires once.
        if (f_callback != null)
            f_callback();

        for (int i = 0, len = _callbackList.Count; i < len; i++)
        {
            _callbackList[i]();
        }
        _callbackList.Clear();
    }
    #endregion

    #region 主动加载的接口
    /// <summary>
    /// 是否存在目标卫星
    /// </summary>
    /// <param name="type"></param>
    /// <returns></returns>
    public bool CheckMoonExists(BaseType type)
    {
        // MainBase always counts as existing. Any other type needs an id above 0, so before the
        // first Refresh this returns false.
        if (type == BaseType.MainBase)
            return true;

        return GetMoonPlanetID(type) > 0;
    }
    /// <summary>
    /// 根据基地类型获得星球id，主城返回玩家城堡id，找不到返回-1
    /// </summary>
    /// <param name="type"></param>
    /// <returns></returns>
    public int GetMoonPlanetID(BaseType type)
    {
        // MainBase reads the player's castle_id directly rather than the base list, and returns -1
        // when the dictionary lacks the type.
        if (type == BaseType.MainBase)
        {
            return Uinfo.Instance.Player.Info.castle_id;
        }
        var isFind = _dictPlanetID.TryGetValue(type, out int starId);
        if (isFind)
            return starId;
        else
            return -1;
    }

    /// <summary>城堡星球</summary>
    public int GetStrongholdPlanetID(int baseId)
    {
        // Values up to 3, including zero and negatives, are cast to BaseType and looked up as
        // above. A value of 4 returns the castle id from ActInfo_2108. Any larger value is
        // returned unchanged as the planet id; for example, 12345 gives 12345.
        if (baseId <= 3)
        {
            return GetMoonPlanetID((BaseType)baseId);
        }
        else
        {
            switch (baseId)
            {
                case 4: return ActInfo_2108.Instance.BaseInfo.castle_id;
                default: return baseId;
            }
        }
    }

    /// <summary>
    /// 根据卫星的类型获得附着星球的详细信息
    /// 先要获得星球
    /// </summary>
    /// <param name="baseType"></param>
    /// <returns></returns>
    public P_WorldUnitInfo GetMoonDetailInfo(BaseType baseType)
    {
        // Takes two steps, type to id and then id to cache. It returns null when the type has no
        // id (always for MainBase) or the id has no cached detail.
        var isFind = _dictPlanetID.TryGetValue(baseType, out int starId);
        if (isFind)
            return GetMoonDetailInfo(starId);
        else
            return null;
    }


    /// <summary>
    /// Fetches the detail for whatever planet the id resolves to, but only values up to 3 write the
    /// result back into the cache.
    /// </summary>
    public void RefreshBaseDetail(int baseId)
    {
        WorldNetwork.Inst.GetPlanetDetail(GetStrongholdPlanetID(baseId), (detail) =>
        {
            if (baseId <= 3)
            {
                SetMoonDetailInfo((BaseType)baseId, detail);
            }
        });
    }

    /// <summary>
    /// 设置取最新星球信息 来更新卫星ID
    /// </summary>
    /// <param name="baseType"></param>
    /// <param name="_newDetail"></param>
    private void SetMoonDetailInfo(BaseType baseType, P_WorldUnitInfo _newDetail)
    {
        // Does nothing for a type without an id. A null detail drops the cached entry for the
        // current id.
        var isFind = _dictPlanetID.TryGetValue(baseType, out int starId);
        if (isFind)
        {
            if (_newDetail == null)
            {
                _dictPlanetDetail.Remove(starId);
            }
            else
            {
                // If the id is unchanged, the entry is only overwritten. If it is new, the old
                // entry is replaced and the base is moved to the new planet; the old entry goes
                // first, so a missing entry under an unchanged id is added and kept.
                if (_dictPlanetDetail.ContainsKey(_newDetail.planet_id))
                {
                    _dictPlanetDetail[_newDetail.planet_id] = _newDetail;
                    return;
                }
                _dictPlanetDetail.Remove(starId);
                _dictPlanetDetail.Add(_newDetail.planet_id, _newDetail);
                // Only _dictPlanetID and the base list change here; _moonPosList is rewritten by
                // SetMoonPosList alone.
                SetMoonPos(baseType, _newDetail.planet_id);
            }
        }
    }

    private void SetMoonPos(BaseType baseType, int planetId)
    {
        _dictPlanetID[baseType] = planetId;
        var baseData = FindBaseData(baseType);
        if (baseData != null)
        {
            baseData.PlanetId = planetId;
        }
    }

    /// <summary>
    /// 根据星球Id获得星球详细
    /// 星图专用
    /// </summary>
    /// <returns></returns>
    public P_WorldUnitInfo GetMoonDetailInfo(int planetid)
    {
        P_WorldUnitInfo detail;
        // Leaves detail null when the id is not cached.
        _dictPlanetDetail.TryGetValue(planetid, out detail);
        return detail;
    }
    /// <summary>
    /// 是否是我的星球
    /// 星图专用
    /// </summary>
    /// <param name="planetId"></param>
    /// <returns></returns>
    public bool IsMyPlanet(int planetId)
    {
        ///这个星球是玩家得到的
        if (Uinfo.Instance.Player.Info.castle_id == planetId)
        {
            return true;
        }

        if (planetId > 0)
        {
            // The > 0 guard keeps -1 or 0 from matching unplaced base list entries.
            var type = PlanetIDtoBaseType(planetId);
            if (type != BaseType.Undefined)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Returns the first entry in list order whose id matches, or Undefined when none does. Passing
    /// -1 would match an unplaced base.
    /// </summary>
    public BaseType PlanetIDtoBaseType(int planetID)
    {
        for (int i = 0, len = _myBaseList.Count; i < len; i++)
        {
            var baseData = _myBaseList[i];
            if (baseData.PlanetId == planetID)
            {
                return baseData.BaseType;
            }
        }
        return BaseType.Undefined;
    }

    /// <summary>
    /// 是否是卫星类型 主城返回false
    /// </summary>
    /// <param name="baseType"></param>
    /// <returns></returns>
    public static bool IsMoon(BaseType baseType)
    {
        return baseType == BaseType.Moon1
            || baseType == BaseType.Moon2
            || baseType == BaseType.DeadStar;
    }

    /// <summary>
    /// 获得玩家保存的，对应星区中的基地类型
    /// </summary>
    /// <param name="areaIndex"></param>
    /// <returns></returns>
    public BaseType FindMoonInArea(int areaIndex)
    {
        // Skips MainBase and unplaced bases. Because of list order, the dead star wins over the
        // moons when several bases share the area.
        for (int i = 0, len = _myBaseList.Count; i < len; i++)
        {
            var baseData = _myBaseList[i];
            if (baseData.PlanetId > 0 && baseData.BaseType != BaseType.MainBase
                && WorldPositionCul.GetAreaIndex(baseData.PlanetId) == areaIndex)
            {
                return baseData.BaseType;
            }
        }
        return BaseType.Undefined;
    }
    /// <summary>
    /// 获得玩家所有的基地
    /// </summary>
    /// <param name="planetIds"></param>
    public void GetAllMyPlanetIds(List<int> planetIds)
    {
        // Appends to the caller's list without clearing it. The castle id is always added, then
        // moon ids above 0 in the order moon_1, moon_2, moon_3.
        planetIds.Add(Uinfo.Instance.Player.Info.castle_id);
        foreach (int pId in _moonPosList)
        {
            if (pId > 0)
                planetIds.Add(pId);
        }
    }

    /// <summary>
    /// Returns null when no entry has the type, and every caller checks for that.
    /// </summary>
    private BaseData FindBaseData(BaseType baseType)
    {
        for (int i = 0, len = _myBaseList.Count; i < len; i++)
        {
            var baseData = _myBaseList[i];
            if (baseData.BaseType == baseType)
            {
                return baseData;
            }
        }
        return null;
    }

    #endregion
}

/// <summary>
/// 服务器返回的星球数据
/// </summary>
class P_getBaseMoonsInMap
{
    /// <summary>
    /// Server ids for Moon1, Moon2 and, in moon_3, the dead star.
    /// </summary>
    public int moon_1;
    public int moon_2;
    public int moon_3;
}
/// <summary>
/// 客户端保存对应星区的基地数据
/// </summary>
public class BaseData
{
    /// <summary>
    /// One row of _myBaseList, changed in place by the methods above.
    /// </summary>
    public BaseType BaseType;
    public int PlanetId;
}
