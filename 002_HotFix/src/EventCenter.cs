/*
 * Holds one shared object whose fields are named event channels. Game systems broadcast on these
 * channels and listen to them. The object is built lazily on the first read of Instance, and
 * building it runs InitListener. InitListener wires some channels to others: the battle-entry
 * attempt, the cancel event and scene switches drive the EnteringBattle flag, and Logout empties a
 * ship attribute dictionary in config. Server pushes enter through OnPush, which broadcasts on
 * Push and then on any per-opcode channel added through AddPushListener. The two buffered item
 * channels advance only when CoroutineUpdate is called, and Destroy lets the next Instance read
 * build a new object.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Field initializers create every declared channel while the object is constructed, so all of them
/// exist before Instance calls InitListener. Only the per-opcode entries in _pushEventMap are
/// created later, on demand.
/// </summary>
public class EventCenter
  {
    /// <summary>
    /// Null until the first Instance read, and null again after Destroy until Instance is read once
    /// more.
    /// </summary>
    private static EventCenter _instance;

    /// <summary>
    /// The class has no explicit constructor, so outside code could still call new EventCenter().
    /// Such an object skips InitListener, so the battle-flag and logout wiring exist only on an
    /// object obtained through this property.
    /// </summary>
    public static EventCenter Instance
    {
      get
      {
        // An existing object is returned as is, so InitListener runs once for each object built
        // here rather than on every access.
        if (_instance != null)
          return _instance;
        // The object is stored before InitListener runs. Any code reached during the wiring that
        // reads Instance therefore gets this same object instead of building a second one.
        _instance = new EventCenter();
        _instance.InitListener();
        return _instance;
      }
    }

    /// <summary>
    /// Subscribes this object to a few of its own channels. The first Instance read returns only
    /// after this call, so these listeners are attached before that caller can broadcast anything.
    /// </summary>
    private void InitListener()
    {
      // TryEnterBattle sets the flag to true and CancelEnterBattle sets it to false. Neither
      // carries a payload, so apart from the scene rule below the flag shows whichever of the two
      // was broadcast last.
      TryEnterBattle.AddListener(() => EnteringBattle.Set(true));
      CancelEnterBattle.AddListener(() => EnteringBattle.Set(false));
      // Leaving the Battle scene also lowers the flag. A switch from Battle to any other name sets
      // it to false, while Battle to Battle, or any other name to Battle, leaves it alone. The
      // string comparison is exact and case-sensitive.
      SceneSwitch.AddListener((from, to) => { if (from == "Battle" && to != "Battle") EnteringBattle.Set(false); });
      // After any Logout broadcast the ship attribute name dictionary in config holds no entries.
      // When that reference is null, the clear is skipped, so logout does not throw there.
      Logout.AddListener(() =>
      {
        var dict = Cfg.Ship.ShipAttributeName;
        if (dict != null)
          dict.Clear();
      });
    }

    /// <summary>
    /// Every channel gets a name string through its constructor. Readonly fields cannot be
    /// reassigned, so a listener attached through one of them stays on the object that later
    /// broadcasts through that same field.
    /// </summary>
    public readonly JDEvent Update2118ShopInfo = new JDEvent("Update2118ShopInfo");
    public readonly JDEvent Update2118Firecrackers = new JDEvent("Update2118Firecrackers");
    public readonly JDEvent<string> Test = new JDEvent<string>("Test");

    public readonly JDEvent LoadingFinish = new JDEvent("LoadingFinish");

    public readonly JDEvent UpdateResInfo = new JDEvent("UpdateResInfo");
    public readonly JDEvent UpdateTaxInfo = new JDEvent("UpdateTaxInfo");
    /// <summary>
    /// Plain JDEvent channels carry no payload, as the no-argument lambdas in InitListener show.
    /// Their listeners get only the signal and must read any state they need from elsewhere.
    /// </summary>
    public readonly JDEvent UpdateGold = new JDEvent("UpdateGold");
    /// <summary>
    /// Generic channels hand their values to listeners in type-argument order. A listener here
    /// takes one int, while UpdatePlayerShipParts below passes two ints whose meaning rests only on
    /// the order the broadcaster uses.
    /// </summary>
    public readonly JDEvent<int> UpdatePlayerExp = new JDEvent<int>("UpdatePlayerExp");
    public readonly JDEvent PlayerLvUp = new JDEvent("PlayerLvUp");

    public readonly JDEvent UpdatePlayerName = new JDEvent("UpdatePlayerName");
    public readonly JDEvent UpdatePlayerPhoto = new JDEvent("UpdatePlayerPhoto");
    public readonly JDEvent UpdatePlayerTili = new JDEvent("UpdatePlayerTili");
    public readonly JDEvent UpdatePlayerHonor = new JDEvent("UpdatePlayerHonor");
    public readonly JDEvent UpdatePlayerPower = new JDEvent("UpdatePlayerPower");
    public readonly JDEvent<int, int> UpdatePlayerShipParts = new JDEvent<int, int>("UpdatePlayerShipParts");
    public readonly JDEvent UpdateSoldierNum = new JDEvent("UpdateSoldierNum");
    /// <summary>
    /// These two are BufferedEvent objects built without a name, unlike all the JDEvent channels.
    /// Their timing depends on how often CoroutineUpdate is called, because that is the only place
    /// in this class that advances them.
    /// </summary>
    public readonly BufferedEvent UpdatePlayerItem = new BufferedEvent();
    public readonly BufferedEvent UpdatePlayerItemCD = new BufferedEvent();
    public readonly JDEvent UpdatePlayerOffice = new JDEvent("UpdatePlayerOffice");

    public readonly JDEvent SoldierChange = new JDEvent("SoldierChange");
    public readonly JDEvent BarracksBuff = new JDEvent("BarracksBuff");
    public readonly JDEvent<SoldierProduceInfo> CampListCountUpdate = new JDEvent<SoldierProduceInfo>("CampListCountUpdate");

    /// <summary>
    /// The four construction channels share the P_BuildingTeamInfo payload type, so a single
    /// handler method with that one parameter can be attached to any of them.
    /// </summary>
    public readonly JDEvent<P_BuildingTeamInfo> ConstructingStart = new JDEvent<P_BuildingTeamInfo>("ConstructingStart");
    public readonly JDEvent<P_BuildingTeamInfo> ConstructingTimeUpdate = new JDEvent<P_BuildingTeamInfo>("ConstructingTimeUpdate");
    public readonly JDEvent<P_BuildingTeamInfo> ConstructingFinish = new JDEvent<P_BuildingTeamInfo>("ConstructingFinish");
    public readonly JDEvent<P_BuildingTeamInfo> ConstructingTimeUp = new JDEvent<P_BuildingTeamInfo>("ConstructingTimeUp");
    public readonly JDEvent BuildingTeamUpdate = new JDEvent("BuildingTeamUpdate");
    public readonly JDEvent UpdateAutoBuilding = new JDEvent("UpdateAutoBuilding");
    public readonly JDEvent BuyUseConstructTeam = new JDEvent("BuyUseConstructTeam");
    public readonly JDEvent ConstructTeamTimeFinish = new JDEvent("ConstructTeamTimeFinish");
    public readonly JDEvent<P_BuildingTeamInfo> ChangeFreeState = new JDEvent<P_BuildingTeamInfo>("ChangeFreeState");
    public readonly JDEvent<bool> UpdateBuildingDetailName = new JDEvent<bool>("UpdateBuildingDetailName");
    
    public readonly JDEvent<int> OnBuildingUnlock = new JDEvent<int>("OnBuildingUnlock");
    public readonly JDEvent<int> OnBuildingActive = new JDEvent<int>("OnBuildingActive");
    public readonly JDEvent OnExpandMoudleUpdate = new JDEvent("OnExpandMoudleUpdate");
    public readonly JDEvent MainBuildingLimitUpdate = new JDEvent("MainBuildingLimitUpdate");

    public readonly JDEvent WorldCameraMove = new JDEvent("WorldCameraMove");

    public readonly JDEvent<int> GetWildDropInfoFailire = new JDEvent<int>("GetWildDropInfoFailire");
    public readonly JDEvent<int> WorldUpdatePosition = new JDEvent<int>("WorldUpdatePosition");
    /// <summary>
    /// The int comes first and the P_WorldUnitInfo second. A listener written with the parameters
    /// in the other order does not match the channel's type.
    /// </summary>
    public readonly JDEvent<int, P_WorldUnitInfo> WorldUnitInfoChange = new JDEvent<int, P_WorldUnitInfo>("WorldUnitInfoChange");
    public readonly JDEvent BaseWarp_CenterArea = new JDEvent("BaseWarp_CenterArea");
    /// <summary>
    /// Same int-then-object layout as WorldUnitInfoChange, here with a P_MovePlanet as the second
    /// argument.
    /// </summary>
    public readonly JDEvent<int, P_MovePlanet> MovePlanet = new JDEvent<int, P_MovePlanet>("MovePlanet");
    public readonly JDEvent<int> EntryGalaxyArea = new JDEvent<int>("EntryGalaxyArea");
    public readonly JDEvent<int> WorldStepChanged = new JDEvent<int>("WorldStepChanged");
    public readonly JDEvent BaseMoveByAtk = new JDEvent("BaseMoveByAtk");
    public readonly JDEvent PlanetWarFinish = new JDEvent("PlanetWarFinish");

    public readonly JDEvent MoonPositionUpdate = new JDEvent("MoonPositionUpdate");
    //任务
    public readonly JDEvent FleetAction_CleanAll = new JDEvent("FleetAction_CleanAll");

    /// <summary>
    /// Three fleet-action channels use P_FleetAction_common, so one handler with that parameter
    /// type fits all of them. FleetActionChange_AtkDefUID instead carries two ints.
    /// </summary>
    public readonly JDEvent<P_FleetAction_common> FleetActionChange = new JDEvent<P_FleetAction_common>("FleetActionChange");
    public readonly JDEvent<P_FleetAction_common> FleetActionStatusUpdate = new JDEvent<P_FleetAction_common>("FleetActionStatusUpdate");
    public readonly JDEvent<int, int> FleetActionChange_AtkDefUID = new JDEvent<int, int>("FleetActionChange_AtkDefUID");
    public readonly JDEvent<P_FleetAction_common> FleetActionChange_OnPush = new JDEvent<P_FleetAction_common>("FleetActionChange_OnPush");
    public readonly JDEvent FleetActionChange_Resfarm = new JDEvent("FleetActionChange_Resfarm");
    public readonly JDEvent PlanetWarChange = new JDEvent("PlanetWarChange");
    public readonly JDEvent RebelBattleChange = new JDEvent("RebelBattleChange");

    public readonly JDEvent ShipYardRefresh = new JDEvent("ShipYardRefresh");
    public readonly JDEvent<int[]> ShipTeamRefresh = new JDEvent<int[]>("ShipTeamRefresh");
    public readonly JDEvent<int> SearchEnergy = new JDEvent<int>("SearchEnergy");
    public readonly JDEvent WorldBuffUpdate = new JDEvent("WorldBuffUpdate");

    public readonly JDEvent DailyPirateCountChange = new JDEvent("DailyPirateCountChange");
    /// <summary>
    /// The production channels share the pair ProduceType and P_ProduceItem. A listener can branch
    /// on the first argument instead of needing a separate channel for each ProduceType value.
    /// </summary>
    public readonly JDEvent<ProduceType, P_ProduceItem> ProduceStart = new JDEvent<ProduceType, P_ProduceItem>("ProduceStart");
    public readonly JDEvent<ProduceType, P_ProduceItem> ProduceTimeUpdate = new JDEvent<ProduceType, P_ProduceItem>("ProduceTimeUpdate");
    public readonly JDEvent<ProduceType, P_ProduceItem> ProduceFinish = new JDEvent<ProduceType, P_ProduceItem>("ProduceFinish");
    public readonly JDEvent<ProduceType, P_ProduceItem> ProduceCancel = new JDEvent<ProduceType, P_ProduceItem>("ProduceCancel");
    public readonly JDEvent<ProduceType, P_ProduceItem> Harvest = new JDEvent<ProduceType, P_ProduceItem>("Harvest");
    public readonly JDEvent<int> FastProduce = new JDEvent<int>("FastProduce");
    public readonly JDEvent ServerBuffStateChange = new JDEvent("ServerBuffStateChange");
    public readonly JDEvent<ProduceType, P_ProduceItem> ProduceDisappear = new JDEvent<ProduceType, P_ProduceItem>("ProduceDisappear");
    public readonly JDEvent<int> ProduceTeamExtend = new JDEvent<int>("ProduceTeamExtend");

    public readonly JDEvent RobotChange = new JDEvent("RobotChange");
    public readonly JDEvent UseRobot = new JDEvent("UseRobot");
    /// <summary>
    /// InitListener reads the first string as the scene being left and the second as the scene
    /// being entered. Broadcasters must keep that order, or the battle flag reset misfires.
    /// </summary>
    public readonly JDEvent<string, string> SceneSwitch = new JDEvent<string, string>("SceneSwitch");
    public readonly JDEvent ChangeFleetAtk = new JDEvent("ChangeFleetAtk");
    public readonly JDEvent ChangeFleetDef = new JDEvent("ChangeFleetDef");

    #region -- Ship --

    public readonly JDEvent ShipAttributeChanged = new JDEvent("ShipAttributeChanged");

    public readonly JDEvent ShipLvChanged = new JDEvent("ShipLvChanged");
    public readonly JDEvent<int> ShipNewEquip = new JDEvent<int>("ShipNewEquip");
    public readonly JDEvent FreeEquipChange = new JDEvent("FreeEquipChange");
    public readonly JDEvent EquipUpgrade = new JDEvent("EquipUpgrade");
    public readonly JDEvent ShipStarLvChanged = new JDEvent("ShipStarLvChanged");
    public readonly JDEvent ShipQuaChanged = new JDEvent("ShipQuaChanged");
    public readonly JDEvent<int> ShipEquipUpdata = new JDEvent<int>("ShipEquipUpdata");
    public readonly JDEvent ShipExpChanged = new JDEvent("ShipExpChanged");
    public readonly JDEvent ChooseEquipFinish = new JDEvent("ChooseEquipFinish");
    public readonly JDEvent ShipTrainChanged = new JDEvent("ShipTrainChanged");
    public readonly JDEvent ShipTakeDownAllParts = new JDEvent("ShipTakeDownAllParts");
    public readonly JDEvent ShipTeamNameChange = new JDEvent("ShipTeamNameChange");
    public readonly JDEvent ShipTeamPowerChange = new JDEvent("ShipTeamPowerChange");
    public readonly JDEvent CoatingChange = new JDEvent("CoatingChange");
    public readonly JDEvent ShipEquipUnlockListChange = new JDEvent("ShipEquipUnlockListChange");
    public readonly JDEvent GetNewShipEquip = new JDEvent("GetNewShipEquip");
    public readonly JDEvent ShipEnhanceUnlockListChange = new JDEvent("ShipEnhanceUnlockListChange");
    public readonly JDEvent ShipEquipEnhanceSectChoosed = new JDEvent("ShipEquipEnhanceSectChoosed");
    public readonly JDEvent<int> ShipExpUIChanged = new JDEvent<int>("ShipExpUIChanged");
    public readonly JDEvent ShipStrenthed = new JDEvent("ShipStrenthed");
    #endregion

    #region 舰船舰队
    public readonly JDEvent<int> AddNewShip = new JDEvent<int>("AddNewShip");
    public readonly JDEvent ShipMonstRefresh = new JDEvent("ShipMonstRefresh");

    //船改
    public readonly JDEvent<int> ShipReformDone = new JDEvent<int>("ShipReformDone");
    public readonly JDEvent<int> StartShipReform = new JDEvent<int>("StartShipReform");
    public readonly JDEvent<int> ShipReformProgressUpdate = new JDEvent<int>("ShipReformProgressUpdate");

    #region 特殊船只

    public readonly JDEvent SdShipChange = new JDEvent("SdShipChange");

    #endregion

    #endregion

    #region -- Radar --

    public readonly JDEvent RadarOnOffShip = new JDEvent("RadarOnOffShip");

    #endregion

    #region 雷达

    public readonly JDEvent ChooseRadarFinish = new JDEvent("ChooseRadarFinish");
    public readonly JDEvent RadarUpgrade = new JDEvent("RadarUpgrade");
    public readonly JDEvent RadarNumChange = new JDEvent("RadarNumChange");
    public readonly JDEvent<int> RadarStateChange = new JDEvent<int>("RadarStateChange");
    public readonly JDEvent<int> RadarReadChange = new JDEvent<int>("RadarReadChange");

    #endregion


    #region 子核
    public readonly JDEvent ParticleMEquiped = new JDEvent("ParticleMEquiped");
    public readonly JDEvent GetNewParticleM = new JDEvent("GetNewParticleM");
    public readonly JDEvent<P_ParticleM> ParticleMAttrChange = new JDEvent<P_ParticleM>("ParticleMAttrChange");
    public readonly JDEvent ParticleMRefresh = new JDEvent("ParticleMRefresh");

    #endregion

    #region -- Other --

    public readonly JDEvent<int, int> FleetBackBase = new JDEvent<int, int>("FleetBackBase");
    /// <summary>
    /// DialogShow and DialogClose both pass the Dialog object itself. One listener attached to both
    /// can tell which dialog changed from its argument.
    /// </summary>
    public readonly JDEvent<Dialog> DialogShow = new JDEvent<Dialog>("DialogShow");

    public readonly JDEvent<Dialog> DialogClose = new JDEvent<Dialog>("DialogClose");

    #endregion


    #region 聊天

    public readonly JDEvent<P_Chat> Chat = new JDEvent<P_Chat>("Chat");
    public readonly JDEvent<string> NewChatMsg = new JDEvent<string>("NewChatMsg");
    public readonly JDEvent TalkBoard = new JDEvent("TalkBoard");
    public readonly JDEvent HeadFrame = new JDEvent("HeadFrame");

    public readonly JDEvent<int> ChannelSwitch = new JDEvent<int>("ChannelSwitch");

    public readonly JDEvent ClaerStateCHanenel = new JDEvent("ClaerStateCHanenel");

    #endregion

    #region 邮件

    public readonly JDEvent<int> NewMailRead = new JDEvent<int>("NewMailRead");
    public readonly JDEvent<int> MailPrizeGain = new JDEvent<int>("MailPrizeGain");
    public readonly JDEvent<P_Mail> NewMail = new JDEvent<P_Mail>("NewMail");
    public readonly JDEvent<int> MailDelete = new JDEvent<int>("MailDelete");
    public readonly JDEvent DeleteCurrentMail = new JDEvent("DeleteCurrentMail");
    public readonly JDEvent<int> LockMail = new JDEvent<int>("LockMail");
    public readonly JDEvent<int> UnlockMail = new JDEvent<int>("UnlockMail");
    public readonly JDEvent<int, P_MailDetail> GetMailDetail = new JDEvent<int, P_MailDetail>("GetMailDetail");
    /// <summary>
    /// The constructor receives GetPrivateMailDetial, spelled differently from the field name
    /// GetPrivateMailDetail, so a text search for one spelling does not find the other.
    /// </summary>
    public readonly JDEvent<int, P_PrivateMailDetial> GetPrivateMailDetail = new JDEvent<int, P_PrivateMailDetial>("GetPrivateMailDetial");
    public readonly JDEvent<int, P_TransMsg> TranslateUserMail = new JDEvent<int, P_TransMsg>("TranslateUserMail");
    /// <summary>
    /// Both values are plain ints, and the type gives them no names. The broadcaster's argument
    /// order is the only contract listeners can rely on.
    /// </summary>
    public readonly JDEvent<int, int> DelAllMail = new JDEvent<int, int>("DelAllMail");
    public readonly JDEvent<int> ReadAllMail = new JDEvent<int>("ReadAllMail");
    public readonly JDEvent MailPrizeGainAll = new JDEvent("MailPrizeGainAll");

    #endregion

    #region 任务
    public readonly JDEvent<P_MissionList> MissionRefresh = new JDEvent<P_MissionList>("MissionRefresh");
    public readonly JDEvent<int> MissionGotReward = new JDEvent<int>("MissionGotReward");
    public readonly JDEvent RefreshStateMission = new JDEvent("RefreshStateMission");
    public readonly JDEvent SlxfRefresh = new JDEvent("SlxfRefresh");
    public readonly JDEvent RefreshStateReward = new JDEvent("RefreshStateReward");
    public readonly JDEvent OfficeCanLvUp = new JDEvent("OfficeCanLvUp");
    public readonly JDEvent StateMissionTempPointUpdate = new JDEvent("StateMissionTempPointUpdate");
    #endregion

    #region 用户

    /// <summary>
    /// Besides any outside listeners, InitListener attaches the config dictionary clearing here.
    /// Every Logout broadcast on this object therefore also empties that dictionary.
    /// </summary>
    public readonly JDEvent Logout = new JDEvent("Logout");
    public readonly JDEvent SocketReconnected = new JDEvent("SocketReconnected");

    #endregion

    /// <summary>
    /// These two events feed EnteringBattle through the listeners added in InitListener; no other
    /// code in this class reacts to them. Broadcasting one without the other leaves the flag set by
    /// the last one sent.
    /// </summary>
    public readonly JDEvent TryEnterBattle = new JDEvent("TryEnterBattle");
    public readonly JDEvent CancelEnterBattle = new JDEvent("CancelEnterBattle");
    /// <summary>
    /// Starts false and, unlike the channels around it, is not readonly. The lambdas in
    /// InitListener read this field each time they run, so if it were given a new Status object
    /// they would then set the new one.
    /// </summary>
    public Status<bool> EnteringBattle = new Status<bool>(false);

    #region 自动击杀
    public readonly JDEvent AutoKillPirateRefresh = new JDEvent("AutoKillPirateRefresh");
    #endregion

    #region 国家

    public readonly JDEvent UpdateLeagueBuild = new JDEvent("UpdateLeagueBuild");
    public readonly JDEvent UpdateStateBuild = new JDEvent("UpdateStateBuild");
    public readonly JDEvent ChiefAppoint = new JDEvent("ChiefAppoint");

    #endregion


    #region 商城

    public readonly JDEvent<int> ShopShipCoinUpdate = new JDEvent<int>("ShopShipCoinUpdate");
    /// <summary>
    /// Carries an int followed by a bool. As with every generic channel here, listeners receive
    /// them in that order.
    /// </summary>
    public readonly JDEvent<int, bool> ShopRare = new JDEvent<int, bool>("ShopRare");
    public readonly JDEvent UpdateVipShop = new JDEvent("UpdateVipShop");
    public readonly JDEvent BuyRadar = new JDEvent("BuyRadar");

    public readonly JDEvent BuyStateShop = new JDEvent("BuyStateShop");

    public readonly JDEvent UpdateStateHelpShop = new JDEvent("UpdateStateHelpShop");
    #endregion

    #region 活动
    public readonly JDEvent UpdateDailyRewardInfo = new JDEvent("UpdateDailyRewardInfo");
    public readonly JDEvent<int, bool> RemindActivity = new JDEvent<int, bool>("RemindActivity");
    public readonly JDEvent UpdateAllActivity = new JDEvent("UpdateAllActivity");
    public readonly JDEvent<int> UpdateActivityUI = new JDEvent<int>("UpdateActivityUI");
    public readonly JDEvent<int> ActivityOverdue = new JDEvent<int>("ActivityOverdue");
    public readonly JDEvent<int> UpdateActPriority = new JDEvent<int>("UpdateActPriority");
    #endregion

    #region 比奇活动

    public readonly JDEvent FissionParticleRankRemind = new JDEvent("FissionParticleRankRemind");

    public readonly JDEvent FissionParticleRankUpdate = new JDEvent("FissionParticleRankUpdate");

    public readonly JDEvent FissionParticleRankFinished = new JDEvent("FissionParticleRankFinished");

    public readonly JDEvent FissionSpaceStationUpdate = new JDEvent("FissionSpaceStationUpdate");
    public readonly JDEvent SpaceCoinRefresh = new JDEvent("SpaceCoinRefresh");

    public readonly JDEvent FissionStationMissionUpdate = new JDEvent("FissionStationMissionUpdate");

    public readonly JDEvent<int> FissionStationFilterBtnUpdate = new JDEvent<int>("FissionStationFilterBtnUpdate");

    public readonly JDEvent FissionShopUpdate = new JDEvent("FissionShopUpdate");

    public readonly JDEvent FissionShopLvUp = new JDEvent("FissionShopLvUp");

    public readonly JDEvent FissionDeviceCoinUpdate = new JDEvent("FissionDeviceCoinUpdate");
    public readonly JDEvent<int> FissionQuickInstallCanUse = new JDEvent<int>("FissionQuickInstallCanUse");
    #endregion

    #region 比奇矩阵
    public readonly JDEvent FissionMatrixUpdate = new JDEvent("FissionMatrixUpdate");
    public readonly JDEvent FissionMatrixAttrChange = new JDEvent("FissionMatrixAttrChange");
    public readonly JDEvent<int> FissionMatrixReformSlotSelect = new JDEvent<int>("FissionMatrixReformSlotSelect");

    public readonly JDEvent<int> UnEquipFissionMatrixSelect = new JDEvent<int>("UnEquipFissionMatrixSelect");


    #endregion
    #region 礼物系统

    public readonly JDEvent UpdateAllGifts = new JDEvent("UpdateAllGifts");
    public readonly JDEvent<bool> UpdateGiftEffect = new JDEvent<bool>("UpdateGiftEffect");
    public readonly JDEvent UpdateFirstChargeButton = new JDEvent("UpdateFirstChargeButton");
    public readonly JDEvent UpdateGiftPoint = new JDEvent("UpdateGiftPoint");
    public readonly JDEvent UpdateMonthCard = new JDEvent("UpdateMonthCard");
    #endregion
    #region 商店

    public readonly JDEvent SpaceSaleUpdate = new JDEvent("SpaceSaleUpdate");
    public readonly JDEvent<int> SpaceSaleItemUpdate = new JDEvent<int>("SpaceSaleItemUpdate");

    #region 战舰商店
    public readonly JDEvent ShipShopUpdate = new JDEvent("ShipShopUpdate");
    public readonly JDEvent<int> GetNewDrawPrint = new JDEvent<int>("GetNewDrawPrint");
    public readonly JDEvent DrawShipRedPointChg = new JDEvent("DrawShipRedPointChg");
    #endregion
    #region 特例归航
    public readonly JDEvent ShipSpecialUpdate = new JDEvent("ShipSpecialUpdate");
    public readonly JDEvent ShipSpecialOneUpdate = new JDEvent("ShipSpecialOneUpdate");

    #endregion

    #region 船部件商店
    public readonly JDEvent ShipPartShopUpdate = new JDEvent("ShipPartShopUpdate");
    public readonly JDEvent ShipPartShopLvChange = new JDEvent("ShipPartShopLvChange");
    #endregion
    #endregion

    #region 乱军活动
    public readonly JDEvent<P_Battle> RebelBattleEnd = new JDEvent<P_Battle>("RebelBattleEnd");
    public readonly JDEvent<P_Battle, bool> RebelBattleGetRewards = new JDEvent<P_Battle, bool>("RebelBattleGetRewards");
    public readonly JDEvent RefreshShipSection = new JDEvent("RefreshShipSection");
    public readonly JDEvent<int> GetStageReward = new JDEvent<int>("GetStageReward");
    public readonly JDEvent RefreshStageExchangeUpdateTime = new JDEvent("RefreshStageExchangeUpdateTime");
    public readonly JDEvent RebelLootUpdate = new JDEvent("RebelLootUpdate");
    #endregion

    #region 科技克隆
    public readonly JDEvent TechCloneUpdate = new JDEvent("TechCloneUpdate");

    public readonly JDEvent<P_TechCloneDetectCondition> TechCloneDetect = new JDEvent<P_TechCloneDetectCondition>("TechCloneDetect");
    #endregion

    #region 加速功能
    public readonly JDEvent<int> ProduceFreeSpeedUp = new JDEvent<int>("ProduceFreeSpeedUp");
    public readonly JDEvent<int> BuildOtherSpeedUp = new JDEvent<int>("BuildOtherSpeedUp");
    public readonly JDEvent<int> BuildVipSpeedUp = new JDEvent<int>("BuildVipSpeedUp");

    #endregion

    public readonly JDEvent OpenGoodItemEvent = new JDEvent("OpenGoodItemEvent"); //打开无条件可购买Item
    public readonly JDEvent CloseGoodItemEffect = new JDEvent("CloseGoodItemEffect");
    public readonly JDEvent BuyShopItem = new JDEvent("BuyShopItem"); //商城购买物品
    public readonly JDEvent CloseGiftItemEffect = new JDEvent("CloseGiftItemEffect"); //礼包购买红点更新

    public readonly JDEvent RemainActKr = new JDEvent("RemainActKr"); //红矩阵功能，契约星灵活动

    public readonly JDEvent<int> TranslateMsgId = new JDEvent<int>("TranslateMsgId"); //聊天模块翻译
    public readonly JDEvent<int> TranslateMsgIdFinish = new JDEvent<int>("TranslateMsgIdFinish"); //翻译完成
    public readonly JDEvent TransFinish = new JDEvent("TransFinish"); //翻译完成

    #region 2048采矿矩阵
    public readonly JDEvent MeetingMissionFresh = new JDEvent("MeetingMissionFresh");
    public readonly JDEvent<int> MineShipRefresh = new JDEvent<int>("MineShipRefresh");
    public readonly JDEvent MineSlotUnlock = new JDEvent("MineSlotUnlock");
    public readonly JDEvent RefreshExploreShipStatus = new JDEvent("RefreshExploreShipStatus");
    //船坞维修
    public readonly JDEvent RepairShipRefresh = new JDEvent("RepairShipRefresh");

    #endregion

    #region 联合出击
    public readonly JDEvent ExplDispatchChange = new JDEvent("ExplDispatchChange");

    #region 解构赏金
    public readonly JDEvent BHBattleStatusChange = new JDEvent("BHBattleStatusChange");
    public readonly JDEvent BHBattleOnPushState = new JDEvent("BHBattleOnPushState");
    public readonly JDEvent BHGoldGet = new JDEvent("BHGoldGet");

    #endregion


    #endregion

    #region 2072节日活动
    public readonly JDEvent Act2072MissionUpdate = new JDEvent("Act2072MissionUpdate");
    public readonly JDEvent Act2072PlanetRotten = new JDEvent("Act2072PlanetRotten");

    #endregion

    #region 【2075-2076-2077】赏金猎人
    public readonly JDEvent<int> UnlockCaptain = new JDEvent<int>("UnlockCaptain");
    public readonly JDEvent<int> UpgradeCaptainQua = new JDEvent<int>("UpgradeCaptainQua");
    public readonly JDEvent<int, int> CaptatinLvUp = new JDEvent<int, int>("CaptatinLvUp");
    public readonly JDEvent CaptatinMatchChange = new JDEvent("CaptatinMatchChange");
    public readonly JDEvent CaptainTrainCountRefresh = new JDEvent("CaptainTrainCountRefresh");
    public readonly JDEvent CaptCatchedStatusChange = new JDEvent("CaptCatchedStatusChange");
    public readonly JDEvent CaptBailStatusChange = new JDEvent("CaptBailStatusChange");
    public readonly JDEvent CaptainTrain = new JDEvent("CaptainTrain");
    public readonly JDEvent CaptainBreakTrain = new JDEvent("CaptainBreakTrain");
    public readonly JDEvent<int> CaptainSyncTrain = new JDEvent<int>("CaptainSyncTrain");
    public readonly JDEvent<int> CaptainExpUpdate = new JDEvent<int>("CaptainExpUpdate");
    public readonly JDEvent CaptPrisonStatusChange = new JDEvent("CaptPrisonStatusChange");
    public readonly JDEvent WarningTowerRefresh = new JDEvent("WarningTowerRefresh");
    public readonly JDEvent CaptainGroupUpdate = new JDEvent("CaptainGroupUpdate");
    public readonly JDEvent FemaleCaptUpdate = new JDEvent("FemaleCaptUpdate");
    public readonly JDEvent SpaceTunnelRefresh = new JDEvent("SpaceTunnelRefresh");
    public readonly JDEvent CaptEquipRefresh = new JDEvent("CaptEquipRefresh");
    public readonly JDEvent<int, int> CaptEquipChange = new JDEvent<int, int>("CaptEquipChange");
    #endregion

    #region 个人国家
    public readonly JDEvent StateWarDetail = new JDEvent("StateWarDetail");
    public readonly JDEvent StateWarList = new JDEvent("StateWarList");
    public readonly JDEvent StateGiftList = new JDEvent("StateGiftList");
    public readonly JDEvent<int> CommandTalentPageChange = new JDEvent<int>("CommandTalentPageChange");
    public readonly JDEvent CommandTalentShipAttrChange = new JDEvent("CommandTalentShipAttrChange");
    public readonly JDEvent RefreshStateHelpOtherInfo = new JDEvent("RefreshStateHelpOtherInfo");
    public readonly JDEvent RefreshStateHelpMyInfo = new JDEvent("RefreshStateHelpMyInfo");
    #endregion
    #region 图标解锁
    public readonly JDEvent<int> OnIconUnlock = new JDEvent<int>("OnIconUnlock");
    #endregion
    #region 船骸改装活动
    public readonly JDEvent UpdateWreckage = new JDEvent("UpdateWreckage");
    public readonly JDEvent WreckageReform = new JDEvent("WreckageReform");

    #endregion

    public readonly JDEvent<int> GetNewFunc = new JDEvent<int>("GetNewFunc");

    public readonly JDEvent<bool> MilepostUpdate = new JDEvent<bool>("MilepostUpdate");

    public readonly JDEvent LeagueChange = new JDEvent("LeagueChange");
    public readonly JDEvent ActiveLeaveLeague = new JDEvent("ActiveLeaveLeague");
    public readonly JDEvent UpdateChief = new JDEvent("UpdateChief");
    public readonly JDEvent UpdateLeagueMemberInfo = new JDEvent("UpdateLeagueMemberInfo");
    public readonly JDEvent LeaguePromotion = new JDEvent("LeaguePromotion");
    public readonly JDEvent UpdateNewApproval = new JDEvent("UpdateNewApproval");
    public readonly JDEvent UpdateLeagueInfo = new JDEvent("UpdateLeagueInfo");
    public readonly JDEvent UpdateStateIno = new JDEvent("UpdateStateIno");
    public readonly JDEvent SeasonInfoUpdated = new JDEvent("SeasonInfoUpdated");

    #region 残骸

    public readonly JDEvent RemainsUpdate = new JDEvent("RemainsUpdate");

    public readonly JDEvent RemainsNewAdd = new JDEvent("RemainsNewAdd");

    public readonly JDEvent<int> RemainLvUp = new JDEvent<int>("RemainLvUp");

    public readonly JDEvent RemainPartsUpdate = new JDEvent("RemainPartsUpdate");

    public readonly JDEvent RemainExpItemUpdate = new JDEvent("RemainExpItemUpdate");

    public readonly JDEvent UnblockChatUid = new JDEvent("UnblockChatUid");

    public readonly JDEvent BlockChatUid = new JDEvent("BlockChatUid");

    public readonly JDEvent<int, P_UseRemain> RemainsUse = new JDEvent<int, P_UseRemain>("RemainsUse");

    public readonly JDEvent RemainsBuffChange = new JDEvent("RemainsBuffChange");

    public readonly JDEvent RemainsAttrChange = new JDEvent("RemainsAttrChange");

    public readonly JDEvent RemainsAttrInBuffChange = new JDEvent("RemainsAttrInBuffChange");

    #endregion
    public readonly JDEvent UpdatePlayerInfo = new JDEvent("UpdatePlayerInfo");
    #region 残骸商店
    public readonly JDEvent RemainsShopChange = new JDEvent("RemainsShopChange");

    public readonly JDEvent RemainsShopPeriodChange = new JDEvent("RemainsShopPeriodChange");

    #endregion
    public readonly JDEvent ProtectTimeChange = new JDEvent("ProtectTimeChange");
    public readonly JDEvent<int, int> SpecialAttackReady = new JDEvent<int, int>("SpecialAttackReady");
    public readonly JDEvent FleetOrderChange = new JDEvent("FleetOrderChange");

    public readonly JDEvent<int> ClickGuideBtn = new JDEvent<int>("ClickGuideBtn"); //新手指引点击按钮

    public readonly JDEvent SaveLockChange = new JDEvent("SaveLockChange");

    public readonly JDEvent SaveLockResetSuccess = new JDEvent("SaveLockResetSuccess");

    public readonly JDEvent UpdateServerLeagueList = new JDEvent("UpdateServerLeagueList");

    public readonly JDEvent CloseAllLeagueDialog = new JDEvent("CloseAllLeagueDialog");

    public readonly JDEvent LeagueMissionUpdate = new JDEvent("LeagueMissionUpdate");
    public readonly JDEvent UpdateSuperValueGiftPackage = new JDEvent("UpdateSuperValueGiftPackage");
    public readonly JDEvent<int> UpdateOverviewMission = new JDEvent<int>("UpdateOverviewMission");
    public readonly JDEvent RefreshAllStrategyArm = new JDEvent("RefreshAllStrategyArm");

    #region 星际旅行
    public readonly JDEvent StarTravelUpdate = new JDEvent("StarTravelUpdate");
    public readonly JDEvent StarTravelMoveToNext = new JDEvent("StarTravelMoveToNext");
    public readonly JDEvent StarTravelStoreUpdate = new JDEvent("StarTravelStoreUpdate");

    #endregion

    public readonly JDEvent<int> ServerRefreshHour = new JDEvent<int>("ServerRefreshHour");
    public readonly JDEvent UpdateOdyssey = new JDEvent("UpdateOdyssey");
    public readonly JDEvent FirstChargeUpdate = new JDEvent("FirstChargeUpdate");
    #region 海盗记录
    public readonly JDEvent PirateRecordReadStatusUpdate = new JDEvent("PirateRecordReadStatusUpdate");
    public readonly JDEvent<string> GetPirateRewards = new JDEvent<string>("GetPirateRewards");
    #endregion
    public readonly JDEvent CompassEffectUpdate = new JDEvent("CompassEffectUpdate");

    /// <summary>
    /// Not readonly, unlike most channels here, so the field can be given a new object. A listener
    /// attached before that would stay on the old object and stop receiving broadcasts sent through
    /// the field.
    /// </summary>
    public JDEvent<int> ChapterFinish = new JDEvent<int>("ChapterFinish");

    public readonly JDEvent BaseRebuildCountUpdate = new JDEvent("BaseRebuildCountUpdate");

    public readonly JDEvent RefreshResWellTab = new JDEvent("RefreshResWellTab");

    public readonly JDEvent RefreshFlightRebelRedPoint = new JDEvent("RefreshFlightRebelRedPoint");

    #region 逃跑乱军 FlightRebel
    public readonly JDEvent FlightRebelInit = new JDEvent("FlightRebelInit");
    #endregion
    
    #region 舰队矩阵
    public readonly JDEvent UpdateMatrixPlan = new JDEvent("UpdateMatrixPlan");
    #endregion

    #region 半年赏

    public readonly JDEvent StellarBCardNumChange = new JDEvent("StellarBCardNumChange");

    public readonly JDEvent StellarBPointChange = new JDEvent("StellarBPointChange");

    #endregion

    /// <summary>
    /// These three are also not readonly, so the replacement rule noted for ChapterFinish applies
    /// to each of them as well.
    /// </summary>
    public JDEvent PlanetContendTeamRefresh = new JDEvent("PlanetContendTeamRefresh");
    public JDEvent<P_Contend_BattleReport> PlanetContendBattleReport = new JDEvent<P_Contend_BattleReport>("PlanetContendBattleReport");
    public JDEvent<int> PlanetContendWarSituationUpdate = new JDEvent<int>("PlanetContendWarSituationUpdate");

    #region 紧急任务
    public readonly JDEvent FleetExploreRefreshShip = new JDEvent("FleetExploreRefreshShip");
    public readonly JDEvent EmergencyTaskStatusChange = new JDEvent("EmergencyTaskStatusChange");
    public readonly JDEvent RefreshIntelligenceShipLightColor = new JDEvent("RefreshIntelligenceShipLightColor");
    /// <summary>
    /// The constructor receives ChipNumChange rather than the field name ChangeEmergencyChipNum, so
    /// the channel's own name and the field name differ.
    /// </summary>
    public readonly JDEvent ChangeEmergencyChipNum = new JDEvent("ChipNumChange");
    public readonly JDEvent YardFreeRepairChange = new JDEvent("YardFreeRepairChange");            //刷新船坞免费秒修状态
    #endregion

    public readonly JDEvent UpdateStellarBuilding= new JDEvent("UpdateStellarBuilding");

    public readonly JDEvent ShareFleetSuccess = new JDEvent("ShareFleetSuccess");
    public readonly JDEvent DailyShipExpExchangeTimesChange = new JDEvent("DailyShipExpExchangeTimesChange");

    #region 角斗场

    public readonly JDEvent LuckDrawUpdate = new JDEvent("LuckDrawUpdate");

    public readonly JDEvent LuckDrawRemind = new JDEvent("LuckDrawRemind");										//通知卡池

    public readonly JDEvent<int> LuckDrawGetItem = new JDEvent<int>("LuckDrawGetItem");						//抽奖中奖

    public readonly JDEvent PreLuckDrawUpdate = new JDEvent("PreLuckDrawUpdate");						//卡池预览

    public readonly JDEvent EntrustShopUpdate = new JDEvent("EntrustShopUpdate");						//兑换商店

    #region 角斗卡
    public readonly JDEvent CompassUpdate = new JDEvent("CompassUpdate");

    public readonly JDEvent<int> CompassUpdateUi = new JDEvent<int>("CompassUpdateUi");

    /// <summary>
    /// The first argument is a BaseType value and the second an int. A handler typed the other way
    /// round cannot be attached.
    /// </summary>
    public readonly JDEvent<BaseType, int> CompassBaseChange = new JDEvent<BaseType, int>("CompassBaseChange");

    public readonly JDEvent<int> RefreshWormHoleCard = new JDEvent<int>("RefreshWormHoleCard");

    public readonly JDEvent RefreshWormHole = new JDEvent("RefreshWormHole");

    #endregion

    #endregion

    #region 补充兵力
    public readonly JDEvent AdditionalTroops = new JDEvent("AdditionalTroops");
    #endregion

    #region 大富翁
    public readonly JDEvent<int> Act2095Refresh = new JDEvent<int>("Act2095Refresh");
    #endregion

    #region 航母收集
    public readonly JDEvent ShipCollectUpdate = new JDEvent("ShipCollectUpdate");
    public readonly JDEvent<int, _ShipCollectModel> ShipCollectAddPoint = new JDEvent<int, _ShipCollectModel>("ShipCollectAddPoint");
    #endregion

    #region 立体船坞
    public readonly JDEvent RefreshDockReformRewardTip = new JDEvent("RefreshDockReformRewardTip");

    public readonly JDEvent Act2106MissionStatusUpdate = new JDEvent("Act2106MissionStatusUpdate");
    public readonly JDEvent Act2106MissionUpdate = new JDEvent("Act2106MissionUpdate");

    #endregion

    #region 天象、暗星船队活动
    public readonly JDEvent Act2081MissionListUpdate = new JDEvent("Act2081MissionListUpdate");
    public readonly JDEvent Act2081ExchangeListUpdate = new JDEvent("Act2081ExchangeListUpdate");
    public readonly JDEvent Act2081SupportArmListUpdate = new JDEvent("Act2081SupportArmListUpdate");
    public readonly JDEvent Act2081ActActionPointUpdate = new JDEvent("Act2081ActActionPointUpdate");

    #endregion

    #region 船队晶片
    public readonly JDEvent FleetChipUpdate = new JDEvent("FleetChipUpdate");

    /// <summary>
    /// The int comes first and the P_FleetChipInfo second. ChipChangeItemSelect below passes the
    /// chip object alone, so handlers for the two channels cannot be shared.
    /// </summary>
    public readonly JDEvent<int, P_FleetChipInfo> FleetChipGradeUp = new JDEvent<int, P_FleetChipInfo>("FleetChipGradeUp");

    public readonly JDEvent<P_FleetChipInfo> ChipChangeItemSelect = new JDEvent<P_FleetChipInfo>("ChipChangeItemSelect");

    public readonly JDEvent<int[]> ChipBreakItemSelect = new JDEvent<int[]>("ChipBreakItemSelect");

    #endregion

    #region 船队战旗
    public readonly JDEvent FleetFrameUpdate = new JDEvent("FleetFrameUpdate");
    #endregion

    #region 2108星海航迹
    public readonly JDEvent RefreshStarSea = new JDEvent("RefreshStarSea");

    public readonly JDEvent RefreshStarSeaParticleNum = new JDEvent("RefreshStarSeaParticleNum");

    public readonly JDEvent RefreshStarSeaRedPoint = new JDEvent("RefreshStarSeaRedPoint");
    public readonly JDEvent Update2108Module = new JDEvent("Update2108Module");
    public readonly JDEvent Update2108Mission = new JDEvent("Update2108Mission");
    public readonly JDEvent Update2108Teams = new JDEvent("Update2108Teams");
    public readonly JDEvent<int> Update2108StarGateLink = new JDEvent<int>("Update2108StarGateLink");
    public readonly JDEvent Update2108War = new JDEvent("Update2108War");
    public readonly JDEvent Update2108WarDetail = new JDEvent("Update2108WarDetail");
    public readonly JDEvent Update2108CircleRuins = new JDEvent("Update2108CircleRuins");

    #endregion

    #region 2109小绿本
    public readonly JDEvent Update2109KeyNum = new JDEvent("Update2109KeyNum");

    public readonly JDEvent Get2109WeekRewards = new JDEvent("Get2109WeekRewards");

    public readonly JDEvent Update2109KeyBase = new JDEvent("Update2109KeyBase");

    #endregion

    #region 学院
    public readonly JDEvent DepartmentUpdate = new JDEvent("DepartmentUpdate");
    public readonly JDEvent<int> DepartmentNewRoundStart = new JDEvent<int>("DepartmentNewRoundStart");
    #endregion

    #region 战术研究

    public readonly JDEvent SupportSkillUpdate = new JDEvent("SupportSkillUpdate");

    public readonly JDEvent RefreshTacticStudyInfo = new JDEvent("RefreshTacticStudyInfo");

    public readonly JDEvent RefreshGloryInfo = new JDEvent("RefreshGloryInfo");

    public readonly JDEvent UpdateRemainLinks = new JDEvent("UpdateRemainLinks");


    #endregion

    #region 2110欢迎回来活动
    public readonly JDEvent Update2110ActInfo = new JDEvent("Update2110ActInfo");
		#endregion

		#region 2111星海战争
		public readonly JDEvent Update2111BattleInfo = new JDEvent("Update2111BattleInfo");
    public readonly JDEvent UpdateWarShop = new JDEvent("UpdateWarShop");
    public readonly JDEvent UpdateBuyInWarShop = new JDEvent("UpdateBuyInWarShop");
    #endregion

    #region 2111战役舰队

    public readonly JDEvent UpdateFleetCombat = new JDEvent("UpdateFleetCombat");

    public readonly JDEvent UpdateCombatMission = new JDEvent("UpdateCombatMission");

    public readonly JDEvent<int> SelectStarSeaSectChipOutput = new JDEvent<int>("SelectStarSeaSectChipOutput");

    public readonly JDEvent UpdateStarSeaSectChipOutput = new JDEvent("UpdateStarSeaSectChipOutput");
    #endregion

    #region 2111鎏金星图

    public readonly JDEvent<int> UpdateGilding = new JDEvent<int>("UpdateGilding");

    public readonly JDEvent<int> SelectGilding = new JDEvent<int>("SelectGilding");

    /// <summary>
    /// Carries a whole int array rather than one int like SelectGilding above, so a listener gets
    /// every selected entry in a single call.
    /// </summary>
    public readonly JDEvent<int[]> SelectFusionGildings = new JDEvent<int[]>("SelectFusionGildings");

    public readonly JDEvent FusionGildingsFinish = new JDEvent("FusionGildingsFinish");
    #endregion

    #region 2112春节活动
    public readonly JDEvent Update2112Info = new JDEvent("Update2112Info");
    public readonly JDEvent<int> Act2112TeamCancel = new JDEvent<int>("Act2112TeamCancel");
    public readonly JDEvent<int> Act2112TeamFinish = new JDEvent<int>("Act2112TeamFinish");
    #endregion

    #region 2114新春活动
    public readonly JDEvent Act2114Draw = new JDEvent("Act2114Draw");
    public readonly JDEvent Act2114BuyShop = new JDEvent("Act2114BuyShop");
    public readonly JDEvent Act2114BuyGift = new JDEvent("Act2114BuyGift");
    #endregion

    #region 2115鎏金星图

    public readonly JDEvent<int> Act2115Draw = new JDEvent<int>("Act2115Draw");
        public readonly JDEvent Act2115BuyShop = new JDEvent("Act2115BuyShop");
        public readonly JDEvent Act2115BuyGift = new JDEvent("Act2115BuyGift");
        #endregion
        public readonly JDEvent Act2071BuyShop = new JDEvent("Act2071BuyShop");
        /// <summary>
        /// Catch-all channel for server pushes. OnPush broadcasts here for every message before
        /// trying the opcode-specific channel, so a listener here sees all opcodes, including ones
        /// nobody registered for.
        /// </summary>
        public readonly JDEvent<int, string> Push = new JDEvent<int, string>("Push");
        /// <summary>
        /// Per-opcode channels keyed by opcode. AddPushListener creates them on first use, and
        /// nothing in this class removes them, even after RemovePushListener has taken away a
        /// listener.
        /// </summary>
        private readonly Dictionary<int, JDEvent<int, string>> _pushEventMap = new Dictionary<int, JDEvent<int, string>>();
    /// <summary>
    /// Sends each message to Push first and then to the opcode's own channel, if one exists. Both
    /// broadcasts sit in one try, so an exception from a Push listener also stops the per-opcode
    /// broadcast for that message.
    /// </summary>
    public void OnPush(int opcode, string data)
    {
      try
      {
        Push.Broadcast(opcode, data);
        // An opcode with no entry reaches only Push listeners. Opcodes are exact int keys, so a
        // push for opcode 7 never reaches a channel registered under 70.
        if (_pushEventMap.ContainsKey(opcode))
        {
          _pushEventMap[opcode].Broadcast(opcode, data);
        }
      }
      catch (Exception e)
      {
        // The alert text quotes at most the first 300 characters of the data. A 1000-character
        // message gives characters 0 to 299, while a 50-character one is quoted whole, because Min
        // keeps the length within the string.
        string desc = $"Opcode={opcode},Data={data.Substring(0,Mathf.Min(data.Length,300))}";
        // The catch block does not rethrow. The caller of OnPush goes on after the alert call, and
        // any remaining broadcast for that message is dropped.
        e.ShowAlert(desc, true, true);
      }
    }

    /// <summary>
    /// Adds one listener for one opcode and creates that opcode's channel the first time. The
    /// listener receives the opcode as its first argument, so the same delegate can serve several
    /// opcodes and still tell them apart.
    /// </summary>
    public void AddPushListener(int opcode, Action<int, string> listener)
    {
      // TryGetValue checks and fetches in one lookup. An existing channel is reused, so earlier
      // listeners for the opcode are kept alongside the new one.
      if (!_pushEventMap.TryGetValue(opcode, out var ev))
      {
        // Per-opcode channels get an empty name string, unlike the named fields; they are reached
        // only through this map.
        ev = new JDEvent<int, string>("");
        _pushEventMap.Add(opcode, ev);
      }
      ev.AddListener(listener);
    }

    /// <summary>
    /// Null or empty input adds nothing. Each element is handled like the single-opcode overload,
    /// so an opcode listed twice, such as {5, 5}, calls AddListener twice on the same channel.
    /// </summary>
    public void AddPushListener(int[] opcodes, Action<int, string> listener)
    {
      if (opcodes == null || opcodes.Length == 0)
        return;
      for (int i = 0; i < opcodes.Length; i++)
      {
        int op = opcodes[i];
        if (!_pushEventMap.TryGetValue(op, out var ev))
        {
          ev = new JDEvent<int, string>("");
          _pushEventMap.Add(op, ev);
        }
        ev.AddListener(listener);
      }
    }

    /// <summary>
    /// An opcode that never had a channel is ignored. The channel stays in the map after the
    /// removal, so a later AddPushListener for that opcode reuses it.
    /// </summary>
    public void RemovePushListener(int opcode, Action<int, string> listener)
    {
      if (_pushEventMap.TryGetValue(opcode, out var ev))
        ev.RemoveListener(listener);
    }

    /// <summary>
    /// Mirrors the array form of AddPushListener. Null or empty input does nothing, and each listed
    /// opcode that has a channel gets one RemoveListener call, so passing the array used in an add
    /// reaches every channel that add touched.
    /// </summary>
    public void RemovePushListener(int[] opcodes, Action<int, string> listener)
    {
      if (opcodes == null || opcodes.Length == 0)
        return;
      for (int i = 0; i < opcodes.Length; i++)
      {
        int op = opcodes[i];
        if (_pushEventMap.TryGetValue(op, out var ev))
          ev.RemoveListener(listener);
      }
    }

    /// <summary>
    /// Meant to be called repeatedly by an outside loop. It drives UpdatePlayerItem and
    /// UpdatePlayerItemCD and nothing else.
    /// </summary>
    public void CoroutineUpdate()
    {
      // UpdatePlayerItem is advanced before UpdatePlayerItemCD on every call; swapping these lines
      // changes which of the two goes first within one call.
      UpdatePlayerItem.Update();
      UpdatePlayerItemCD.Update();
    }

    /// <summary>
    /// Only the static reference is cleared. The old object, its channels and its listeners remain
    /// for any code still holding them. The next Instance read builds a new object, runs
    /// InitListener again and starts with an empty _pushEventMap, so AddPushListener registrations
    /// made on the old object do not carry over.
    /// </summary>
    public static void Destroy()
    {
      _instance = null;
    }
  }
