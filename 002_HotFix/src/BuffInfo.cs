/*
 * Adds up buff values from several singleton sources (TechInfo, CaptEquipInfo, RemainsEffInfo,
 * CaptainGroupInfo, ParticleMInfo, StationMatrixInfo, Cfg.Coating, StateTacticInfo and
 * ServerBuffInfo) into ratios and bonuses for marching, soldier production, resources, building,
 * research and shield values. Tech values arrive as integers and are divided by 10000 to join the
 * fractional sums, while the shield methods stay in that integer scale throughout. The class also
 * caches each soldier building's capacity in _campCapacity. Begin subscribes refresh handlers to
 * game events and fills the cache once, so capacity lookups return 0 before Begin runs and for
 * positions that have never been refreshed.
 */
using System.Collections.Generic;
using UnityEngine;

public class BuffInfo : Singleton<BuffInfo>
{
    /// <summary>
    /// Each of these reads Singleton&lt;T&gt;.Instance on every access rather than holding a stored
    /// reference.
    /// </summary>
    ServerBuffInfo serverBuffInfo => Singleton<ServerBuffInfo>.Instance;
    CaptEquipInfo equipInfo => Singleton<CaptEquipInfo>.Instance;
    RemainsEffInfo remainEffInfo => Singleton<RemainsEffInfo>.Instance;

    public bool Dirty { get; set; }

    /// <summary>
    /// Capacity cache keyed by building position; only RefreshRealRobotCap writes it, and both
    /// GetRealRobotCap overloads read it.
    /// </summary>
    private readonly Dictionary<int, int> _campCapacity = new Dictionary<int, int>();

    /// <summary>
    /// A camp list update refreshes only that camp, and the construction, team-extend and
    /// activation events refresh by building position. The captain, remains, tech, matrix and group
    /// events refresh every active camp.
    /// </summary>
    public override void Begin()
    {
        EventCenter.Instance.CampListCountUpdate.AddListener(RefreshRealRobotCap);
        EventCenter.Instance.RemainsUpdate.AddListener(RefreshAllRealRobotCap);
        EventCenter.Instance.ConstructingFinish.AddListener(delegate(P_BuildingTeamInfo teamInfo)
        {
            RefreshSoldierCapByBuildingPos(teamInfo.building_pos);
        });
        EventCenter.Instance.UnlockCaptain.AddListener(delegate(int cid) { RefreshAllRealRobotCap(); });
        EventCenter.Instance.UpgradeCaptainQua.AddListener(delegate(int cid) { RefreshAllRealRobotCap(); });
        EventCenter.Instance.CaptatinLvUp.AddListener(delegate(int cid, int lv) { RefreshAllRealRobotCap(); });
        EventCenter.Instance.Harvest.AddListener(delegate(ProduceType type, P_ProduceItem item)
        {
            // Only tech harvests trigger a refresh; other produce types leave the cache as it is.
            if (type == ProduceType.Tech)
            {
                RefreshAllRealRobotCap();
            }
        });
        EventCenter.Instance.FissionMatrixAttrChange.AddListener(RefreshAllRealRobotCap);
        EventCenter.Instance.ProduceTeamExtend.AddListener(RefreshSoldierCapByBuildingPos);
        EventCenter.Instance.OnBuildingActive.AddListener(RefreshSoldierCapByBuildingPos);
        EventCenter.Instance.CaptainGroupUpdate.AddListener(RefreshAllRealRobotCap);
        
        // Fills the cache before any event fires.
        RefreshAllRealRobotCap();
    }

    /// <summary>
    /// Maps a building position to its soldier slot in ProduceManager; positions not listed here
    /// are ignored.
    /// </summary>
    private void RefreshSoldierCapByBuildingPos(int buildingPos)
    {
        var produceManager = Singleton<ProduceManager>.Instance;
        switch (buildingPos)
        {                     
            case 21:
                RefreshRealRobotCap(produceManager.Soldier1);
                break;
            case 22:
                RefreshRealRobotCap(produceManager.Soldier2);
                break;
            case 23:
                RefreshRealRobotCap(produceManager.Soldier3);
                break;
            case 1021:
                RefreshRealRobotCap(produceManager.Soldier4);
                break;
            case 2021:
                RefreshRealRobotCap(produceManager.Soldier5);
                break;
            case 3021:
                RefreshRealRobotCap(produceManager.Soldier6);
                break;
            case 3022:
                RefreshRealRobotCap(produceManager.Soldier7);
                break;
            case 3023:
                RefreshRealRobotCap(produceManager.Soldier8);
                break;               
        }
    }

    /// <summary>
    /// 资源收获建筑效率
    /// </summary>
    /// <returns></returns>
    public float GetResfarmingBuff()
    {
        // Always returns the constant 1.0; no source is added.
        float buff = 1.0f;
        return buff;
    }

    public float GetStorageEnhanceBuff()
    {
        // Sums the tech value for 4000, scaled by 1/10000, with the buff-530 sources on the main
        // base; coating and server buffs are not part of this sum.
        int buffId = 530;
        float value = Singleton<TechInfo>.Instance.GetCurrentTechValue(4000) / 10000f +
                      equipInfo.GetCommanderWearBuffByBuffId(buffId) +
                      remainEffInfo.GetAllBuffAddValue(buffId, BaseType.MainBase)
                      + Singleton<CaptainGroupInfo>.Instance.GetCaptainGroupBuffValueById(buffId)
                      + Singleton<ParticleMInfo>.Instance.GetParticleMBuffAddValue(buffId)
                      + Singleton<StationMatrixInfo>.Instance.GetStationMatrixBuffAddValue(buffId) 
                      + Singleton<StateTacticInfo>.Instance.GetBuffValueById(buffId);
        return value;
    }

    /// <summary>
    /// 行军速度加成value为备-1的值
    /// </summary>
    public float GetFleetReachTimeBuff(BaseType type, PlanetType TargetType)
    {
        // Returns a factor for march time: (1 - server buff) divided by (1 + the bonuses for the
        // target type). Example: a server value of 1000 becomes 0.1, and bonuses that sum to 0.5
        // give 0.9 / 1.5 = 0.6.
        float techTime = 0f;
        float moonMarchTime = 0;
        int buffid = 533;
        int moonBuffid = 524;
        int techId, moonTechId, buildingPos;

        // Each base type picks its own tech id, moon tech id and building position. MainBase and
        // DeadStar pass -1 as moonTechId, and unknown types fall back to the MainBase values.
        switch (type)
        {
            case BaseType.MainBase:
                techId = 8000;
                moonTechId = -1;
                buildingPos = 17;
                break;
            case BaseType.Moon1:
                techId = 1005000;
                moonTechId = 1017000;
                buildingPos = 1017;
                break;
            case BaseType.Moon2:
                techId = 2005000;
                moonTechId = 2017000;
                buildingPos = 2017;
                break;
            case BaseType.DeadStar:
                techId = 3005000;
                moonTechId = -1;
                buildingPos = 3017;
                break;
            default:
                techId = 8000;
                moonTechId = -1;
                buildingPos = 17;
                break;
        }


        techTime = Singleton<TechInfo>.Instance.GetCurrentTechValue(techId) / 10000f;
        // Read for every base type, including moonTechId -1, but the result enters only the NPC
        // formula.
        moonMarchTime = Singleton<TechInfo>.Instance.GetCurrentTechValue(moonTechId) / 10000f;
        float serverTime = serverBuffInfo.GetBuffInfo(1001).value;
        float commanderTime = equipInfo.GetCommanderWearBuffByBuffId(buffid);
        float commanderTime2 = equipInfo.GetCommanderWearBuffByBuffId(moonBuffid);
        float remainTime = remainEffInfo.GetAllBuffAddValue(buffid, type);
        float remainTime2 = remainEffInfo.GetAllBuffAddValue(moonBuffid, type);
        float captainGroupTime = Singleton<CaptainGroupInfo>.Instance.GetCaptainGroupBuffValueById(buffid);
        float captainGroupTime2 = Singleton<CaptainGroupInfo>.Instance.GetCaptainGroupBuffValueById(moonBuffid);
        float particleMTime = Singleton<ParticleMInfo>.Instance.GetParticleMBuffAddValue(buffid);
        float particleMTime2 = Singleton<ParticleMInfo>.Instance.GetParticleMBuffAddValue(moonBuffid);
        // Read with 544 rather than buffid, and used only in the remnant formula.
        float stateMTime = Singleton<StationMatrixInfo>.Instance.GetStationMatrixBuffAddValue(544);
        int buildingLv = Uinfo.Instance.Building.GetBuildingLv(buildingPos);
        float buildingSpeedup = Cfg.BuildingFunc.GetSpeedBuff(buildingLv) / 10000f;
        float coatBuff = Cfg.Coating.GetCoatBuff(Singleton<CoatingInfo>.Instance.GetCurrentUsingCoat(), buffid);
        float stateBuff = Singleton<StateTacticInfo>.Instance.GetBuffValueById(buffid);
        float stateBuff2 = Singleton<StateTacticInfo>.Instance.GetBuffValueById(moonBuffid);

        // The server value becomes a fraction only here, and every branch below subtracts it from
        // 1.
        serverTime /= 10000;
        
        // buff to the NPC, Guards and Legacy
        if (TargetType == PlanetType.NPC || TargetType == PlanetType.NPC_Guard)
        {
            // NPC targets add moonMarchTime and none of the buff-524 terms.
            return (1 - serverTime) / (1 + techTime + coatBuff + commanderTime + remainTime + buildingSpeedup + moonMarchTime + 
                                       captainGroupTime + stateBuff);
        }else if (TargetType == PlanetType.PirateLegend)
        {
            // PirateLegend adds the buff-524 commander, remains and captain-group terms and uses
            // stateBuff2 in place of stateBuff.
            return  (1 - serverTime) / (1 + techTime + coatBuff + commanderTime + remainTime + captainGroupTime + 
                                        buildingSpeedup + commanderTime2 + remainTime2 + captainGroupTime2 + stateBuff2);
        }else if (TargetType == PlanetType.GeneralRemnant || TargetType == PlanetType.GNRemnant ||
                  TargetType == PlanetType.SNRemnant || TargetType == PlanetType.TNRemnant)
        {
            // Remnant targets add the particle term for buff 533 and the station term for 544.
            return (1 - serverTime) / (1 + techTime + coatBuff + commanderTime + remainTime + captainGroupTime + particleMTime + 
                                       buildingSpeedup + stateMTime + stateBuff);
        }
        
        // Every other target uses only the common terms.
        return (1 - serverTime) / (1 + techTime + coatBuff + commanderTime + remainTime + captainGroupTime + 
                                   buildingSpeedup + stateBuff);
    }

    /// <summary>
    /// 士兵生产速度加成
    /// </summary>
    /// <returns></returns>
    public float GetSoldierProduceSpeedBuff(BaseType type)
    {
        // Returns 1 plus every bonus, doubled during either recruit activity. MainBase uses buff
        // 513, and every other base type uses 9000. Example: a tech value of 2000 and a server
        // value of 1000, with nothing else, give 1 + 0.2 + 0.1 = 1.3, or 2.6 during the activity.
        float techEnhance = 0;
        int buffid = 513;
        int techId;

        switch (type)
        {
            case BaseType.MainBase:
                techId = 11000;
                break;
            case BaseType.Moon1:
                buffid = 9000;
                techId = 1006000;
                break;
            case BaseType.Moon2:
                buffid = 9000;
                techId = 2006000;
                break;
            case BaseType.DeadStar:
                buffid = 9000;
                techId = 3006000;
                break;
            default:
                buffid = 9000;
                techId = 11000;
                break;
        }

        techEnhance = Singleton<TechInfo>.Instance.GetCurrentTechValue(techId) / 10000F;

        float serverEnhance = serverBuffInfo.GetBuffInfo(1002).value;

        // Here the server value is added as a bonus, unlike the march formula, which subtracts it.
        serverEnhance /= 10000f;

        float commanderEnhance = equipInfo.GetCommanderWearBuffByBuffId(buffid);

        float remainEnhance = remainEffInfo.GetAllBuffAddValue(buffid, type);

        float captainGroupEnhance = Singleton<CaptainGroupInfo>.Instance.GetCaptainGroupBuffValueById(buffid);

        float particleMEnhance = Singleton<ParticleMInfo>.Instance.GetParticleMBuffAddValue(buffid);

        float stateMEnhance = Singleton<StationMatrixInfo>.Instance.GetStationMatrixBuffAddValue(buffid);

        float coatEhance = Cfg.Coating.GetCoatBuff(Singleton<CoatingInfo>.Instance.GetCurrentUsingCoat(), buffid);
        
        float stateEnhance = Singleton<StateTacticInfo>.Instance.GetBuffValueById(buffid);

        float ratio = 1 + techEnhance + serverEnhance + commanderEnhance + remainEnhance + captainGroupEnhance
                            + particleMEnhance + stateMEnhance + coatEhance + stateEnhance;
        
        // Either activity doubles the ratio once; when both are active, the ratio is still doubled
        // only once.
        if (Singleton<ActivityManager>.Instance.IsActDuration(Act.RecruitX2)
            || Singleton<ActivityManager>.Instance.IsActDuration(Act.RecruitX2_Fix))
        {
            ratio *= 2;
        }

        return ratio;
    }

    /// <summary>
    /// 资源采集速度科技buff(只包括科技)
    /// </summary>
    /// <param name="type"></param>
    /// <returns></returns>
    public float GetResProduceBuffByTech(ResType type)
    {
        // Metal, Crystal and Energy each pair a buff id with a tech id, and any other ResType
        // throws. Remains effects are always read for the main base.
        int techId = 0;
        int buffId;
        switch (type)
        {
            case ResType.Metal:
                buffId = 510;
                techId = 2000;
                break;
            case ResType.Crystal:
                buffId = 512;
                techId = 1000;
                break;
            case ResType.Energy:
                buffId = 511;
                techId = 3000;
                break;
            default:
                throw new System.Exception("Undefiend res type: " + type);
        }

        float value = Singleton<TechInfo>.Instance.GetCurrentTechValue(techId) / 10000f +
                      equipInfo.GetCommanderWearBuffByBuffId(buffId) +
                      remainEffInfo.GetAllBuffAddValue(buffId, BaseType.MainBase) + Singleton<CaptainGroupInfo>.Instance.GetCaptainGroupBuffValueById(buffId) +
                      Singleton<ParticleMInfo>.Instance.GetParticleMBuffAddValue(buffId)
                      + Singleton<StationMatrixInfo>.Instance.GetStationMatrixBuffAddValue(buffId)
                      + Cfg.Coating.GetCoatBuff(Singleton<CoatingInfo>.Instance.GetCurrentUsingCoat(), buffId) + Singleton<StateTacticInfo>.Instance.GetBuffValueById(buffId);

        return value;
    }

    /// <summary>
    /// 资源采集速度科技buff(不带舰队杂物船等政务堂对应的科技加成)
    /// </summary>
    /// <param name="type"></param>
    /// <returns></returns>
    public float GetResProduceBuffByTechOnly(ResType type)
    {
        // Uses the same tech ids as GetResProduceBuffByTech but returns only the scaled tech
        // value.
        int techId = 0;

        switch (type)
        {
            case ResType.Metal:
                techId = 2000;
                break;
            case ResType.Crystal:
                techId = 1000;
                break;
            case ResType.Energy:
                techId = 3000;
                break;
            default:
                throw new System.Exception("Undefiend res type: " + type);
        }

        return Singleton<TechInfo>.Instance.GetCurrentTechValue(techId) / 10000f;
    }

    /// <summary>
    /// 建筑服务资源id（科技& 装备& 记忆）
    /// </summary>
    public int GetResBuffIdByResType(ResType type)
    {
        // The buff ids match those in GetResProduceBuffByTech, and other types throw in the same
        // way.
        int buffId;
        switch (type)
        {
            case ResType.Metal:
                buffId = 510;
                break;
            case ResType.Crystal:
                buffId = 512;
                break;
            case ResType.Energy:
                buffId = 511;
                break;
            default:
                throw new System.Exception("Undefiend res type: " + type);
        }

        return buffId;
    }

    /// <summary>
    /// 士兵加成
    /// </summary>
    /// <returns></returns>
    public float GetSoldierEnhanceBuff(BaseType type)
    {
        // MainBase and unknown types keep techId 0, which skips the tech term, so only the four
        // buff-531 sources count.
        float value = 0;

        int techId;
        switch (type)
        {
            case BaseType.MainBase:
                techId = 0;
                break;
            case BaseType.Moon1:
                techId = 1002000;
                break;
            case BaseType.Moon2:
                techId = 2002000;
                break;
            case BaseType.DeadStar:
                techId = 3002000;
                break;
            default:
                techId = 0;
                break;
        }

        value += remainEffInfo.GetAllBuffAddValue(531, type);
        value += Singleton<CaptainGroupInfo>.Instance.GetCaptainGroupBuffValueById(531);
        value += Singleton<StationMatrixInfo>.Instance.GetStationMatrixBuffAddValue(531);
        value += Singleton<StateTacticInfo>.Instance.GetBuffValueById(531);
        
        if (techId != 0)
        {
            value += Singleton<TechInfo>.Instance.GetCurrentTechValue(techId) / 10000f;
        }
        
        return value;
    }
    
    
    /// <summary>
    /// 取该建筑实际对应的工程船数量
    /// </summary>
    /// <param name="teamInfo"></param>
    /// <returns></returns>
    public int GetRealRobotCap(ProduceTeamInfo teamInfo)
    {
        //小心 修改了这个返回值  有顾问任务需要看到上限的时候会找不到
        if (_campCapacity.ContainsKey(teamInfo.BuildingPos) == false)
        {
            return 0;
        }
        else
        {
            return _campCapacity[teamInfo.BuildingPos];
        }
    }

    /// <summary>
    /// 根据建筑pos获取其真实工程船上限
    /// </summary>
    /// <param name="buildingPos"></param>
    /// <returns></returns>
    public int GetRealRobotCap(int buildingPos)
    {
        // A position that has never been refreshed reads as 0, the same as a level-0 building.
        if (!_campCapacity.ContainsKey(buildingPos))
        {
            return 0;
        }

        return _campCapacity[buildingPos];
    }

    public void RefreshRealRobotCap(SoldierProduceInfo teamInfo)
    {
        int buildingPos = teamInfo.BuildingPos;
        BaseType type = GameRules.BuildingTypeToBaseType(buildingPos);
        int buildingLv = Singleton<BuildingInfo>.Instance.GetBuildingLv(buildingPos);
        int result = 0;
        // A level-0 building stores a capacity of 0 rather than removing its entry.
        if (buildingLv > 0)
        {
            result += Cfg.RobotFactory.GetData(buildingLv, buildingPos).barr_max;
            // The bonus is truncated by an int cast and then by integer division. Example:
            // barr_max 100 with a 0.25 buff gives (int)(100*10*0.25) = 250, then 250/10 = 25, so
            // the capacity is 125 before team extras.
            result += (int)(result * 10 * GetSoldierEnhanceBuff(type)) / 10;
            // Capacity from added production teams comes after the buff, so the buff does not
            // scale it.
            result += Cfg.RobotFactory.GetRobotCapByTeamNum(teamInfo.AddedProduceListNum, buildingPos);
        }

        // Inserts the entry on the first refresh of a position and overwrites it on later
        // refreshes.
        if (!_campCapacity.ContainsKey(buildingPos))
        {
            _campCapacity.Add(buildingPos, result);
            return;
        }

        _campCapacity[buildingPos] = result;
    }

    private void RefreshAllRealRobotCap()
    {
        // Only active buildings are refreshed, so the entries for inactive ones keep their last
        // value or stay absent.
        for (int i = 0, imax = Singleton<ProduceManager>.Instance.SoldierList.Count; i < imax; i++)
        {
            SoldierProduceInfo buildingInfo = Singleton<ProduceManager>.Instance.SoldierList[i];
            if (Singleton<BuildingInfo>.Instance.IsBuildingActive(buildingInfo.BuildingPos))
            {
                RefreshRealRobotCap(Singleton<ProduceManager>.Instance.SoldierList[i]);
            }
        }
    }

    /// <summary>
    /// 建造相关加成
    /// </summary>
    public float GetBaseBuilingTime(BaseType type)
    {
        // Returns the building bonus as a plain sum of fractions with no leading 1. MainBase uses
        // buff 501 and has no building term; the other bases use 9002 plus a rate taken from the
        // level of their building.
        float techTime = 0;
        int buffid;
        int techId;
        int buildingPos;

        switch (type)
        {
            case BaseType.MainBase:
                buffid = 501;
                techId = 5000;
                buildingPos = -1;
                break;
            case BaseType.Moon1:
                buffid = 9002;
                techId = 1001000;
                buildingPos = 1040;
                break;
            case BaseType.Moon2:
                buffid = 9002;
                techId = 2001000;
                buildingPos = 2040;
                break;
            case BaseType.DeadStar:
                buffid = 9002;
                techId = 3001000;
                buildingPos = 3040;
                break;
            default:
                buffid = 501;
                techId = 5000;
                buildingPos = -1;
                break;
        }

        techTime += equipInfo.GetCommanderWearBuffByBuffId(buffid);
        techTime += Singleton<CaptainGroupInfo>.Instance.GetCaptainGroupBuffValueById(buffid);
        techTime += Singleton<TechInfo>.Instance.GetCurrentTechValue(techId) / 10000f;
        techTime += remainEffInfo.GetAllBuffAddValue(buffid, type);
        techTime += Singleton<ParticleMInfo>.Instance.GetParticleMBuffAddValue(buffid);
        techTime += Singleton<StationMatrixInfo>.Instance.GetStationMatrixBuffAddValue(buffid);
        techTime += Cfg.Coating.GetCoatBuff(Singleton<CoatingInfo>.Instance.GetCurrentUsingCoat(), buffid);
        techTime += Singleton<StateTacticInfo>.Instance.GetBuffValueById(buffid);
        
        if (buildingPos != -1)
        {
            int buildingLv = Uinfo.Instance.Building.GetBuildingLv(buildingPos);
            techTime += Cfg.BuildingFunc.GetMoonBuildingSpeedRate(buildingLv) / 10000f;
        }

        return techTime;
    }

    /// <summary>
    /// 研发相关加成
    /// </summary>
    /// <returns></returns>
    public float GetBaseTechTime(BaseType type)
    {
        // Follows GetBaseBuilingTime but uses buff 502 or 9001 and a research rate, and it has no
        // tech term.
        float techTime = 0;
        int buffid;
        int buildingPos;

        switch (type)
        {
            case BaseType.MainBase:
                buffid = 502;
                buildingPos = -1;
                break;
            case BaseType.Moon1:
                buffid = 9001;
                buildingPos = 1006;
                break;
            case BaseType.Moon2:
                buffid = 9001;
                buildingPos = 2006;
                break;
            case BaseType.DeadStar:
                buffid = 9001;
                buildingPos = 3006;
                break;
            default:
                buffid = 502;
                buildingPos = -1;
                break;
        }

        techTime += equipInfo.GetCommanderWearBuffByBuffId(buffid);
        techTime += Singleton<CaptainGroupInfo>.Instance.GetCaptainGroupBuffValueById(buffid);
        if (buildingPos != -1)
        {
            int buildingLv = Uinfo.Instance.Building.GetBuildingLv(buildingPos);
            techTime += Cfg.BuildingFunc.GetMoonTechSpeedRate(buildingLv) / 10000f;
        }

        techTime += remainEffInfo.GetAllBuffAddValue(buffid, type);
        techTime += Singleton<ParticleMInfo>.Instance.GetParticleMBuffAddValue(buffid);
        techTime += Singleton<StationMatrixInfo>.Instance.GetStationMatrixBuffAddValue(buffid);
        techTime += Cfg.Coating.GetCoatBuff(Singleton<CoatingInfo>.Instance.GetCurrentUsingCoat(), buffid);
        techTime += Singleton<StateTacticInfo>.Instance.GetBuffValueById(buffid);

        return techTime;
    }

    /// <summary>
    /// 国家互助领取次数（无服务器buff，策略告诉我们的）
    /// </summary>
    /// <returns></returns>
    public int GetStateHelpLimitAdd()
    {
        float buffValue = 0;
        int buffid = 540;
        // RoundToInt turns 2.6 into 3 and sends exact halves to the even neighbour, so 2.5 becomes
        // 2.
        return Mathf.RoundToInt(buffValue + equipInfo.GetCommanderWearBuffByBuffId(buffid));
    }

    /// <summary>
    /// 国家互助领取数量（无服务器buff，策略告诉我们的）
    /// </summary>
    /// <returns></returns>
    public int GetStateHelpValueAdd()
    {
        float buffValue = 0;
        int buffid = 541;
        return Mathf.RoundToInt(buffValue + equipInfo.GetCommanderWearBuffByBuffId(buffid));
    }

    /// <summary>
    /// 指挥官制作加速
    /// </summary>
    /// <returns></returns>
    public float GetCaptEquipMakeAcc()
    {
        float buffValue = 0;
        int buffid = 542;
        buffValue += equipInfo.GetCommanderWearBuffByBuffId(buffid);
        // The level of the building at position 13 supplies a rate that is scaled by 1/10000.
        int bufflv = Uinfo.Instance.Building.GetBuildingLv(13);
        buffValue += Cfg.BuildingFunc.GetEquipSpeedRate(bufflv) / 10000f;
        return buffValue + remainEffInfo.GetAllBuffAddValue(buffid, BaseType.MainBase) +
               Singleton<ParticleMInfo>.Instance.GetParticleMBuffAddValue(buffid) + 
               Singleton<StationMatrixInfo>.Instance.GetStationMatrixBuffAddValue(buffid) +
               Singleton<StateTacticInfo>.Instance.GetBuffValueById(buffid);
    }

    /// <summary>
    /// 鲜活度领取数量上限buff
    /// </summary>
    /// <returns></returns>
    public float GetStateGiftLimit()
    {
        float buffValue = 0;
        int buffid = 534;
        // Only main-base remains effects contribute.
        return buffValue + remainEffInfo.GetAllBuffAddValue(buffid, BaseType.MainBase);
    }

    public float GetTechConsumeReduce(BaseType baseType)
    {
        float buffValue = 0;
        var buffId = 537;
        // Reads remains effects for the base type passed in, together with four other buff-537
        // sources.
        buffValue += remainEffInfo.GetAllBuffAddValue(buffId, baseType);
        buffValue += equipInfo.GetCommanderWearBuffByBuffId(buffId);
        return buffValue + Singleton<ParticleMInfo>.Instance.GetParticleMBuffAddValue(buffId) +
               Singleton<StationMatrixInfo>.Instance.GetStationMatrixBuffAddValue(buffId) +
               Singleton<StateTacticInfo>.Instance.GetBuffValueById(buffId);
    }

    /// <summary>
    /// Sums six sources for any buff id. Tech, coating and server buffs are left out, and remains
    /// effects are read through GetRemainBuffAddValue with no base type.
    /// </summary>
    public float GetBuffById(int type)
    {
        float buffValue = 0;
        buffValue += Singleton<CaptainGroupInfo>.Instance.GetCaptainGroupBuffValueById(type);
        buffValue += equipInfo.GetCommanderWearBuffByBuffId(type);
        buffValue += remainEffInfo.GetRemainBuffAddValue(type);
        buffValue += Singleton<ParticleMInfo>.Instance.GetParticleMBuffAddValue(type);
        buffValue += Singleton<StationMatrixInfo>.Instance.GetStationMatrixBuffAddValue(type);
        buffValue += Singleton<StateTacticInfo>.Instance.GetBuffValueById(type);
        return buffValue;
    }

    /// <summary>
    /// 待办任务霍纳消耗buff
    /// </summary>
    /// <returns></returns>
    public float GetHornerBuff()
    {
        int buffId = 514;
        // The tech value for 17000 is summed with the buff-514 sources; remains effects and
        // captain groups are not included.
        return Singleton<TechInfo>.Instance.GetCurrentTechValue(17000) / 10000f +
               equipInfo.GetCommanderWearBuffByBuffId(buffId) +
               Singleton<ParticleMInfo>.Instance.GetParticleMBuffAddValue(buffId) + Singleton<StationMatrixInfo>.Instance.GetStationMatrixBuffAddValue(buffId)
               + Cfg.Coating.GetCoatBuff(Singleton<CoatingInfo>.Instance.GetCurrentUsingCoat(), buffId) + Singleton<StateTacticInfo>.Instance.GetBuffValueById(buffId);
    }

    /// <summary>
    /// 工位建造时间缩短
    /// </summary>
    /// <returns></returns>
    public float GetWorkShopReduce()
    {
        // The value named buffId is passed as a tech id. Returns 1 / (1 + tech), with the divisor
        // doubled during the factory speedup activity. Example: a tech value of 5000 gives 1/1.5 ≈
        // 0.67, or 1/3 ≈ 0.33 during the activity.
        float value = 1;
        int buffId = 7000;
        value += Singleton<TechInfo>.Instance.GetCurrentTechValue(buffId) / 10000f;

        if (Singleton<ActivityManager>.Instance.IsActDuration(Act.FactorySpeedup))
        {
            value *= 2;
        }

        return 1f / value;
    }

    /// <summary>
    /// 堡垒护盾池buff
    /// </summary>
    /// <param name="baseType"></param>
    /// <returns></returns>
    public int GetYardShieldMaxBuff(BaseType baseType)
    {
        // Everything stays in the raw integer scale. The ...2 getters are summed directly, and the
        // captain-group fraction is multiplied by 10000 and truncated, so 0.05378 becomes 537.
        var buffId = 2100;
        int teckid;
        switch (baseType)
        {
            case BaseType.MainBase:
                teckid = 28100;
                break;
            case BaseType.Moon1:
                teckid = 1007000;
                break;
            case BaseType.Moon2:
                teckid = 2007000;
                break;
            case BaseType.DeadStar:
                teckid = 3007000;
                break;
            default:
                teckid = 28100;
                break;
        }

        var techBuff = Singleton<TechInfo>.Instance.GetCurrentTechValue(teckid);
        var buff2 = equipInfo.GetCommanderWearBuffByBuffId2(buffId);
        var buff3 = remainEffInfo.GetAllBuffAddValue2(buffId, baseType);
        var buff4 = (int) (Singleton<CaptainGroupInfo>.Instance.GetCaptainGroupBuffValueById(buffId) * 10000f);
        var buff5 = Singleton<ParticleMInfo>.Instance.GetParticleMBuffAddValue2(buffId);
        var buff6 = Singleton<StationMatrixInfo>.Instance.GetStationMatrixBuffAddValue2(buffId);
        var result = techBuff + buff2 + buff3 + buff4 + buff5 + buff6;
        return result;
    }

    public int GetYardShieldMaxBuff(int buildingPos)
    {
        // Resolves the base type from the building position and delegates to the BaseType
        // overload.
        var baseType = Cfg.Building.GetBaseTypeByPos(buildingPos);
        return GetYardShieldMaxBuff(baseType);
    }

    public int GetYardShieldRecoverBuff(BaseType baseType)
    {
        // Has the same structure as GetYardShieldMaxBuff with buff 2101 and its own tech ids.
        var buffId = 2101;
        int teckId;
        switch (baseType)
        {
            case BaseType.MainBase:
                teckId = 35100;
                break;
            case BaseType.Moon1:
                teckId = 1008000;
                break;
            case BaseType.Moon2:
                teckId = 2008000;
                break;
            case BaseType.DeadStar:
                teckId = 3008000;
                break;
            default:
                teckId = 35100;
                break;
        }

        var techBuff = Singleton<TechInfo>.Instance.GetCurrentTechValue(teckId);
        var buff2 = equipInfo.GetCommanderWearBuffByBuffId2(buffId);
        var buff3 = remainEffInfo.GetAllBuffAddValue2(buffId, baseType);
        var buff4 = (int) (Singleton<CaptainGroupInfo>.Instance.GetCaptainGroupBuffValueById(buffId) * 10000f);
        var buff5 = Singleton<ParticleMInfo>.Instance.GetParticleMBuffAddValue2(buffId);
        var buff6 = Singleton<StationMatrixInfo>.Instance.GetStationMatrixBuffAddValue2(buffId);
        // Only the recover buff adds server buff 1003, and it is added unscaled like the other
        // integer terms.
        var buff7 = serverBuffInfo.GetBuffInfo(1003).value;
        var result = techBuff + buff2 + buff3 + buff4 + buff5 + buff6 + buff7;
        return result;
    }

    /// <summary>
    /// 堡垒护盾回复时间buff（单位：秒）
    /// </summary>
    /// <param name="buildingPos"></param>
    /// <returns></returns>
    public int GetYardShieldRecoverBuff(int buildingPos)
    {
        var baseType = Cfg.Building.GetBaseTypeByPos(buildingPos);
        return GetYardShieldRecoverBuff(baseType);
    }

    public int GetYardShieldResistEnermyBuff(BaseType baseType)
    {
        // Has the same structure as GetYardShieldMaxBuff with buff 2102, with no server term.
        var buffId = 2102;
        int teckid;
        switch (baseType)
        {
            case BaseType.MainBase:
                teckid = 36100;
                break;
            case BaseType.Moon1:
                teckid = 1009000;
                break;
            case BaseType.Moon2:
                teckid = 2009000;
                break;
            case BaseType.DeadStar:
                teckid = 3009000;
                break;
            default:
                teckid = 36100;
                break;
        }

        var techBuff = Singleton<TechInfo>.Instance.GetCurrentTechValue(teckid);
        var buff2 = equipInfo.GetCommanderWearBuffByBuffId2(buffId);
        var buff3 = remainEffInfo.GetAllBuffAddValue2(buffId, baseType);
        var buff4 = (int) (Singleton<CaptainGroupInfo>.Instance.GetCaptainGroupBuffValueById(buffId) * 10000f);
        var buff5 = Singleton<ParticleMInfo>.Instance.GetParticleMBuffAddValue2(buffId);
        var buff6 = Singleton<StationMatrixInfo>.Instance.GetStationMatrixBuffAddValue2(buffId);
        var result = techBuff + buff2 + buff3 + buff4 + buff5 + buff6;
        return result;
    }

    /// <summary>
    /// 堡垒护盾抵御敌方攻击安排
    /// </summary>
    /// <param name="buildingPos"></param>
    /// <returns></returns>
    public int GetYardShieldResistEnermyBuff(int buildingPos)
    {
        var baseType = Cfg.Building.GetBaseTypeByPos(buildingPos);
        return GetYardShieldResistEnermyBuff(baseType);
    }
}
