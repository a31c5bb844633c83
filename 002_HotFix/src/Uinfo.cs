/*
 * Holds one shared reference to each player-data module and drives the startup load. Init first
 * obtains the modules from MainContext, then starts every module's request at once, each with a
 * completion callback. Those callbacks run optional follow-up setup, report progress from 5 up to
 * 95, and call onFinish when the last one completes. After loading, Update ticks production,
 * building teams and tactics once per timer second, and missions on every call. The AddItem family
 * forwards item changes to ItemHelper, and AddItemAndShow also displays the rewards.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Uinfo
{
    /// <summary>
    /// Created lazily on first access. After Destroy clears _instance, the next access builds a new
    /// Uinfo whose module properties stay null until Init runs again.
    /// </summary>
    public static Uinfo Instance => _instance ??= new Uinfo();
    private static Uinfo _instance;

    /// <summary>
    /// Each module property is null until InitModels or an outside setter assigns it.
    /// </summary>
    public PlayerInfo Player { get; set; }
    public BuildingInfo Building { get; set; }
    public ProduceManager Produce { get; internal set; }
    public ShipYardInfo ShipYard { get; private set; }
    public ShipEquipInfo ShipEquip { get; private set; }
    public MoonsInSpace Moon { get; private set; }
    public WorldBuffInfo WorldBuff { get; private set; }
    public SoldierInfo Soldier { get; private set; }
    public ResInfo Res { get; internal set; }
    public BuildingTeamInfo BuildingTeam { get; internal set; }
    public BagInfo Bag { get; private set; }
    public TalentInfo Talent { get; private set; }
    public TechInfo Tech { get; private set; }
    public VipShopInfo VipShop { get; private set; }
    public RadarShopInfo RadarShop { get; private set; }
    public StateHelpStopInfo StateShop { get; private set; }
    public MailInfo Mail { get; private set; }
    public MissionInfo Mission { get; private set; }
    public StateMissionInfo StateMission { get; private set; }
    public KillPirateInfo AutoKillPirate { get; set; }
    public CountryRankInfo CountryRank { get; private set; }
    public MapSearchInfo MapSearch { get; private set; }
    public DailyActionInfo DailyAction { get; set; }
    public ShipShopInfo ShipShop { get; set; }
    public SpecialShipInfo SpecialShip { get; set; }
    public BaseRebuildInfo BaseRebuild { get; set; }
    public StateStoreInfo StateStore { get; set; }
    public StateWarInfo StateWar { get; set; }
    public StateGiftInfo StateGift { get; set; }
    public StageInfo Stage { get; private set; }
    public PromptInfo Prompt { get; set; }
    public DailyRewardInfo DailyReward { get; set; }
    public OfficeInfo Office { get; set; }
    public BlackListInfo BlackList { get; set; }
    public ChatInfo Chat { get; set; }
    public TalkBoardInfo Board { get; set; }
    public RadarInfo Radar { get; set; }
    public TempInfo Temp { get; set; }
    public StarMeetingInfo StarMeeting { get; set; }
    public CaptainInfo Captain { get; set; }
    public FemaleCaptainInfo FemaleCaptain { get; set; }
    public TowerWarningInfo TowerWaring { get; set; }
    public ShipDockInfo ShipDock { get; set; }
    public TunnelInfo TunnelInfo { get; set; }
    public CaptEquipInfo CaptEquip { get; set; }
    public StateHelpInfo StateHelp { get; set; }
    public CaptPrisonInfo CaptPrison { get; set; }
    public MilepostInfo Milepost { get; set; }
    public StarTravelInfo StarTravel { get; set; }
    public StarTravelShopInfo StarTravelShop { get; set; }
    public ResourceWellInfo ResourceWell { get; private set; }
    public PlayerFlagsInfo PlayerFlags { get; set; }
    public RebelShopInfo RebelShop { get; set; }
    public PlanetContendBattle ContendInfo { get; set; }
    public BaseIntelligenceShipInfo IntelligenceShip { get; set; }
    public CoatingInfo Coating { get; set; }
    public StarSeaCollectionInfo StarSeaCollection { get; set; }
    public DepartmentInfo DepartmentInfo { get; set; }
    public StateTacticInfo TacticInfo { get; set; }

    /// <summary>
    /// Most modules come from GetModule and some from CreateModule. InitInfo reads these properties
    /// when it builds its delegates, so this must finish first, which Init ensures by calling it
    /// before InitInfo.
    /// </summary>
    private void InitModels()
    {
        DailyAction = MainContext.GetModule<DailyActionInfo>();
        Mail = MainContext.GetModule<MailInfo>();
        VipShop = MainContext.GetModule<VipShopInfo>();
        RadarShop = MainContext.GetModule<RadarShopInfo>();
        StateShop = MainContext.GetModule<StateHelpStopInfo>();
        Player = MainContext.GetModule<PlayerInfo>();
        Building = MainContext.GetModule<BuildingInfo>();
        Produce = MainContext.GetModule<ProduceManager>();
        ShipYard = MainContext.GetModule<ShipYardInfo>();
        ShipEquip = MainContext.GetModule<ShipEquipInfo>();
        Moon = MainContext.GetModule<MoonsInSpace>();
        WorldBuff = MainContext.GetModule<WorldBuffInfo>();
        Soldier = MainContext.GetModule<SoldierInfo>();
        Res = MainContext.GetModule<ResInfo>();
        BuildingTeam = MainContext.GetModule<BuildingTeamInfo>();
        Bag = MainContext.CreateModule<BagInfo>();
        Talent = MainContext.GetModule<TalentInfo>();
        Tech = MainContext.GetModule<TechInfo>();
        Mission = MainContext.GetModule<MissionInfo>();
        StateMission = MainContext.GetModule<StateMissionInfo>();
        StateStore = MainContext.GetModule<StateStoreInfo>();
        StateWar = MainContext.GetModule<StateWarInfo>();
        StateGift = MainContext.GetModule<StateGiftInfo>();
        BaseRebuild = MainContext.CreateModule<BaseRebuildInfo>();
        ShipShop = MainContext.GetModule<ShipShopInfo>();
        SpecialShip = MainContext.GetModule<SpecialShipInfo>();
        CountryRank = MainContext.GetModule<CountryRankInfo>();
        MapSearch = MainContext.GetModule<MapSearchInfo>();
        Stage = MainContext.GetModule<StageInfo>();
        Temp = MainContext.GetModule<TempInfo>();
        Prompt = MainContext.GetModule<PromptInfo>();
        DailyReward = MainContext.GetModule<DailyRewardInfo>();
        Office = MainContext.GetModule<OfficeInfo>();
        StarMeeting = MainContext.GetModule<StarMeetingInfo>();
        BlackList = MainContext.GetModule<BlackListInfo>();
        Radar = MainContext.GetModule<RadarInfo>();
        TowerWaring = MainContext.GetModule<TowerWarningInfo>();
        ShipDock = MainContext.GetModule<ShipDockInfo>();
        TunnelInfo = MainContext.GetModule<TunnelInfo>();
        AutoKillPirate = MainContext.GetModule<KillPirateInfo>();
        Captain = MainContext.GetModule<CaptainInfo>();
        FemaleCaptain = MainContext.GetModule<FemaleCaptainInfo>();
        CaptEquip = MainContext.CreateModule<CaptEquipInfo>();
        CaptPrison = MainContext.CreateModule<CaptPrisonInfo>();
        StateHelp = MainContext.GetModule<StateHelpInfo>();
        Chat = MainContext.GetModule<ChatInfo>();
        Board = MainContext.GetModule<TalkBoardInfo>();
        Milepost = MainContext.GetModule<MilepostInfo>();
        ResourceWell = MainContext.CreateModule<ResourceWellInfo>();
        // The modules created from here on without assignment are not kept in properties. InitInfo
        // reaches ActivityManager, GiftManager, ServerInfoOpen, LeagueInfo, ServerLeagueList,
        // WreckageInfo, CaptainGroupInfo, StrategicArmInfo and TimeSyncInfo through
        // Singleton<T>.Instance instead.
        MainContext.CreateModule<ActivityManager>();
        MainContext.CreateModule<GiftManager>();
        MainContext.CreateModule<ServerInfoOpen>();
        MainContext.CreateModule<AntiAddiction>();
        MainContext.CreateModule<WreckageInfo>();
        MainContext.CreateModule<LeagueInfo>();
        MainContext.CreateModule<ServerLeagueList>();
        MainContext.CreateModule<CaptainGroupInfo>();
        MainContext.CreateModule<StrategicArmInfo>();
        StarTravel = MainContext.GetModule<StarTravelInfo>();
        StarTravelShop = MainContext.GetModule<StarTravelShopInfo>();
        MainContext.CreateModule<TimeSyncInfo>();
        PlayerFlags = MainContext.CreateModule<PlayerFlagsInfo>();
        RebelShop = MainContext.CreateModule<RebelShopInfo>();
        ContendInfo = MainContext.CreateModule<PlanetContendBattle>();
        IntelligenceShip = MainContext.CreateModule<BaseIntelligenceShipInfo>();
        Coating = MainContext.GetModule<CoatingInfo>();
        StarSeaCollection = MainContext.CreateModule<StarSeaCollectionInfo>();
        DepartmentInfo = MainContext.CreateModule<DepartmentInfo>();
        TacticInfo = MainContext.CreateModule<StateTacticInfo>();
    }

    /// <summary>
    /// Runs the whole load. Timer slot 10 starts here and is read back with TimeEnd(10) when the
    /// last request completes, so both places must use the same slot number.
    /// </summary>
    public void Init(Action<int> onProgress, Action onFinish)
    {
        JDDebug.TimeStart(10);
        InitModels();
        // Models exist at this point, so the first 5 percent is reported before any request
        // starts. InitInfo covers the range from here up to 95.
        onProgress(5);
        InitInfo(onProgress, onFinish);
    }

    /// <summary>
    /// Pairs a request starter with optional follow-up work. Func receives a completion Action that
    /// it must invoke once its data has arrived. AfterLoadingInitFunc, if set, runs inside that
    /// completion before progress is reported for the entry.
    /// </summary>
    internal class UinfoElement
    {
        public readonly Action<Action> Func;
        public readonly Action AfterLoadingInitFunc;

        public UinfoElement(Action<Action> func, Action afterLoadingFunc = null)
        {
            Func = func;
            AfterLoadingInitFunc = afterLoadingFunc;
        }
    }

    /// <summary>
    /// Starts every entry's request in list order without waiting for the previous one, so
    /// completions can arrive in any order. Progress and finish are driven by a shared completion
    /// counter, not by the list index.
    /// </summary>
    private void InitInfo(Action<int> onProgress, Action onFinish)
    {
        // An entry's second delegate runs only after that entry's own request completes, for
        // example ShipYard.AddListenAfterRefresh after ShipYard.Refresh. List order fixes only the
        // order in which requests are started, not the order in which they finish.
        var infoList = new[]
        {
            new UinfoElement(TimeManager.Instance.Refresh),
            new UinfoElement(Singleton<TimeSyncInfo>.Instance.Refresh),
            new UinfoElement(Singleton<ServerInfoOpen>.Instance.Refresh),

            new UinfoElement(Singleton<ServerStateList>.Instance.RefreshSeasonInfo, Singleton<ServerStateList>.Instance.AddListenAfterRefresh),
            new UinfoElement(Singleton<ServerLeagueList>.Instance.Refresh),

            new UinfoElement(Player.Refresh, Player.OnRequestFinish),
            new UinfoElement(ResourceWell.Refresh),
            new UinfoElement(Res.Refresh, Res.OnResRequestFinish),
            new UinfoElement(Res.RefreshTax, Res.OnTaxRequestFinish),

            new UinfoElement(BuildingTeam.Refresh),
            new UinfoElement(Mission.Refresh),
            new UinfoElement(StateMission.Refresh, StateMission.AddListenerAfterRefresh),
            new UinfoElement(CountryRank.GetStateRankOnLoad),

            new UinfoElement(Produce.RefreshSoldier),
            new UinfoElement(Produce.RefreshTech),
            new UinfoElement(Produce.Mat.Refresh),
            new UinfoElement(Produce.CaptEquip.Refresh),
            new UinfoElement(Building.Refresh),

            new UinfoElement(Building.GetLegendRefreshCount),

            new UinfoElement(Singleton<WorldFleetInfo>.Instance.RefreshInfo, Singleton<WorldFleetInfo>.Instance.InitListenerAfterRequest),
            new UinfoElement(Singleton<WorldFleetInfo>.Instance.RefreshAutoShipSoldier),

            new UinfoElement(Bag.Refresh, Bag.OnRequestBagFinish),

            new UinfoElement(Radar.Refresh),
            new UinfoElement(RadarShop.Refresh),
            new UinfoElement(StateShop.Refresh),
            new UinfoElement(Soldier.Refresh),
            new UinfoElement(Talent.RefreshInfo),
            new UinfoElement(Tech.Refresh),
            new UinfoElement(Moon.Refresh),
            new UinfoElement(WorldBuff.Refresh),

            new UinfoElement(ShipYard.Refresh, ShipYard.AddListenAfterRefresh),
            new UinfoElement(ShipEquip.RefreshAllShipEquip, ShipEquip.AddListenAfterRefresh),
            new UinfoElement(Mail.Refresh),
            new UinfoElement(DailyAction.Refresh),

            new UinfoElement(Singleton<LeagueInfo>.Instance.Refresh),

            new UinfoElement(StateStore.Refresh),
            new UinfoElement(ShipShop.Refresh, ShipShop.AddListenAfterRefresh),

            new UinfoElement(SpecialShip.Refresh),
            new UinfoElement(MapSearch.GetCollectionInfo_sim),
            new UinfoElement(Stage.Refresh),
            new UinfoElement(BaseRebuild.Refresh),
            new UinfoElement(Singleton<ServerBuffInfo>.Instance.Refresh),
            new UinfoElement(Singleton<WormHoleInfo>.Instance.RefreshWormInfo),
            new UinfoElement(Singleton<OdysseyInfo>.Instance.Refresh),

            new UinfoElement(VipShop.Refresh),
            new UinfoElement(Singleton<ActivityManager>.Instance.Refresh),

            new UinfoElement(_GameSetting_Push.InitDefault),
            new UinfoElement(DailyReward.Refresh, DailyReward.AddListenAfterRefresh),

            new UinfoElement(BlackList.Refresh),
            new UinfoElement(StarMeeting.Refresh),

            new UinfoElement(Singleton<GiftManager>.Instance.Refresh),

            new UinfoElement(Singleton<ExploreShipsInfo>.Instance.GetAllShipsForMine, Singleton<ExploreShipsInfo>.Instance.AddListenAfterRefresh),

            new UinfoElement(AutoKillPirate.Refresh, AutoKillPirate.InitAfterRefresh),

            new UinfoElement(Board.Refresh),

            new UinfoElement(Singleton<CaptEquipInfo>.Instance.Refresh, Singleton<CaptEquipInfo>.Instance.AddListenAfterRefresh),

            new UinfoElement(Captain.Refresh),
            new UinfoElement(Singleton<FemaleCaptainInfo>.Instance.GetFemaleCaptainInfo, Singleton<FemaleCaptainInfo>.Instance.AddListenAfterRefresh),

            new UinfoElement(StateGift.Refresh),
            new UinfoElement(StateHelp.Refresh),

            new UinfoElement(ShipDock.Refresh),
            new UinfoElement(TunnelInfo.Refresh),
            new UinfoElement(CaptPrison.Refresh),

            new UinfoElement(Singleton<CaptainGroupInfo>.Instance.Refresh),
            new UinfoElement(StateWar.Refresh),

            new UinfoElement(Singleton<WreckageInfo>.Instance.Refresh),

            new UinfoElement(Milepost.Refresh),

            new UinfoElement(Singleton<RemainsInfo>.Instance.GetRemainSysInfo),
            new UinfoElement(Singleton<RemainsInfo>.Instance.GetMyRemainLinkInfo),
            new UinfoElement(Singleton<RemainShopInfo>.Instance.RefreshRemainShopInfo,
                Singleton<RemainShopInfo>.Instance.AddListenAfterRefresh),
            new UinfoElement(Singleton<RemainsEffInfo>.Instance.GetRemainEffInfo,
                Singleton<RemainsEffInfo>.Instance.OnRequestRemainEffectFinish),
            new UinfoElement(Singleton<RemainActKrInfo>.Instance.Refresh),
            new UinfoElement(Singleton<SaveLockInfo>.Instance.GetSaveLockInfo, Singleton<SaveLockInfo>.Instance.AddPushListener),
            new UinfoElement(Singleton<StrategicArmInfo>.Instance.GetStrategicWeaponInfo),
            new UinfoElement(StarTravel.Refresh),
            new UinfoElement(StarTravelShop.Refresh),
            new UinfoElement(StarTravelShop.RefreshBag),

            new UinfoElement(PlayerFlags.Init),

            new UinfoElement(Singleton<StellarBuildingInfo>.Instance.Refresh, Singleton<StellarBuildingInfo>.Instance.AddPushListener),
            new UinfoElement(Singleton<ParticleMInfo>.Instance.Refresh,Singleton<ParticleMInfo>.Instance.AddPushListener),
            new UinfoElement(Coating.Refresh),

            new UinfoElement(WorldInfo.Inst.RefreshPirateWinLv),
            new UinfoElement(WorldInfo.Inst.RefreshMapStep, WorldInfo.Inst.AddPushListener),
            new UinfoElement(WorldInfo.Inst.RefreshMapStep2),
            new UinfoElement(WorldInfo.Inst.GetCastleUpgradeLv),
            new UinfoElement(WorldNetwork.Inst.GetAreaMapWild),

            new UinfoElement(Singleton<MatrixPlanInfo>.Instance.Refresh),
            new UinfoElement(Singleton<StationMatrixInfo>.Instance.Refresh),
            new UinfoElement(Singleton<ShipYardShieldInfo>.Instance.RefreshYardShield,Singleton<ShipYardShieldInfo>.Instance.AddListenAfterRefresh),
            new UinfoElement(Singleton<LuckDrawInfo>.Instance.Refresh),
            new UinfoElement(Singleton<PreLuckDrawInfo>.Instance.Refresh),
            new UinfoElement(Singleton<EntrustShopInfo>.Instance.Refresh),
            new UinfoElement(IntelligenceShip.InitEmergencyInfo),

            new UinfoElement(Singleton<ShipCollectInfo>.Instance.Refresh),

            new UinfoElement(Singleton<FleetFrameInfo>.Instance.Refresh,Singleton<FleetFrameInfo>.Instance.AddListenAfterRefresh),
            new UinfoElement(Singleton<FleetChipInfo>.Instance.Refresh,Singleton<FleetChipInfo>.Instance.AddListenAfterRefresh),
            new UinfoElement(StarSeaCollection.InitInfo),

            new UinfoElement(DepartmentInfo.Refresh),
            new UinfoElement(DepartmentInfo.GetTeamSupportSkill),

            new UinfoElement(TacticInfo.Refresh,TacticInfo.AddListenAfterRefresh),

            new UinfoElement(Singleton<LeagueInfo>.Instance.RefreshStateGloryInfo),
            new UinfoElement(Singleton<WarShopInfo>.Instance.Refresh),
            new UinfoElement(Singleton<FleetCombatSystemInfo>.Instance.Refresh),
        };

        // len stays fixed, while j counts completed entries across all callbacks.
        var len = infoList.Length;
        var j = 0;
        for (var i = 0; i < len; i++)
        {
            // info is declared inside the loop, so each callback closes over its own entry rather
            // than the last one.
            var info = infoList[i];
            // Func may call this completion synchronously or later. Either way, j advances by one
            // per call.
            info.Func(() =>
            {
                // The follow-up runs before the progress report. By the time onFinish fires, the
                // follow-up of every completed entry has run.
                if (info.AfterLoadingInitFunc != null)
                {
                    info.AfterLoadingInitFunc();
                }
                // Scales the completion count into 0..95 with integer division, continuing after
                // the 5 reported by Init. With len = 120, the first completion reports 95 * 1 /
                // 120 = 0, the 60th reports 95 * 60 / 120 = 47, and the last reports 95.
                onProgress(95 * (j + 1) / len);
                // Checked before j is incremented, so this is true on the len-th completion,
                // whichever entry it belongs to. If any Func never invokes its completion, the
                // timer is never read and onFinish never runs.
                if (j == infoList.Length - 1)
                {
                    // Closes timer slot 10 opened in Init and records the total load time.
                    _LoadingProfiler.SetTimeUinfo(JDDebug.TimeEnd(10));
                    onFinish();
                }

                // Incremented last, so the progress formula and the finish check above see the
                // number of completions before this one.
                j++;
            });
        }
    }

    /// <summary>
    /// Used only to gate the per-second work in Update.
    /// </summary>
    readonly JDTimer _timer = new JDTimer(0);

    /// <summary>
    /// The per-second block runs only when PerSecond reports true. MissionUtils.Update otherwise
    /// runs on every call.
    /// </summary>
    internal void Update()
    {
        if (_timer.PerSecond())
        {
            // Produce and BuildingTeam are null before InitModels has run, including on a fresh
            // instance after Destroy, so the per-second work is skipped then. Returning here also
            // skips MissionUtils.Update for that call.
            if (Produce == null || BuildingTeam == null)
            {
                return;
            }
            // The same DeltaTime from the timer goes to all three modules, so they advance by the
            // same elapsed amount.
            var deltaTime = _timer.DeltaTime;
            Produce.UpdatePerSceond(deltaTime);
            BuildingTeam.UpdatePerSceond(deltaTime);
            TacticInfo.UpdatePerSceond(deltaTime);
        }


        MissionUtils.Update();
    }

    /// <summary>
    /// Only clears the static reference and does not touch the modules. Instance builds a new,
    /// empty Uinfo on the next access.
    /// </summary>
    public static void Destroy()
    {
        _instance = null;
    }

    /// <summary>
    /// Forwards to ItemHelper, with both item strings and both block flags passed through
    /// unchanged.
    /// </summary>
    public void AddAndReduceItem(string addItems, string reduceItems, bool blockShowShip = false, bool blockShowCapt = false)
    {
        ItemHelper.AddAndReduceItem(addItems, reduceItems, blockShowShip, blockShowCapt);
    }

    /// <summary>
    /// Here increase defaults to true, whereas the list overloads require the caller to pass it.
    /// </summary>
    public void AddItem(string items, bool increase = true, bool blockShowShip = false)
    {
        ItemHelper.AddItem(items, increase, blockShowShip);
    }
    /// <summary>
    /// 添加道具
    /// </summary>
    /// <param name="increase">是否资源的增量，和背包不相关</param>
    public void AddItem(List<P_Item3> items, bool increase, bool blockShowShip = false)
    {
        ItemHelper.AddItem(items, increase, blockShowShip);
    }

    /// <summary>
    /// 添加道具
    /// </summary>
    /// <param name="increase">是否资源的增量，和背包不相关</param>
    public void AddItem(List<P_Item> items, bool increase, bool blockShowShip = false)
    {
        ItemHelper.AddItem(items, increase, blockShowShip);
    }
    /// <summary>
    /// Same forwarding as the other list overloads, for P_Item2 entries.
    /// </summary>
    public void AddItem(List<P_Item2> items, bool increase, bool blockShowShip = false)
    {
        ItemHelper.AddItem(items, increase, blockShowShip);
    }

    /// <summary>
    /// Forwards a single item id and count. This overload has no increase flag.
    /// </summary>
    public void AddItem(int id, int count, bool blockShowShip = false)
    {
        ItemHelper.AddItem(id, count, blockShowShip);
    }

    /// <summary>
    /// Adds with increase true and ship display not blocked, then shows the same string as rewards,
    /// so the display matches what was added.
    /// </summary>
    public void AddItemAndShow(string items)
    {
        AddItem(items, true, false);
        MessageManager.ShowRewards(items);
    }

    /// <summary>
    /// Same add-then-show sequence as the string overload, for a P_Item3 list.
    /// </summary>
    public void AddItemAndShow(List<P_Item3> items)
    {
        AddItem(items, true, false);
        MessageManager.ShowRewards(items);
    }
    /// <summary>
    /// Same add-then-show sequence, for a P_Item2 list.
    /// </summary>
    public void AddItemAndShow(List<P_Item2> items)
    {
        AddItem(items, true, false);
        MessageManager.ShowRewards(items);
    }
}
