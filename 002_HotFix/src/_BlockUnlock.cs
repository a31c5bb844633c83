/*
 * Tracks and drives the locked, unlockable and unlocked state of the ground plots in the city
 * scene and the moon-type scenes. The constructor builds one _BlockUnlockItem per plot object and
 * a parallel BlockConfig table, and the two are matched by block ID. Start must run after
 * construction: it publishes Instance, subscribes to events and applies the initial main-base
 * state. Mission rewards, building unlocks and scene switches each re-evaluate the configs of one
 * base and push the result to the matching item. Clicking an unlockable plot plays a timeline,
 * ticked by Update, that finally marks the config unlocked and tells the server.
 */
using DG.Tweening;
using System;
using System.Collections.Generic;
using UnityEngine;

public class _BlockUnlock
{
    //城市解锁块
    private readonly List<_BlockUnlockItem> _blocks;
    //挖矿地皮解锁块
    private BlockConfig[] _blockConfigs;

    //点击解锁的动画
    private List<JDTimeLine> _timeLines;
    //城市、卫星
    private Dictionary<int, Vector3> EffectPos;

    /// <summary>
    /// Assigned in Start, not in the constructor, so it stays null until Start runs.
    /// </summary>
    public static _BlockUnlock Instance;

    /// <summary>
    /// Linear search that throws instead of returning null, so every config ID that reaches a
    /// SetBlock* method needs a matching item.
    /// </summary>
    private _BlockUnlockItem FindBlockItem(int blockID)
    {
        for (int i = 0; i < _blocks.Count; i++)
        {
            if (_blocks[i] != null && _blocks[i].ID == blockID)
                return _blocks[i];
        }
        throw new Exception("can't find block item ID = " + blockID);
    }

    /// <summary>
    /// Public lookup used by SetBlockUnlockable(int); an unknown ID throws.
    /// </summary>
    public BlockConfig FindBlockConfig(int blockID)
    {
        for (int i = 0; i < _blockConfigs.Length; i++)
        {
            if (_blockConfigs[i] != null && _blockConfigs[i].ID == blockID)
                return _blockConfigs[i];
        }
        throw new Exception("can't find block config ID = " + blockID);
    }

    /// <summary>
    /// Start calls this once; each call would add another set of listeners. On a scene switch, only
    /// the three named scenes are re-evaluated, using the base type converted from the target scene
    /// name.
    /// </summary>
    void InitEvents()
    {
        EventCenter.Instance.MissionGotReward.AddListener(OnMissionGotReward);
        EventCenter.Instance.OnBuildingUnlock.AddListener(OnBuildingUnlock);
        EventCenter.Instance.SceneSwitch.AddListener((from, to) =>
        {
            if (to == "Asteroid" || to == "Moon" || to == "DeadStar")
            {
                UpdateStatusInit(GameRules.SceneNameToBaseType(to));
            }
        });
    }

    /// <summary>
    /// The root transforms must contain the child paths looked up below. A missing child gives
    /// null, and the item constructor then fails on t.gameObject.
    /// </summary>
    public _BlockUnlock(Transform rootCity, Transform rootMoon)
    {
        _blocks = new List<_BlockUnlockItem>(8);
        _blockConfigs = new BlockConfig[11];
        _timeLines = new List<JDTimeLine>();

        //城市动画特效位置
        EffectPos = new Dictionary<int, Vector3>()
        {
            { BlockConfig.Shop,  new Vector3(-72.1f, 0f, -6.6f) },
            { BlockConfig.WareHouse,  new Vector3(45.4f,  0f, -30.1f) },
            { BlockConfig.Factory,  new Vector3(0f,  0f, -8.5f) },
            { BlockConfig.Res,  new Vector3(0f,  0f, 60f) },
            { BlockConfig.GalaxyCenter,  new Vector3(-38.3f,  0f, -92f) },
            { BlockConfig.Asteroid_Tech,  new Vector3(-32.2f, 5f, 0.2f) },
            { BlockConfig.Asteroid_Port,  new Vector3(55.2f , 0f, -24.7f) },
             { BlockConfig.Moon_Tech,  new Vector3(-32.2f, 5f, 0.2f) },
            { BlockConfig.Moon_Port,  new Vector3(55.2f , 0f, -24.7f) },
             { BlockConfig.DeadStar_Tech,  new Vector3(-48.2f, 5f, 0.2f) },
            { BlockConfig.DeadStar_Port,  new Vector3(55.2f , 0f, -24.7f) },
        };

        Transform rootBlock = rootCity.Find("Scene/Ground");
        Transform rootMeteorite = rootCity.Find("Scene/Meteorite");

        _blocks.Add(new _BlockUnlockItem(rootBlock.Find("Ground_warehouse"), BlockConfig.WareHouse, rootMeteorite, "warehouse"));
        _blocks.Add(new _BlockUnlockItem(rootBlock.Find("Ground_factroy"), BlockConfig.Factory, rootMeteorite, "factroy"));
        _blocks.Add(new _BlockUnlockItem(rootBlock.Find("Ground_res"), BlockConfig.Res, rootMeteorite, "res"));
        _blocks.Add(new _BlockUnlockItem(rootBlock.Find("Ground_galaxycenter"), BlockConfig.GalaxyCenter, null, "galaxycenter"));

        // The moon-type root has just ground_moon2 and ground_moon3, and all three bases reuse
        // them.
        Transform rootBlockMoon = rootMoon.Find("Scene/Ground");

        _blocks.Add(new _BlockUnlockItem(rootBlockMoon.Find("ground_moon2"), BlockConfig.Asteroid_Tech, null, "ground_moon2"));
        _blocks.Add(new _BlockUnlockItem(rootBlockMoon.Find("ground_moon3"), BlockConfig.Asteroid_Port, null, "ground_moon3"));

        // The same transforms are passed again, so these items share GameObjects with the Asteroid
        // items. Every UpdateStatus method filters by base type, so only the pair for the base
        // being evaluated is changed.
        _blocks.Add(new _BlockUnlockItem(rootBlockMoon.Find("ground_moon2"), BlockConfig.Moon_Tech, null, "ground_moon2"));
        _blocks.Add(new _BlockUnlockItem(rootBlockMoon.Find("ground_moon3"), BlockConfig.Moon_Port, null, "ground_moon3"));

        _blocks.Add(new _BlockUnlockItem(rootBlockMoon.Find("ground_moon2"), BlockConfig.DeadStar_Tech, null, "ground_moon2"));
        _blocks.Add(new _BlockUnlockItem(rootBlockMoon.Find("ground_moon3"), BlockConfig.DeadStar_Port, null, "ground_moon3"));

        //配置城市解锁项
        _blockConfigs[0] = new BlockConfig(BlockConfig.Main, BlockConfig.UnlockNone, true);

        _blockConfigs[1] = new BlockConfig(BlockConfig.WareHouse, BlockConfig.UnlockMid, false);
        _blockConfigs[2] = new BlockConfig(BlockConfig.Factory, BlockConfig.UnlockMid, false);
        _blockConfigs[3] = new BlockConfig(BlockConfig.Res, BlockConfig.UnlockMid, false);
        // GalaxyCenter is the only block gated by a building instead of a mission.
        _blockConfigs[4] = new BlockConfig(BlockConfig.GalaxyCenter, BlockConfig.UnlockBuilding, false);

        //配置月球解锁项
        _blockConfigs[5] = new BlockConfig(BlockConfig.Asteroid_Tech, BlockConfig.UnlockMid, false);
        _blockConfigs[6] = new BlockConfig(BlockConfig.Asteroid_Port, BlockConfig.UnlockMid, false);

        _blockConfigs[7] = new BlockConfig(BlockConfig.Moon_Tech, BlockConfig.UnlockMid, false);
        _blockConfigs[8] = new BlockConfig(BlockConfig.Moon_Port, BlockConfig.UnlockMid, false);

        _blockConfigs[9] = new BlockConfig(BlockConfig.DeadStar_Tech, BlockConfig.UnlockMid, false);
        _blockConfigs[10] = new BlockConfig(BlockConfig.DeadStar_Port, BlockConfig.UnlockMid, false);
    }

    /// <summary>
    /// Order matters: Instance must be set before events can fire, and the main base is evaluated
    /// once at startup.
    /// </summary>
    public void Start()
    {
        Instance = this;
        InitEvents();
        UpdateStatusInit(BaseType.MainBase);
    }

    //任务领取回调
    void OnMissionGotReward(int mid)
    {
        UpdateStatusMid();
    }

    void OnBuildingUnlock(int buildingPos)
    {
        UpdateStatusBuildingPos();
    }

    //根据任务任务显示解锁区块
    void UpdateStatusMid()
    {
        BaseType curBase = _GameSceneManager.Instance.GetCurrentBaseType();
        for (int i = 1; i < _blockConfigs.Length; i++)
        {
            BlockConfig config = _blockConfigs[i];
            if (curBase == config.BaseType
                && config.UnlockType == BlockConfig.UnlockMid
                && !config.isUnlocked)
            {
                int mid = BlockConfig.GetUnlockMid(config.ID);
                if (Singleton<MissionInfo>.Instance.IsMissionFinished(mid))
                {
                    SetBlockUnlocked(config);
                }
                else if (Singleton<MissionInfo>.Instance.ContainsMission(mid))
                {
                    SetBlockUnlockable(config);
                }
                else
                {
                    SetBlockLocked(config);
                }
            }
        }
    }

    //根据建筑开启状态，更新新建筑解锁区块
    void UpdateStatusBuildingPos()
    {
        BaseType curBase = _GameSceneManager.Instance.GetCurrentBaseType();
        for (int i = 1; i < _blockConfigs.Length; i++)
        {
            BlockConfig config = _blockConfigs[i];
            if (curBase == config.BaseType
                && config.UnlockType == BlockConfig.UnlockBuilding
                && !config.isUnlocked)
            {
                int buildingPos = BlockConfig.GetUnlockBuildingPos(config.ID);
                if (Singleton<BuildingInfo>.Instance.IsBuildingUnlock(buildingPos))
                {
                    SetBlockUnlocked(config);
                }
                else
                {
                    SetBlockLocked(config);
                }
            }
        }
    }

    //根据任务的解锁地皮
    void UpdateStatusInit(BaseType baseType)
    {
        for (int i = 1; i < _blockConfigs.Length; i++)
        {
            BlockConfig cfg = _blockConfigs[i];
            if (cfg != null && cfg.BaseType == baseType)
            {
                int id = cfg.ID;
                if (cfg.UnlockType == BlockConfig.UnlockNone)
                {
                    SetBlockUnlocked(cfg);
                }
                else if (cfg.UnlockType == BlockConfig.UnlockMid)
                {
                    int mid = BlockConfig.GetUnlockMid(id);
                    if (Singleton<MissionInfo>.Instance.IsMissionFinished(mid))
                    {
                        SetBlockUnlocked(cfg);
                    }
                    else
                    {
                        P_Mission m = Singleton<MissionInfo>.Instance.FindMission(mid);
                        if (m != null && m.finished == 0)
                        {
                            if (m.finished == 0)
                                SetBlockUnlockable(cfg);
                            else
                            {
                                SetBlockUnlocked(cfg);
                            }
                        }
                        else
                        {
                            SetBlockLocked(cfg);
                        }
                    }
                }
                else if (cfg.UnlockType == BlockConfig.UnlockBuilding)
                {
                    int buildingPos = BlockConfig.GetUnlockBuildingPos(id);
                    if (Singleton<BuildingInfo>.Instance.IsBuildingUnlock(buildingPos))
                    {
                        SetBlockUnlocked(cfg);
                    }
                    else
                    {
                        SetBlockLocked(cfg);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Walks backwards so that RemoveAt does not shift entries that have not been visited yet; null
    /// entries are dropped.
    /// </summary>
    public void Update()
    {
        for (int i = _timeLines.Count - 1; i >= 0; i--)
        {
            if (_timeLines[i] != null)
            {
                _timeLines[i].Update();
            }
            else
            {
                _timeLines.RemoveAt(i);
            }
        }
    }

    /// <summary>
    /// Public entry point that only accepts mission-gated blocks; the other unlock types are
    /// ignored.
    /// </summary>
    public void SetBlockUnlockable(int blockID)
    {
        BlockConfig cfg = FindBlockConfig(blockID);
        if (cfg.UnlockType == BlockConfig.UnlockMid)
        {
            SetBlockUnlockable(cfg);
        }
    }

    /// <summary>
    /// Returns early if the item is already unlockable, so repeated refreshes do not rebind the
    /// click handler or recreate the effect. The callback runs PlayBlockUnlock when the player
    /// clicks.
    /// </summary>
    void SetBlockUnlockable(BlockConfig blockCfg)
    {
        if (blockCfg.UnlockType == BlockConfig.UnlockNone)
            return;
        _BlockUnlockItem blockItem = FindBlockItem(blockCfg.ID);
        if (blockItem.IsUnlockable())
            return;
        blockItem.SetBlockUnlockable(callback: () =>
        {
            PlayBlockUnlock(blockCfg);
        },
        pos: EffectPos[blockCfg.ID]
        );
    }

    //播放完任务现在并完成任务
    void PlayBlockUnlock(BlockConfig blockCfg)
    {
        if (blockCfg.UnlockType == BlockConfig.UnlockNone)
            return;

        Game.Instance.AudioManager.PlaySound(AudioType.Exclusive, 100);


        JDTimeLine timeLine = FindBlockItem(blockCfg.ID).PlayBlockUnlock(onFinish: () =>
        {
            //此回调在播放完任务解锁动画之后回调
            blockCfg.isUnlocked = true;
            Rpc.SendWithTouchBlocking("missionUnlockSomeLand", Json.ToJsonString(blockCfg.ID), (P_None data) =>
            {

            });
        });
        // Registered so that Update drives the timeline each frame.
        _timeLines.Add(timeLine);
    }

    //任务未完成的解锁地皮，显示为close
    void SetBlockLocked(BlockConfig blockCfg)
    {
        if (blockCfg.UnlockType == BlockConfig.UnlockNone)
            return;

        blockCfg.isUnlocked = false;

        FindBlockItem(blockCfg.ID).SetBlockLocked();
    }

    //任务完成的解锁地皮，显示open
    void SetBlockUnlocked(BlockConfig blockCfg)
    {
        if (blockCfg.UnlockType == BlockConfig.UnlockNone)
            return;

        blockCfg.isUnlocked = true;

        FindBlockItem(blockCfg.ID).SetBlockUnlocked();
    }

    /// <summary>
    /// 点击解锁移动到地块, 这个方法暂时只有点击解锁的时候会用到
    /// </summary>
    public void DoMoveToBlock(int id)
    {
        int posId;
        //点击解锁功能使用
        switch (id)
        {
            //点击解锁点击事件
            case BlockConfig.Res:
                posId = 201;
                break;

            case BlockConfig.Factory:
                posId = 21;
                break;

            case BlockConfig.WareHouse:
                posId = 30;
                break;

            case BlockConfig.Shop:
                posId = 9;
                break;

            case BlockConfig.GalaxyCenter:
                posId = 26;
                break;

            case BlockConfig.Asteroid_Tech:
                posId = 1050;
                break;

            case BlockConfig.Asteroid_Port:
                posId = 1008;
                break;

            case BlockConfig.Moon_Tech:
                posId = 2050;
                break;

            case BlockConfig.Moon_Port:
                posId = 2008;
                break;

            case BlockConfig.DeadStar_Tech:
                posId = 3050;
                break;

            case BlockConfig.DeadStar_Port:
                posId = 3021;
                break;

            default:
                posId = 0;
                break;
        }
        if (posId == 0)
            return;
        _CityMoveHelper.Instance.MoveToTargetBuildingPos(posId);
    }

    //解锁区块配置数据
    public class BlockConfig
    {
        public const int UnlockNone = 0;
        public const int UnlockMid = 1;
        public const int UnlockBuilding = 2;

        //block
        public const int Main = 0;
        public const int Shop = 1;
        public const int WareHouse = 2;
        public const int Factory = 3;
        public const int Res = 4;
        public const int GalaxyCenter = 5;
        public const int Asteroid_Main = 10;
        public const int Asteroid_Port = 11;
        public const int Asteroid_Tech = 12;
        public const int Moon_Main = 20;
        public const int Moon_Port = 21;
        public const int Moon_Tech = 22;
        public const int DeadStar_Main = 30;
        public const int DeadStar_Port = 31;
        public const int DeadStar_Tech = 32;


        public readonly int ID;
        public readonly int UnlockType;
        public BaseType BaseType
        {
            get; private set;
        }
        /// <summary>
        /// Mutable, written by the SetBlock* methods and by the unlock callback.
        /// </summary>
        public bool isUnlocked;

        /// <summary>
        /// BaseType is derived from the ID; an ID outside the switch keeps the enum's default
        /// value.
        /// </summary>
        public BlockConfig(int id, int unlockType, bool initUnlocked)
        {
            ID = id;
            UnlockType = unlockType;
            isUnlocked = initUnlocked;
            switch (ID)
            {
                case Main:
                case Shop:
                case WareHouse:
                case Factory:
                case Res:
                case GalaxyCenter:
                    BaseType = BaseType.MainBase;
                    break;

                case Asteroid_Main:
                case Asteroid_Port:
                case Asteroid_Tech:
                    BaseType = BaseType.Moon1;
                    break;

                case Moon_Main:
                case Moon_Port:
                case Moon_Tech:
                    BaseType = BaseType.Moon2;
                    break;

                case DeadStar_Main:
                case DeadStar_Port:
                case DeadStar_Tech:
                    BaseType = BaseType.DeadStar;
                    break;
            }

        }

        /// <summary>
        /// Maps a block ID to the ID of the mission that gates it. Blocks not listed, such as
        /// Asteroid_Tech and Moon_Tech, get 0 from GetUnlockMid.
        /// </summary>
        static Dictionary<int, int> unlockMids = new Dictionary<int, int>()
        {
            { Shop,678},
            { WareHouse,420},
            { Factory,6050},
            { Res,30},
            { Asteroid_Port, 30030},
            { Moon_Port, 40030},
            { DeadStar_Port, 50030},
            { DeadStar_Tech, 50170},
        };

        private static readonly Dictionary<int, int> _unlockBuildings = new Dictionary<int, int>()
        {
            { GalaxyCenter,26},
        };

        /// <summary>
        /// For example, Factory (3) gives 6050 and Moon_Tech gives 0.
        /// </summary>
        public static int GetUnlockMid(int blockID)
        {
            return unlockMids.ContainsKey(blockID) ? unlockMids[blockID] : 0;
        }

        /// <summary>
        /// GalaxyCenter gives 26; any other ID falls back to 10.
        /// </summary>
        public static int GetUnlockBuildingPos(int blockID)
        {
            return _unlockBuildings.ContainsKey(blockID) ? _unlockBuildings[blockID] : 10;
        }
    }
}
