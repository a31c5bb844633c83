public static class GuideFlowType
{
    /// <summary>
    /// 移动到场上建筑，点击建筑打开建筑界面
    /// </summary>
    public const int MoveToBuilding = 1;
    
    /// <summary>
    /// 对话框
    /// </summary>
    public const int Conversation = 2;

    /// <summary>
    /// 科技研发
    /// </summary>
    public const int DoTechResearch = 3;

    /// <summary>
    /// 等待开启建筑
    /// </summary>
    public const int WaitOpenBuilding = 4;

    /// <summary>
    /// 打开舰船炮台，并寻找叛军
    /// </summary>
    public const int GoToRebel = 5;

    /// <summary>
    /// 设置主炮和副炮
    /// </summary>
    public const int SetShipAtk = 7;

    /// <summary>
    /// 补充兵力
    /// </summary>
    public const int ChargeSoldiers = 10;

    /// <summary>
    /// 二级建筑进度队列
    /// </summary>
    public const int SecondBuilingTeam = 12;

    /// <summary>
    /// 舰船详情
    /// </summary>
    public const int ShipDetail = 13;

    /// <summary>
    /// 进入场景
    /// </summary>
    public const int EnterScene = 14;
    /// <summary>
    /// 解放舰船
    /// </summary>
    public const int RescueShip = 15;
    /// <summary>
    /// Values skip 6, 8, 9 and 11; flow types are matched by number, so a new one must not reuse a
    /// taken value.
    /// </summary>
    public const int SoldierEmploy = 16;
    /// <summary>
    /// 每次都打开对话框，判断对象
    /// </summary>
    public const int WaitOpenDialog = 17;
    /// <summary>
    /// 引导点击主界面菜单按钮(机器人界面)
    /// </summary>
    public const int HighLightMainMenuBtn = 18;
    /// <summary>
    /// 长按玩家头像，引导跳出气泡框
    /// </summary>
    public const int HighLightPlayerIcon = 19;
    /// <summary>
    /// 机器人界面tab的指引
    /// </summary>
    public const int WaitOpenTabDialog = 20;
    /// <summary>
    /// 假战斗
    /// </summary>
    public const int FakeBattle = 21;
    /// <summary>
    /// 对话框打开功能界面
    /// </summary>
    public const int DoOpenDialog = 22;
    /// <summary>
    /// 对话框打开功能界面Tab
    /// </summary>
    public const int DoOpenTabDialog = 23;
    /// <summary>
    /// 阻塞到解锁界面完全打开
    /// </summary>
    public const int BlockUnlock = 24;
    /// <summary>
    /// 装备穿戴
    /// </summary>
    public const int WearEquip = 25;

    /// <summary>
    /// Numbered to follow WearEquip at 25.
    /// </summary>
    public const int SoldierEmploySpeedUp = 26;
    /// <summary>
    /// 关闭所有UI
    /// </summary>
    public const int DoCloseAllDialog = 27;
    /// <summary>
    /// 设置海盗搜索等级
    /// </summary>
    public const int SetPirateSearchLv = 28;
    /// <summary>
    /// 引导同时建造多个建筑
    /// </summary>
    public const int UpgradeBuildings = 29;
    /// <summary>
    /// 读邮件
    /// </summary>
    public const int ReadMail = 30;

    /// <summary>
    /// No constant uses 34 or 36.
    /// </summary>
    public const int CloseDialogManual = 31;
    /// <summary>
    /// 升级相同建筑
    /// </summary>
    public const int UpgradeSameBuilding = 32;
    /// <summary>
    /// 完成分支剧情
    /// </summary>
    public const int BranchMission = 33;

    public const int CollectResource = 35;
    /// <summary>
    /// 建造加速
    /// </summary>
    public const int BuildingSpeedUp = 37;
    /// <summary>
    /// 叛军指挥界面，扫荡叛军
    /// </summary>
    public const int SweepRebel = 38;
    /// <summary>
    /// 强款舰船
    /// </summary>
    public const int ModifyShip = 39;
    /// <summary>
    /// TaskBar解锁
    /// </summary>
    public const int UnlockTaskBar = 40;
    /// <summary>
    /// 升级舰船等级
    /// </summary>
    public const int UpgradeShipLevel = 41;
    /// <summary>
    /// 开启任务界面
    /// </summary>
    public const int OpenQuickMissionList = 42;

    /// <summary>
    /// From here to 58 values are contiguous.
    /// </summary>
    public const int EnterScene2 = 43;

    public const int OpenActivity = 44;

    public const int RemindTask = 45;

    public const int SetAnyShipAtk = 46; 

    public const int ClickTaskBar = 47;

    public const int SetupCaptain = 48;

    public const int MakeEquip = 49;

    public const int DrawShip = 50;

    public const int HireRobot = 51;

    public const int Harvest = 52;

    public const int TechSpeedUp = 53;

    public const int OpenBuilding = 54;

    public const int TrainCaptain = 55;

    public const int OpenBuildingUpgrade = 56;

    public const int OpenBranchLineTask = 57;

    public const int ClickButtons = 58;

    

    /// <summary>
    /// Values 59 to 61 are not used by any constant here.
    /// </summary>
    public const int StateMissionAhead = 62;

    public const int StateMissionFinish = 63;
    
    public const int StateMissionProcess = 64;
    
    
}
