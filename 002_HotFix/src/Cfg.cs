/*
 * Holds every configuration table the C# side reads, as static data holders that other code reads
 * by field or property. Most holders are created when the class is first touched and filled by
 * DoInit in one fixed pass over a single DataBase connection. The activity holders instead load on
 * the first read of their property, each opening and closing its own connection. InitAsync loads
 * the captain tables on the calling thread, then runs Init on a background thread. Init records
 * any failure for CheckException and marks loading finished whether or not it failed.
 */
using System;
using System.Threading;
using LitJson;

public class Cfg
{
    /// <summary>
    /// Set true only in Init's finally block, so it becomes true after a failed load as well as a
    /// good one. Init and InitAsync return at once when it is true, so a load never runs twice.
    /// Clear refuses to run while it is false.
    /// </summary>
    public static bool HasInited { get; private set; }

    /// <summary>
    /// Like the other eagerly created fields, this holder exists as soon as the class is
    /// initialised, but it holds no table rows until DoInit reaches its Init call. Code that reads
    /// it before HasInited turns true may see it unfilled.
    /// </summary>
    public static DataEquip Equip = new DataEquip();
    /// <summary>
    /// Filled from two tables: enhancement rows keyed by hid and tag rows keyed by tag.
    /// </summary>
    public static DataEquipEnhance EquipEnhance = new DataEquipEnhance();

    /// <summary>
    /// Item, ItemUse, ItemBuff and ShopItem are all keyed by itemid, so one item id looks up the
    /// matching row in each of the four holders.
    /// </summary>
    public static DataItem Item = new DataItem();
    public static DataItemUse ItemUse = new DataItemUse();
    public static DataItemBuff ItemBuff = new DataItemBuff();
    public static DataShopItem ShopItem = new DataShopItem();

    /// <summary>
    /// Vip and MonthPrivilege share the DataVipPrivilege type but are separate instances. DoInit
    /// fills Vip from the cfg_lv_shop list.
    /// </summary>
    public static DataVipPrivilege Vip = new DataVipPrivilege();
    /// <summary>
    /// Filled from the cfg_lv_radar_shop list, kept in table order rather than keyed.
    /// </summary>
    public static DataLvRadarShop RadarShopLv = new DataLvRadarShop();

    public static DataTalent Talent = new DataTalent();

    /// <summary>
    /// Dungeon rows are keyed by mid and dungeon monster rows by ship_id, so a lookup needs the
    /// right key for each table.
    /// </summary>
    public static DataRebel Rebel = new DataRebel();

    /// <summary>
    /// Filled from six tables in one call. These include the cfg_captain_ship list, which DoInit
    /// reads again separately for CaptainShip.
    /// </summary>
    public static DataShip Ship = new DataShip();

    public static DataBuilding Building = new DataBuilding();
    public static DataShipYard ShipYard = new DataShipYard();

    public static DataSoldier Soldier = new DataSoldier();
    /// <summary>
    /// Receives both the normal and the gold barracks level lists together in one Init call.
    /// </summary>
    public static DataRobotFactory RobotFactory = new DataRobotFactory();
    public static DataRobotUpgrade RobotFactoryUpgrade = new DataRobotUpgrade();

    public static DataWarehouse Warehouse = new DataWarehouse();

    public static DataResWell ResWell = new DataResWell();

    public static DataResBuilding ResBuilding = new DataResBuilding();

    public static DataTech Tech = new DataTech();

    /// <summary>
    /// Holds workshop rows keyed by team_type, not by a row id.
    /// </summary>
    public static DataWorkShop Mat = new DataWorkShop();

    public static DataVipShop VipShop = new DataVipShop();

    public static DataShipEquip ShipEquip = new DataShipEquip();

    public static DataOffice Office = new DataOffice();
    /// <summary>
    /// Level rows keyed by role_lv, so lookups take a level value.
    /// </summary>
    public static DataRole Role = new DataRole();

    public static DataSkill Skill = new DataSkill();

    public static DataMail Mail = new DataMail();

    public static DataMission Mission = new DataMission();
    public static DataChapter Chapter = new DataChapter();

    public static DataStateMission StateMission = new DataStateMission();
    public static DataSlxf Slxf = new DataSlxf();

    /// <summary>
    /// First holder DoInit fills. It takes six tables, including prosperity tables keyed by lv and
    /// by bcount.
    /// </summary>
    public static DataState State = new DataState();
    public static DataStateReward StateReward = new DataStateReward();

    public static DataCastleName CastleName = new DataCastleName();

    public static DataLegendPirate LegendPirate = new DataLegendPirate();

    public static DataIconOpen IconOpen = new DataIconOpen();

    public static DataItemWay ItemWay = new DataItemWay();
    public static DataItemGet ItemGet = new DataItemGet();
    public static DataItemPath ItemPath = new DataItemPath();

    public static DataConversation Conversation = new DataConversation();

    public static DataVipPrivilege MonthPrivilege = new DataVipPrivilege();

    /// <summary>
    /// One of the two holders keyed by a string rather than an int; the other is FuncAttr.
    /// </summary>
    public static DataTechClone ShipTechClone = new DataTechClone();

    public static DataRadar Radar = new DataRadar();
    public static DataRadarAttribute RadarAttribute = new DataRadarAttribute();
    public static DataCaptEquip CaptEquip = new DataCaptEquip();
    public static DataRadarLvUp RadarLvUp = new DataRadarLvUp();

    public static DataRadarShop RadarShop = new DataRadarShop();

    public static DataAct Act = new DataAct();

    public static DataGift Gift = new DataGift();
    public static DataGiftGoal GiftGoal = new DataGiftGoal();

    public static DataShipDisplay ShipDisplay = new DataShipDisplay();

    public static DataShipUnlock ShipUnlock = new DataShipUnlock();

    public static DataPayment Payment = new DataPayment();

    public static DataChiefRights ChiefRights = new DataChiefRights();

    public static DataFarmRes FarmRes = new DataFarmRes();

    public static DataWorldMissionDetail WorldMissionDetail = new DataWorldMissionDetail();

    public static DataHelp Help = new DataHelp();

    public static DataLang Lang = new DataLang();

    public static DataThroneCmd ThroneCmd = new DataThroneCmd();

    public static DataThroneHall ThroneHall = new DataThroneHall();

    public static DataBuffKeyword BuffKeyword = new DataBuffKeyword();

    public static DataTalkLimit TalkLimit = new DataTalkLimit();

    /// <summary>
    /// The only holder filled by PreInitSync, so it is loaded on the thread that calls InitAsync,
    /// before the background load starts.
    /// </summary>
    public static DataCaptain Captain = new DataCaptain();

    /// <summary>
    /// Stays null until the first read of Act2060. After that it caches the loaded instance for all
    /// later reads.
    /// </summary>
    private static DataActivity2060 _act2060;

    /// <summary>
    /// The first read creates the holder, opens a connection, loads the box table keyed by tid,
    /// closes the connection and caches the result. Later reads return the cached object without
    /// touching the database. This runs on whichever thread reads the property and does not depend
    /// on Init or HasInited. The instance is stored in the field before its Init call runs.
    /// </summary>
    public static DataActivity2060 Act2060
    {
        get
        {
            if (_act2060 == null)
            {
                _act2060 = new DataActivity2060();
                DataBase.Connect();
                _act2060.Init(DataBase.TableAsDictionary<int, cfg_act_2060_box>(v => v.tid));
                DataBase.Close();
            }
            return _act2060;
        }
    }

    /// <summary>
    /// Backing field for Act2059; null until the first read of the property.
    /// </summary>
    private static DataActivity2059 _act2059;

    public static DataActivity2059 Act2059
    {
        get
        {
            if (_act2059 == null)
            {
                _act2059 = new DataActivity2059();
                DataBase.Connect();
                // The exchange table comes first and the lottery table second, both keyed by id,
                // and that argument order must match Init's parameter order.
                _act2059.Init(DataBase.TableAsDictionary<int, cfg_act_2059_exchange>(v => v.id),
                    DataBase.TableAsDictionary<int, cfg_act_2059_lottery>(v => v.id));
                DataBase.Close();
            }
            return _act2059;
        }
    }

    public static DataBuildingFunc BuildingFunc = new DataBuildingFunc();

    public static DataWarningTower WarningTower = new DataWarningTower();

    public static DataWreckage Wreckage = new DataWreckage();

    public static DataShipDock ShipDock = new DataShipDock();

    public static DataShipDockExpansion ShipDockExpansion = new DataShipDockExpansion();

    public static DataAllBuff Buff = new DataAllBuff();

    public static DataFakeHelp FakeHelp = new DataFakeHelp();

    public static DataMilepost Milepost = new DataMilepost();


    /// <summary>
    /// Backing field for Activity2071; null until first read.
    /// </summary>
    private static DataActivity2071 _activity2071;

    public static DataActivity2071 Activity2071
    {
        get
        {
            if (_activity2071 == null)
            {
                _activity2071 = new DataActivity2071();
                DataBase.Connect();
                // The shop table is passed as a list, so its rows keep the order the read returns
                // them in.
                _activity2071.Init(DataBase.TableAsList<cfg_act_2071_shop>());
                DataBase.Close();
            }
            return _activity2071;
        }
    }

    private static DataActivity2072 _activity2072;

    public static DataActivity2072 Activity2072
    {
        get
        {
            if (_activity2072 == null)
            {
                _activity2072 = new DataActivity2072();
                DataBase.Connect();
                // Despite the activity name, this reads the world boss challenge mission table,
                // keyed by tid.
                _activity2072.Init(DataBase.TableAsDictionary<int, cfg_world_boss_challenge_mission>(v => v.tid));
                DataBase.Close();
            }
            return _activity2072;
        }
    }

    public static DataRemains Remains = new DataRemains();

    public static DataRemainShop RemainShop = new DataRemainShop();

    private static DataAct20001Shop _act20001Shop;

    public static DataAct20001Shop Act20001Shop
    {
        get
        {
            if (_act20001Shop == null)
            {
                _act20001Shop = new DataAct20001Shop();
                DataBase.Connect();
                // Shop rows are passed as a list, not a keyed dictionary.
                _act20001Shop.Init(DataBase.TableAsList<cfg_act_20001_shop>());
                DataBase.Close();
            }
            return _act20001Shop;
        }
    }

    private static DataXksrShop _xksrShop;

    public static DataXksrShop XksrShop
    {
        get
        {
            if (_xksrShop == null)
            {
                _xksrShop = new DataXksrShop();
                DataBase.Connect();
                // Shop rows are keyed by id.
                _xksrShop.Init(DataBase.TableAsDictionary<int, cfg_act_xksr_shop>(v => v.id));
                DataBase.Close();
            }
            return _xksrShop;
        }
    }

    public static DataFuncAttr FuncAttr = new DataFuncAttr();

    public static DataCaptSect CaptSect = new DataCaptSect();

    public static DataCaptainGroup CaptainGroup = new DataCaptainGroup();

    public static DataCaptainGroupSkill CaptainGroupSkill = new DataCaptainGroupSkill();

    public static DataStrategyWeapon StrategyWeapon = new DataStrategyWeapon();

    public static DataStarTravel StarTravel = new DataStarTravel();

    private static DataActivity2003 _activity2003;

    public static DataActivity2003 Activity2003
    {
        get
        {
            if (_activity2003 == null)
            {
                _activity2003 = new DataActivity2003();
                DataBase.Connect();
                // Two tables: activity rows keyed by tid and reward rows keyed by id.
                _activity2003.Init(DataBase.TableAsDictionary<int, cfg_act_2003>(v => v.tid),
                    DataBase.TableAsDictionary<int, cfg_act_2003_reward>(v => v.id));
                DataBase.Close();
            }
            return _activity2003;
        }
    }

    public static DataOdysseyPrize OdysseyPrize = new DataOdysseyPrize();

    public static DataParticleM ParticleMAttr = new DataParticleM();

    public static DataMatrixPlanGift MatrixPlanGift = new DataMatrixPlanGift();

    public static DataMatrixPlanPrize MatrixPlanPrize = new DataMatrixPlanPrize();

    public static DataMatrixPlanMission MatrixPlanMission = new DataMatrixPlanMission();

    public static DataWorldMonst WorldMonst = new DataWorldMonst();

    public static DataCompass Compass = new DataCompass();

    public static DataSupremacyReward SupremacyReward = new DataSupremacyReward();

    public static DataWorkShopResolve WorkShopResolve = new DataWorkShopResolve();

    public static DataStellar Stellar = new DataStellar();

    public static DataWild Wild = new DataWild();

    private static DataActivity2034 _activity2034;

    public static DataActivity2034 Activity2034
    {
        get
        {
            if (_activity2034 == null)
            {
                _activity2034 = new DataActivity2034();
                DataBase.Connect();
                // Activity rows keyed by tid.
                _activity2034.Init(DataBase.TableAsDictionary<int, cfg_act_2034>(v => v.tid));
                DataBase.Close();
            }
            return _activity2034;
        }
    }

    public static DataRebelSchedule RebelSchedule = new DataRebelSchedule();

    /// <summary>
    /// The field has the same name as its type, like DataNpcCastleOutput below. DoInit fills it
    /// from the cfg_ship_stage list.
    /// </summary>
    public static DataShipReform DataShipReform = new DataShipReform();

    public static DataFissionShop FissionShop = new DataFissionShop();
    public static DataFissionMission FissionMission = new DataFissionMission();
    public static DataFissionMatrix FissionMatrix = new DataFissionMatrix();

    public static DataCoating Coating = new DataCoating();

    public static DataCaptainShip CaptainShip = new DataCaptainShip();

    public static DataEntrustPool EntrustPool = new DataEntrustPool();

    public static DataWorldCompass WorldCompass = new DataWorldCompass();

    public static DataNpcCastleOutput DataNpcCastleOutput = new DataNpcCastleOutput();

    public static DataShipCollect ShipCollect = new DataShipCollect();

    public static DataFleetChip FleetChip = new DataFleetChip();

    public static DataSeaStarCollection SeaStarCollection = new DataSeaStarCollection();

    public static DataDepartment Department = new DataDepartment();

    public static DataStateTactic StateTactic = new DataStateTactic();

    public static DataWarShop WarShop = new DataWarShop();

    public static DataTitle Title = new DataTitle();

    public static DataFleetCombatSystem CombatSystem = new DataFleetCombatSystem();

    public static DataGilding Gilding = new DataGilding();

    public static DataMatrixPlanEx MatrixPlanEx = new DataMatrixPlanEx();

    private static DataActivity2037 _activity2037;

    public static DataActivity2037 Activity2037
    {
        get
        {
            if (_activity2037 == null)
            {
                _activity2037 = new DataActivity2037();
                DataBase.Connect();
                // Activity rows keyed by tid.
                _activity2037.Init(DataBase.TableAsDictionary<int, cfg_act_2037>(v => v.tid));
                DataBase.Close();
            }
            return _activity2037;
        }
    }

    private static DataActivity2038 _activity2038;

    public static DataActivity2038 Activity2038
    {
        get
        {
            if (_activity2038 == null)
            {
                _activity2038 = new DataActivity2038();
                DataBase.Connect();
                // Activity rows keyed by tid.
                _activity2038.Init(DataBase.TableAsDictionary<int, cfg_act_2038>(v => v.tid));
                DataBase.Close();
            }
            return _activity2038;
        }
    }

    private static DataActivity2046 _activity2046;

    public static DataActivity2046 Activity2046
    {
        get
        {
            if (_activity2046 == null)
            {
                _activity2046 = new DataActivity2046();
                DataBase.Connect();
                // Activity rows keyed by tid. The box table is loaded separately by
                // Activity2046Box, with its own connection and cache.
                _activity2046.Init(DataBase.TableAsDictionary<int, cfg_act_2046>(v => v.tid));
                DataBase.Close();
            }
            return _activity2046;
        }
    }

    private static DataActivity2046Box _activity2046Box;

    public static DataActivity2046Box Activity2046Box
    {
        get
        {
            if (_activity2046Box == null)
            {
                _activity2046Box = new DataActivity2046Box();
                DataBase.Connect();
                // Box rows keyed by id. Loading this property does not load Activity2046, and the
                // reverse is also true.
                _activity2046Box.Init(DataBase.TableAsDictionary<int, cfg_act_2046_box>(v => v.id));
                DataBase.Close();
            }
            return _activity2046Box;
        }
    }

    private static DataActivity2048 _activity2048;

    public static DataActivity2048 Activity2048
    {
        get
        {
            if (_activity2048 == null)
            {
                _activity2048 = new DataActivity2048();
                DataBase.Connect();
                // Rows keyed by id.
                _activity2048.Init(DataBase.TableAsDictionary<int, cfg_act_2048>(v => v.id));
                DataBase.Close();
            }
            return _activity2048;
        }
    }

    private static DataActivity2054 _activity2054;

    public static DataActivity2054 Activity2054
    {
        get
        {
            if (_activity2054 == null)
            {
                _activity2054 = new DataActivity2054();
                DataBase.Connect();
                // Rows keyed by id.
                _activity2054.Init(DataBase.TableAsDictionary<int, cfg_act_2054>(v => v.id));
                DataBase.Close();
            }
            return _activity2054;
        }
    }

    private static DataActivity2058 _activity2058;

    public static DataActivity2058 Activity2058
    {
        get
        {
            if (_activity2058 == null)
            {
                _activity2058 = new DataActivity2058();
                DataBase.Connect();
                // The whole table is passed as a list.
                _activity2058.Init(DataBase.TableAsList<cfg_act_2058>());
                DataBase.Close();
            }
            return _activity2058;
        }
    }

    private static DataActivity2073 _activity2073;

    public static DataActivity2073 Activity2073
    {
        get
        {
            if (_activity2073 == null)
            {
                _activity2073 = new DataActivity2073();
                DataBase.Connect();
                // Rows keyed by id.
                _activity2073.Init(DataBase.TableAsDictionary<int, cfg_act_2073>(v => v.id));
                DataBase.Close();
            }
            return _activity2073;
        }
    }

    private static DataActivity2075 _activity2075;

    public static DataActivity2075 Activity2075
    {
        get
        {
            if (_activity2075 == null)
            {
                _activity2075 = new DataActivity2075();
                DataBase.Connect();
                // The whole table is passed as a list.
                _activity2075.Init(DataBase.TableAsList<cfg_act_2075>());
                DataBase.Close();
            }
            return _activity2075;
        }
    }

    private static DataActivity2089 _activity2089;

    public static DataActivity2089 Activity2089
    {
        get
        {
            if (_activity2089 == null)
            {
                _activity2089 = new DataActivity2089();
                DataBase.Connect();
                // The main table is passed as a list, and the form table is passed keyed by id.
                _activity2089.Init(DataBase.TableAsList<cfg_act_2089>(),
                    DataBase.TableAsDictionary<int, cfg_act_2089_form>(v => v.id));
                DataBase.Close();
            }
            return _activity2089;
        }
    }

    private static DataActivity2095 _activity2095;

    public static DataActivity2095 Activity2095
    {
        get
        {
            if (_activity2095 == null)
            {
                _activity2095 = new DataActivity2095();
                DataBase.Connect();
                // Three tables: tasks keyed by tid, events keyed by e_id, and equipment passed as
                // a list.
                _activity2095.Init(DataBase.TableAsDictionary<int, cfg_act_2095_task>(v => v.tid),
                    DataBase.TableAsDictionary<int, cfg_act_2095_event>(v => v.e_id),
                    DataBase.TableAsList<cfg_act_2095_equip>());
                DataBase.Close();
            }
            return _activity2095;
        }
    }

    private static DataActivity2097 _activity2097;

    public static DataActivity2097 Activity2097
    {
        get
        {
            if (_activity2097 == null)
            {
                _activity2097 = new DataActivity2097();
                DataBase.Connect();
                // Shop rows keyed by id.
                _activity2097.Init(DataBase.TableAsDictionary<int, cfg_act_2097_shop>(v => v.id));
                DataBase.Close();
            }
            return _activity2097;
        }
    }

    private static DataAct2092 _dataAct2092;

    public static DataAct2092 Act2092
    {
        get
        {
            if (_dataAct2092 == null)
            {
                _dataAct2092 = new DataAct2092();
                DataBase.Connect();
                // Cost rows are keyed by pool_type, so each pool type maps to one cost row.
                // Exchange rows are keyed by id.
                _dataAct2092.Init(DataBase.TableAsDictionary<int, cfg_act_2092_cost>(v => v.pool_type),
                    DataBase.TableAsDictionary<int, cfg_act_2092_exchange>(v => v.id));
                DataBase.Close();
            }
            return _dataAct2092;
        }
    }

    private static DataFlightRebelShop _flightRebelShop;

    public static DataFlightRebelShop FlightRebelShop
    {
        get
        {
            if (_flightRebelShop == null)
            {
                _flightRebelShop = new DataFlightRebelShop();
                DataBase.Connect();
                // Shop rows keyed by mid and goods rows keyed by id.
                _flightRebelShop.Init(DataBase.TableAsDictionary<int, cfg_rebel_pursuit_shop>(v => v.mid),
                    DataBase.TableAsDictionary<int, cfg_rebel_pursuit_good>(v => v.id));
                DataBase.Close();
            }
            return _flightRebelShop;
        }
    }

    private static DataEmergencyTask _emergencyTask;

    public static DataEmergencyTask EmergencyTask
    {
        get
        {
            if (_emergencyTask == null)
            {
                _emergencyTask = new DataEmergencyTask();
                DataBase.Connect();
                // Loads seven tables in one connection, in the parameter order Init expects. Three
                // are keyed by id, three are passed as lists (one of them the rebel pursuit
                // monster table), and the reward table is keyed by id.
                _emergencyTask.Init(DataBase.TableAsDictionary<int, cfg_emergency>(v => v.id),
                    DataBase.TableAsDictionary<int, cfg_emergency_explore>(v => v.id),
                    DataBase.TableAsDictionary<int, cfg_emergency_space_time_shop>(v => v.id),
                    DataBase.TableAsList<cfg_rebel_pursuit_monst>(),
                    DataBase.TableAsList<cfg_emergency_urgent_task_npc_monst>(),
                    DataBase.TableAsList<cfg_emergency_lv>(),
                    DataBase.TableAsDictionary<int, cfg_emergency_urgent_task_reward>(v => v.id)
                );
                DataBase.Close();
            }
            return _emergencyTask;
        }
    }

    private static DataActivity2106 _activity2106;

    public static DataActivity2106 Activity2106
    {
        get
        {
            if (_activity2106 == null)
            {
                _activity2106 = new DataActivity2106();
                DataBase.Connect();
                // Task rows keyed by tid.
                _activity2106.Init(DataBase.TableAsDictionary<int, cfg_act_2106_task>(v => v.tid));
                DataBase.Close();
            }
            return _activity2106;
        }
    }

    private static DataActivity2081 _activity2081;

    public static DataActivity2081 Activity2081
    {
        get
        {
            if (_activity2081 == null)
            {
                _activity2081 = new DataActivity2081();
                DataBase.Connect();
                // Five tables: support arms and shop as lists, support and reward keyed by id, and
                // tasks keyed by tid.
                _activity2081.Init(DataBase.TableAsList<cfg_act_2081_support_arms>(),
                    DataBase.TableAsDictionary<int, cfg_act_2081_support>(v => v.id),
                    DataBase.TableAsDictionary<int, cfg_act_2081_reward>(v => v.id),
                    DataBase.TableAsDictionary<int, cfg_act_2081_task>(v => v.tid),
                    DataBase.TableAsList<cfg_act_2081_shop>());
                DataBase.Close();
            }
            return _activity2081;
        }
    }

    private static DataActivity2085 _activity2085;

    public static DataActivity2085 Activity2085
    {
        get
        {
            if (_activity2085 == null)
            {
                _activity2085 = new DataActivity2085();
                DataBase.Connect();
                // The shop table is passed as a list.
                _activity2085.Init(DataBase.TableAsList<cfg_act_2085_shop>());
                DataBase.Close();
            }
            return _activity2085;
        }
    }

    private static DataActivity2108 _activity2108;

    public static DataActivity2108 Activity2108
    {
        get
        {
            if (_activity2108 == null)
            {
                _activity2108 = new DataActivity2108();
                DataBase.Connect();
                // Loads thirteen tables in one connection. Only the area table (by id) and the
                // task table (by tid) are keyed; the other eleven are passed as lists. Argument
                // order must match Init.
                _activity2108.Init(DataBase.TableAsDictionary<int, cfg_act_2108_area>(v => v.id),
                    DataBase.TableAsList<cfg_act_2108_area_buff>(),
                    DataBase.TableAsList<cfg_act_2108_equip>(),
                    DataBase.TableAsList<cfg_act_2108_equip_suit>(),
                    DataBase.TableAsList<cfg_act_2108_monster>(),
                    DataBase.TableAsDictionary<int, cfg_act_2108_task>(v => v.tid),
                    DataBase.TableAsList<cfg_act_2108_reward>(),
                    DataBase.TableAsList<cfg_act_2108_point_task>(),
                    DataBase.TableAsList<cfg_act_2108_stargate_move>(),
                    DataBase.TableAsList<cfg_act_2108_equip_skill>(),
                    DataBase.TableAsList<cfg_act_2108_person_reward>(),
                    DataBase.TableAsList<cfg_act_2108_box_reward>(),
                    DataBase.TableAsList<cfg_act_2108_boss_reward>());
                DataBase.Close();
            }
            return _activity2108;
        }
    }

    private static DataActivity2109 _activity2109;

    public static DataActivity2109 Activity2109
    {
        get
        {
            if (_activity2109 == null)
            {
                _activity2109 = new DataActivity2109();
                DataBase.Connect();
                // Three tables, all passed as lists.
                _activity2109.Init(DataBase.TableAsList<cfg_act_2109_state_key_submit>(),
                    DataBase.TableAsList<cfg_2109_end_reward>(),
                    DataBase.TableAsList<cfg_act_2109_key_pool>());
                DataBase.Close();
            }
            return _activity2109;
        }
    }

    private static DataActivity2110 _activity2110;

    public static DataActivity2110 Activity2110
    {
        get
        {
            if (_activity2110 == null)
            {
                _activity2110 = new DataActivity2110();
                DataBase.Connect();
                // Boss rows keyed by id, plus two shop tables passed as lists.
                _activity2110.Init(DataBase.TableAsDictionary<int, cfg_act_2110_boss>(v => v.id),
                    DataBase.TableAsList<cfg_act_2110_shop>(),
                    DataBase.TableAsList<cfg_act_2110_tili_shop>());
                DataBase.Close();
            }
            return _activity2110;
        }
    }

    private static DataActivity2111 _activity2111;

    public static DataActivity2111 Activity2111
    {
        get
        {
            if (_activity2111 == null)
            {
                _activity2111 = new DataActivity2111();
                DataBase.Connect();
                // The single table is passed as a list.
                _activity2111.Init(DataBase.TableAsList<cfg_act_2111>());
                DataBase.Close();
            }
            return _activity2111;
        }
    }

    private static DataActivity2112 _activity2112;

    public static DataActivity2112 Activity2112
    {
        get
        {
            if (_activity2112 == null)
            {
                _activity2112 = new DataActivity2112();
                DataBase.Connect();
                // Keyed by main_lv, so a lookup takes a main level value rather than a row id.
                _activity2112.Init(DataBase.TableAsDictionary<int, cfg_act_2112_soldier_team>(v => v.main_lv));
                DataBase.Close();
            }
            return _activity2112;
        }
    }

    private static DataActivity2114 _activity2114;

    public static DataActivity2114 Activity2114
    {
        get
        {
            if (_activity2114 == null)
            {
                _activity2114 = new DataActivity2114();
                DataBase.Connect();
                // Shop and gift tables as lists, pool table keyed by id; Activity2115 uses the
                // same shape.
                _activity2114.Init(DataBase.TableAsList<cfg_act_2114_shop>(),
                    DataBase.TableAsList<cfg_act_2114_gift>(),
                    DataBase.TableAsDictionary<int, cfg_act_2114_pool>(v => v.id)
                );
                DataBase.Close();
            }
            return _activity2114;
        }
    }

    private static DataActivity2115 _activity2115;

    public static DataActivity2115 Activity2115
    {
        get
        {
            if (_activity2115 == null)
            {
                _activity2115 = new DataActivity2115();
                DataBase.Connect();
                // Same shape as Activity2114, read from the 2115 tables.
                _activity2115.Init(DataBase.TableAsList<cfg_act_2115_shop>(),
                    DataBase.TableAsList<cfg_act_2115_gift>(),
                    DataBase.TableAsDictionary<int, cfg_act_2115_pool>(v => v.id)
                );
                DataBase.Close();
            }
            return _activity2115;
        }
    }

    private static DataActivity2117 _activity2117;

    public static DataActivity2117 Activity2117
    {
        get
        {
            if (_activity2117 == null)
            {
                _activity2117 = new DataActivity2117();
                DataBase.Connect();
                // The shop table is passed as a list.
                _activity2117.Init(DataBase.TableAsList<cfg_act_2117_shop>());
                DataBase.Close();
            }
            return _activity2117;
        }
    }

    private static DataActivity2118 _activity2118;

    public static DataActivity2118 Activity2118
    {
        get
        {
            if (_activity2118 == null)
            {
                _activity2118 = new DataActivity2118();
                DataBase.Connect();
                // Four tables, all passed as lists.
                _activity2118.Init(DataBase.TableAsList<cfg_act_2118_gift>(),
                    DataBase.TableAsList<cfg_act_2118_normal_reward>(),
                    DataBase.TableAsList<cfg_act_2118_super_reward>(),
                    DataBase.TableAsList<cfg_act_2118_task>());
                DataBase.Close();
            }
            return _activity2118;
        }
    }

    /// <summary>
    /// True from InitAsync setting it until Init's finally block clears it. While it is true, a
    /// second InitAsync returns without starting another thread and Clear does nothing. A direct
    /// call to Init never sets it, but its finally still clears it.
    /// </summary>
    private static bool _isIniting;

    //初始化异步的时候的异常记录字段, 仅仅是C#层后端可见的, 前端暂时不知道
    private static Exception _exception; //这里要抛给前端

    //Cfg 为 C# 后端读取配置表的入口, 静态方法把这个类当成命名室
    public static void Init()
    {
        // Makes Init a no-op once any load has finished, whether it succeeded or failed. When Init
        // is called directly instead of through InitAsync, it runs on the caller's thread and
        // PreInitSync is not run, so Captain stays unfilled.
        if (HasInited)
        {
            return;
        }

        try
        {
            // Any exception from a table read stops the pass at that point. Holders after the
            // failing one are left as they were constructed.
            DoInit();
        }
        catch (Exception exception)
        {
            DataBase.Close(); //异常的话底层锁被锁住了, 这里关闭连接, 先解开锁
            // The exception is stored instead of rethrown, so a caller that started loading with
            // InitAsync can pick it up later through CheckException.
            _exception = exception;
        }
        finally
        {
            //别的地方会用到这两个值, 所以无论异常与否都要赋值
            HasInited = true;
            // Clearing the flag here, instead of in DoInit, means a failed load also releases the
            // InitAsync and Clear guards.
            _isIniting = false;
        }
    }

    /// <summary>
    /// Meant to be polled, usually after HasInited turns true. It rethrows a stored load failure
    /// once. For example, after one failed load the first call throws and every later call returns
    /// quietly.
    /// </summary>
    public static void CheckException()
    {
        //检测 InitAsync 是否出异常
        if (_exception != null)
        {
            // 重置异常对象, 只抛出一次
            var temp = _exception;
            // The field is cleared before the throw so the same failure is not reported twice.
            _exception = null;
            throw temp;
        }
    }

    /***
     * 把一部分数据初始化提到验证之前, 这样验证失败的时候也会有相关的数据去显示
     */
    private static void PreInitSync() //预处理, 在验证完之前有些数据是要显示出来的
    {
        // Does not open a connection itself; it reads through the connection InitAsync opened just
        // before calling it. It fills Captain from six tables, keyed by id, lv, or passed as a
        // list.
        Captain.Init(DataBase.TableAsDictionary<int, cfg_captain>(v => v.id),
            DataBase.TableAsDictionary<int, cfg_captain_story>(v => v.id),
            DataBase.TableAsDictionary<int, cfg_lv_captain_train>(v => v.lv),
            DataBase.TableAsList<cfg_captain_skill>(),
            DataBase.TableAsDictionary<int, cfg_skill_tips>(v => v.id),
            DataBase.TableAsDictionary<int, cfg_captain_temporary_card>(v => v.id)); //登陆界面现实了体验卡的信息
    }

    /// <summary>
    /// Starts the load without blocking. It returns early if loading has finished or is already
    /// running. Otherwise it marks loading as started, loads the captain tables on this thread, and
    /// hands the rest to Init on a background thread. Callers learn the outcome by polling
    /// HasInited and then calling CheckException.
    /// </summary>
    public static void InitAsync()
    {
        if (HasInited)
        {
            return;
        }

        // Stops a second call made before the background thread finishes from starting another
        // load.
        if (_isIniting)
        {
            return;
        }

        // Runs on the calling thread before the loading flag is set; nothing here reads a result
        // from it.
        GlobalUtils.IsNorvefen();

        // Set before the thread starts, so any re-entry from this point on is refused.
        _isIniting = true;

        // This connection serves PreInitSync on the calling thread. DoInit opens its own at its
        // start on the background thread.
        DataBase.Connect();

        // Because this runs synchronously, Captain is filled by the time InitAsync returns, while
        // the other holders may still be empty.
        PreInitSync(); //在数据加载之前加载出来的一些审核需要的数据

        // A background thread does not keep the process alive by itself. Init runs there, so
        // DoInit's whole table pass happens off the calling thread.
        new Thread(Init) { IsBackground = true }.Start();
    }

    /// <summary>
    /// Fills every eagerly created holder except Captain, using one connection that is closed only
    /// after the last table. If a read throws, control leaves before Close, and Init's catch block
    /// closes the connection instead.
    /// </summary>
    private static void DoInit()
    {
        // Opens the connection that every read below shares until the final Close.
        DataBase.Connect();

        //数据和数据之间有依赖关系的, 读取顺序根据依赖原则

        State.Init(DataBase.TableAsList<cfg_state_build>(),
            DataBase.TableAsList<cfg_lv_state>(),
            DataBase.TableAsDictionary<int, cfg_nation_prospers_lv>(v => v.lv),
            DataBase.TableAsList<cfg_nation_prospers_privilege>(),
            DataBase.TableAsDictionary<int, cfg_nation_prospers_lv_mission>(v => v.lv),
            DataBase.TableAsDictionary<int, cfg_nation_prospers_build>(v => v.bcount)); //国家繁荣相关(阵营任务)

        // Receives the state reward list and the rank reward list, in that order.
        StateReward.Init(DataBase.TableAsList<cfg_state_reward>()
            , DataBase.TableAsList<cfg_state_rank_reward>()); //阵营奖励

        Role.Init(DataBase.TableAsDictionary<int, cfg_lv_role>(v => v.role_lv)); //舰队升级相关

        Office.Init(DataBase.TableAsDictionary<int, cfg_lv_office>(v => v.office_lv)); //舰队司令部

        // Both shipyard level tables are keyed by lv, so the same level value indexes each of
        // them.
        ShipYard.Init(DataBase.TableAsDictionary<int, cfg_lv_yard>(v => v.lv),
            DataBase.TableAsDictionary<int, cfg_lv_yard_shield>(v => v.lv));

        Rebel.Init(DataBase.TableAsDictionary<int, cfg_rebel_dungeon>(v => v.mid),
            DataBase.TableAsDictionary<int, cfg_dungeon_monst>(v => v.ship_id),
            DataBase.TableAsDictionary<int, cfg_rebel_exchange>(v => v.id),
            DataBase.TableAsList<cfg_rebel_star_reward>(),
            DataBase.TableAsDictionary<int, cfg_rebel_power_up>(v => v.id));

        // cfg_captain_ship is passed here as a list. Further down, CaptainShip reads the same
        // table again keyed by ship_id.
        Ship.Init(
            DataBase.TableAsDictionary<int, cfg_battle_ship>(v => v.ship_id),
            DataBase.TableAsList<cfg_lv_ship>(),
            DataBase.TableAsDictionary<int, cfg_ship_qua>(v => v.qua_id),
            DataBase.TableAsDictionary<int, cfg_ship_trait>(v => v.id),
            DataBase.TableAsDictionary<int, cfg_fight>(v => v.ship_type),
            DataBase.TableAsList<cfg_captain_ship>());
        Item.Init(DataBase.TableAsDictionary<int, cfg_item>(v => v.itemid));
        ItemUse.Init(DataBase.TableAsDictionary<int, cfg_item_use>(v => v.itemid));
        ItemBuff.Init(DataBase.TableAsDictionary<int, cfg_item_buff>(v => v.itemid));
        ShopItem.Init(DataBase.TableAsDictionary<int, cfg_item_price>(v => v.itemid));
        ShipEquip.Init(DataBase.TableAsList<cfg_manufactory>());

        Vip.Init(DataBase.TableAsList<cfg_lv_shop>()); //Vip

        RadarShopLv.Init(DataBase.TableAsList<cfg_lv_radar_shop>()); //星际商店等级

        Talent.Init(DataBase.TableAsDictionary<int, cfg_talent>(v => v.id));

        // Equipment rows are passed as a list. EquipEnhance, loaded next, uses its own keyed
        // tables.
        Equip.Init(DataBase.TableAsList<cfg_equip>());
        EquipEnhance.Init(DataBase.TableAsDictionary<int, cfg_equip_enhance>(v => v.hid),
            DataBase.TableAsDictionary<int, cfg_enhance_tag>(v => v.tag));
        Radar.Init(DataBase.TableAsDictionary<int, cfg_radar>(v => v.id));
        RadarAttribute.Init(DataBase.TableAsDictionary<int, cfg_radar_attribute>(v => v.id));
        RadarLvUp.Init(DataBase.TableAsDictionary<int, cfg_radar_upgrade>(v => v.upgrade_lv));
        RadarShop.Init(DataBase.TableAsDictionary<int, cfg_radar_shop>(v => v.id));
        CaptEquip.Init(DataBase.TableAsDictionary<int, cfg_commander_equip>(v => v.id));

        // Level and description tables are passed as lists; unlock rows are keyed by building_pos.
        Building.Init(DataBase.TableAsList<cfg_lv_building>(),
            DataBase.TableAsList<cfg_lv_building_desc>(),
            DataBase.TableAsDictionary<int, cfg_building_unlock>(v => v.building_pos)); //建造相关

        Soldier.Init(DataBase.TableAsList<cfg_soldier>());
        // Both barracks lists are read into locals and passed together to RobotFactory. The
        // upgrade table is read separately for RobotFactoryUpgrade.
        var factories = DataBase.TableAsList<cfg_lv_barr>();
        var goldFactories = DataBase.TableAsList<cfg_lv_gold_barr>();
        RobotFactory.Init(factories, goldFactories);
        RobotFactoryUpgrade.Init(DataBase.TableAsList<cfg_lv_barr_upgrade>());

        Warehouse.Init(DataBase.TableAsDictionary<int, cfg_lv_store>(v => v.store_lv)); //仓库

        // Free resource rows are keyed by lv, but gold rows are keyed by id, so the two tables are
        // looked up differently.
        ResWell.Init(
            DataBase.TableAsDictionary<int, cfg_rebel_pursuit_resource_free>(v => v.lv),
            DataBase.TableAsDictionary<int, cfg_rebel_pursuit_resource_gold>(v => v.id)); //采矿井

        ResBuilding.Init(DataBase.TableAsList<cfg_lv_res>()); //资源建筑物

        Tech.Init(DataBase.TableAsDictionary<int, cfg_tech>(v => v.tid)); //科技

        // The workshop holder is the field named Mat, keyed by team_type.
        Mat.Init(DataBase.TableAsDictionary<int, cfg_work_shop>(v => v.team_type));

        VipShop.Init(DataBase.TableAsDictionary<int, cfg_vip_shop>(t => t.id)); //Vip商店

        Mail.Init(DataBase.TableAsDictionary<int, cfg_mail>(v => v.id));//邮件
        Mission.Init(DataBase.TableAsDictionary<int, cfg_mission>(v => v.tid)); //任务
        Chapter.Init(DataBase.TableAsDictionary<int, cfg_mission_chapter>(v => v.tid));
        // Two tables: missions keyed by tid and daily activity experience keyed by id.
        StateMission.Init(DataBase.TableAsDictionary<int, cfg_state_mission>(v => v.tid),
            DataBase.TableAsDictionary<int, cfg_state_mission_daily_exp>(v => v.id)); //阵营任务和它的活跃度
        Slxf.Init(DataBase.TableAsDictionary<int, cfg_slxf>(v => v.tid));

        CastleName.Init(DataBase.TableAsList<cfg_npc_castle_name>()); //星球名称

        LegendPirate.Init(DataBase.TableAsList<cfg_legend_pirate>()); //海盗王

        IconOpen.Init(DataBase.TableAsDictionary<int, cfg_icon_open>(v => v.id)); //功能解锁,开启相关

        // These three holders work as a chain: ItemWay is keyed by item id, ItemGet by source id
        // and ItemPath by pid.
        ItemWay.Init(DataBase.TableAsDictionary<int, cfg_item_way>(v => v.itemid)); //道具获取方式
        ItemGet.Init(DataBase.TableAsDictionary<int, cfg_item_get>(v => v.id)); //道具获取方式的ID和文本
        ItemPath.Init(DataBase.TableAsDictionary<int, cfg_item_path>(v => v.pid)); //道具快速到达的id和文本

        ShipDisplay.Init(DataBase.TableAsDictionary<int, cfg_ship_display>(v => v.id)); //显示
        ShipUnlock.Init(DataBase.TableAsList<cfg_ship_shop_unlock>()); //船商店付费解锁

        Gift.Init(DataBase.TableAsDictionary<int, cfg_gift_package>(v => v.id)); //礼包
        GiftGoal.Init(DataBase.TableAsDictionary<int, cfg_gift_goal>(v => v.id)); //礼包达成条件

        Conversation.Init(DataBase.TableAsDictionary<int, cfg_dialogue>(v => v.id)); //对话表

        Act.Init(DataBase.TableAsDictionary<int, cfg_act>(v => v.aid));

        // Uses a string key taken from the row's id field, unlike the int-keyed tables around it.
        ShipTechClone.Init(DataBase.TableAsDictionary<string, cfg_ship_tech_clone>(v => v.id));

        Payment.Init(DataBase.TableAsDictionary<int, cfg_payment>(v => v.id));

        ChiefRights.Init(DataBase.TableAsDictionary<int, cfg_chief_rights>(v => v.id));

        ThroneCmd.Init(DataBase.TableAsDictionary<int, cfg_throne_commander>(v => v.lv));

        ThroneHall.Init(DataBase.TableAsDictionary<int, cfg_thronehall>(v => v.id)); //殿堂

        TalkLimit.Init(DataBase.TableAsDictionary<int, cfg_talk_limit>(v => v.id)); //文本长度截断

        WarningTower.Init(DataBase.TableAsList<cfg_lv_warning_tower>());

        ShipDock.Init(DataBase.TableAsList<cfg_ship_dock>());

        ShipDockExpansion.Init(DataBase.TableAsList<cfg_lv_ship_dock_expansion>());

        Lang.Init(DataBase.TableAsDictionary<int, cfg_lang_translate>(v => v.id));

        FarmRes.Init(DataBase.TableAsDictionary<int, cfg_user_map_res>(v => v.resid));

        WorldMissionDetail.Init(DataBase.TableAsDictionary<int, cfg_world_mission_detail>(v => v.tid));

        Help.Init(DataBase.TableAsDictionary<int, cfg_help>(v => v.id));

        // Milestone rows and their descriptions are passed as two separate lists.
        Milepost.Init(DataBase.TableAsList<cfg_milestone>(), DataBase.TableAsList<cfg_milestone_desc>());

        BuffKeyword.Init(DataBase.TableAsDictionary<int, cfg_buff_keyword>(v => v.id)); //buff关键字

        BuildingFunc.Init(DataBase.TableAsDictionary<int, cfg_lv_building_func>(v => v.lv),
            DataBase.TableAsList<cfg_lv_building_func_place>()); //中控室

        Wreckage.Init(DataBase.TableAsDictionary<int, cfg_wreckage_reform>(v => v.wreckage_obj_id)); //残骸改装
        Buff.Init(DataBase.TableAsDictionary<int, cfg_all_buff>(v => v.id));

        FakeHelp.Init(DataBase.TableAsList<cfg_fake_help>());

        // Six remain tables with mixed keys: shop by id, remain by type_id, buff by buff_id, and
        // the other three as lists.
        Remains.Init(DataBase.TableAsList<cfg_remain_tactic>(),
            DataBase.TableAsDictionary<int, cfg_remain_shop>(v => v.id),
            DataBase.TableAsList<cfg_remain_display>(),
            DataBase.TableAsDictionary<int, cfg_remain>(v => v.type_id),
            DataBase.TableAsDictionary<int, cfg_remain_buff>(v => v.buff_id),
            DataBase.TableAsList<cfg_remain_link_skill>());
        RemainShop.Init(DataBase.TableAsDictionary<int, cfg_remain_tactic_shop>(v => v.id),
            DataBase.TableAsDictionary<int, cfg_remain_pool>(v => v.lv));

        // Keyed by the row's name string, so lookups take an attribute name rather than a number.
        FuncAttr.Init(DataBase.TableAsDictionary<string, cfg_func_attr>(v => v.name));

        CaptSect.Init(DataBase.TableAsDictionary<int, cfg_captain_sect>(v => v.id)); //舰长
        CaptainGroup.Init(DataBase.TableAsDictionary<int, cfg_captain_group>(v => v.id));
        CaptainGroupSkill.Init(DataBase.TableAsList<cfg_captain_group_skill>());

        // Keyed by ship_id. This is a different table from the dungeon monster table Rebel keys
        // the same way.
        WorldMonst.Init(DataBase.TableAsDictionary<int, cfg_monst>(v => v.ship_id));

        StrategyWeapon.Init(DataBase.TableAsDictionary<int, cfg_strategy_weapon>(v => v.id),
            DataBase.TableAsList<cfg_lv_strategy_weapon>());

        StarTravel.Init(DataBase.TableAsDictionary<int, cfg_armed_battle>(v => v.id),
            DataBase.TableAsDictionary<int, cfg_armed_random>(v => v.id),
            DataBase.TableAsDictionary<int, cfg_armed_buff>(v => v.id),
            DataBase.TableAsList<cfg_armed_shop>(),
            DataBase.TableAsDictionary<int, cfg_armed_equip>(v => v.id));

        OdysseyPrize.Init(DataBase.TableAsDictionary<int, cfg_odyssey_plan_prize>(v => v.id),
            DataBase.TableAsDictionary<int, cfg_odyssey_package>(v => v.id));

        WorkShopResolve.Init(DataBase.TableAsDictionary<int, cfg_work_shop_resolve>(v => v.id));

        Wild.Init(DataBase.TableAsList<cfg_wild>());

        RebelSchedule.Init(DataBase.TableAsDictionary<int, cfg_rebel_schedule>(v => v.mid));

        MatrixPlanGift.Init(DataBase.TableAsDictionary<int, cfg_matrix_plan_gift>(v => v.id));

        MatrixPlanPrize.Init(DataBase.TableAsDictionary<int, cfg_matrix_plan_prize>(v => v.id));

        MatrixPlanMission.Init(DataBase.TableAsDictionary<int, cfg_matrix_plan_mission>(v => v.tid));

        MatrixPlanEx.Init(DataBase.TableAsList<cfg_matrix_plan_ex>());

        ParticleMAttr.Init(DataBase.TableAsDictionary<int, cfg_particle_matrix_stat>(v => v.id));

        SupremacyReward.Init(DataBase.TableAsDictionary<int, cfg_supremacy_reward>(v => v.id),
            DataBase.TableAsList<cfg_supremacy_rank_reward>());

        Stellar.Init(DataBase.TableAsDictionary<int, cfg_supremacy_building>(v => v.id),
            DataBase.TableAsList<cfg_supremacy_fortress_lv>());

        Coating.Init(DataBase.TableAsList<cfg_coating>());

        // Five fission tables: shop levels keyed by lv, goods and start conditions keyed by id,
        // and actions and quick install as lists.
        FissionShop.Init(
            DataBase.TableAsDictionary<int, cfg_lv_fission_shop>(v => v.lv),
            DataBase.TableAsDictionary<int, cfg_fission_shop>(v => v.id),
            DataBase.TableAsList<cfg_fission_action>(),
            DataBase.TableAsDictionary<int, cfg_fission_start_condition>(v => v.id),
            DataBase.TableAsList<cfg_fission_quick_install>() //裂变矩阵
        );

        FissionMatrix.Init(DataBase.TableAsDictionary<int, cfg_fission_matrix_stat>(v => v.id));

        FissionMission.Init(DataBase.TableAsList<cfg_fission_mission>()); //裂变中心任务

        // Reads the same cfg_captain_ship table Ship received above, this time keyed by ship_id.
        CaptainShip.Init(DataBase.TableAsDictionary<int, cfg_captain_ship>(v => v.ship_id));

        EntrustPool.Init(DataBase.TableAsDictionary<int, cfg_entrust_pool>(v => v.id), DataBase.TableAsList<cfg_entrust_ship>());

        // WorldCompass is keyed by type, and Compass takes two lists.
        WorldCompass.Init(DataBase.TableAsDictionary<int, cfg_world_compass>(v => v.type));
        Compass.Init(DataBase.TableAsList<cfg_map_priates>(), DataBase.TableAsList<cfg_world_compass_land_lv>()); //指南针

        DataShipReform.Init(DataBase.TableAsList<cfg_ship_stage>());

        ShipCollect.Init(DataBase.TableAsList<cfg_ship_collect_point>());

        // Eight castle output tables; only the crystal output table is keyed, by castle_lv.
        DataNpcCastleOutput.Init(DataBase.TableAsDictionary<int, cfg_castle_output_crystal>(v => v.castle_lv),
            DataBase.TableAsList<cfg_castle_output_exp>(),
            DataBase.TableAsList<cfg_castle_crystal_npc_lv>(),
            DataBase.TableAsList<cfg_castle_crystal_dev_lv>(),
            DataBase.TableAsList<cfg_castle_output>(),
            DataBase.TableAsList<cfg_lv_planet_build>(),
            DataBase.TableAsList<cfg_castle_build_extra_reward>(),
            DataBase.TableAsList<cfg_castle_output_step_reward>());

        // Seven chip tables. Several are keyed by quality (quality or qua) rather than by id, so
        // lookups take a quality value.
        FleetChip.Init(
            DataBase.TableAsDictionary<int, cfg_team_chip>(v => v.id),
            DataBase.TableAsList<cfg_team_chip_attribute>(),
            DataBase.TableAsDictionary<int, cfg_team_chip_food>(v => v.quality),
            DataBase.TableAsList<cfg_team_chip_lv>(),
            DataBase.TableAsDictionary<int, cfg_team_chip_material_cost>(v => v.qua),
            DataBase.TableAsDictionary<int, cfg_team_chip_material_exchange>(v => v.qua),
            DataBase.TableAsDictionary<int, cfg_team_chip_reform_cost>(v => v.qua)
        );

        SeaStarCollection.Init(DataBase.TableAsList<cfg_star_pick>(),
            DataBase.TableAsDictionary<int, cfg_star_pick_room>(v => v.rid)); //引力采集

        Department.Init(DataBase.TableAsDictionary<int, cfg_department>(v => v.id),
            DataBase.TableAsList<cfg_department_node>(),
            DataBase.TableAsList<cfg_support_skill>(),
            DataBase.TableAsList<cfg_department_buy>()); //舰队后勤

        StateTactic.Init(DataBase.TableAsDictionary<int, cfg_nation_tactical>(v => v.id),
            DataBase.TableAsList<cfg_nation_tactical_product>()); //国家战术

        WarShop.Init(DataBase.TableAsDictionary<int, cfg_battle_coin_shop>(v => v.id),
            DataBase.TableAsDictionary<int, cfg_battle_coin_shop_mission>(v => v.tid),
            DataBase.TableAsDictionary<int, cfg_battle_coin_shop_lv>(v => v.lv)); //战争商店

        Title.Init(DataBase.TableAsDictionary<int, cfg_item_chat_title>(v => v.id));

        CombatSystem.Init(DataBase.TableAsDictionary<int, cfg_autonomous_fleet_intellect>(v => v.id),
            DataBase.TableAsList<cfg_autonomous_fleet_intellect_lv>(),
            DataBase.TableAsDictionary<int, cfg_autonomous_fleet_intellect_up>(v => v.lv),
            DataBase.TableAsDictionary<int, cfg_autonomous_fleet_intellect_up_mission>(v => v.tid));

        // Last holder filled. It uses plating rows and attribute entries keyed by id, plus suit
        // and roll lists.
        Gilding.Init(DataBase.TableAsDictionary<int, cfg_item_plating>(v => v.id),
            DataBase.TableAsDictionary<int, cfg_item_plating_attr_entry>(v => v.id),
            DataBase.TableAsList<cfg_item_plating_suit>(),
            DataBase.TableAsList<cfg_item_plating_roll>());//镀金
        // Reached only when every read above succeeded. On failure the connection is closed in
        // Init's catch block instead.
        DataBase.Close();
    }

    /// <summary>
    /// Releases only CastleName's cache. The eagerly created holders and the lazily loaded activity
    /// holders are not touched.
    /// </summary>
    public static void Clear()
    {
        // Also skips while a background load is running, since the loading flag stays true until
        // Init's finally. After a failed load HasInited is true, so clearing goes ahead.
        if (!HasInited || _isIniting)
        {
            // 未初始化或者正在初始化时不清理
            return;
        }

        CastleName.ClearCache();
    }
}
