/// <summary>
/// 邮件类型
/// </summary>
public static class MailType
{
    /// <summary>
    /// 每日奖励
    /// </summary>
    public const int DailyAward = 100;

    /// <summary>
    /// 新号领奖
    /// </summary>
    public const int NewAccountAward = 101;

    /// <summary>
    /// 版本更新
    /// </summary>
    public const int VersionUpdate = 110;

    /// <summary>
    /// 版本更新领奖
    /// </summary>
    public const int VersionUpdateAward = 120;

    /// <summary>
    /// BUG补偿
    /// </summary>
    public const int BugAward = 130;

    /// <summary>
    /// 限期活动开始
    /// </summary>
    public const int ActivityStart = 140;

    /// <summary>
    /// 限期活动结束
    /// </summary>
    public const int MonthCardAward = 150;

    /// <summary>
    /// 收获资源
    /// </summary>
    public const int ResHarvest = 160;

    /// <summary>
    /// 玩家留言
    /// </summary>
    public const int PlayerMessage = 170;

	/// <summary>
	/// 客服留言
	/// </summary>
	public const int ServerCustomer	= 180;

    /// <summary>
    /// 侦察成功
    /// </summary>
    public const int ScoutSuccess = 171;

    /// <summary>
    /// 侦察失败
    /// </summary>
    public const int ScoutFailed = 172;

    /// <summary>
    /// 被侦察成功
    /// </summary>
    public const int ScoutedSuccess = 173;

    /// <summary>
    /// 被侦察失败
    /// </summary>
    public const int ScoutedFailed = 174;

    /// <summary>
    /// 个人进攻成功
    /// </summary>
    public const int SingleAttackSuccess = 200;

    /// <summary>
    /// 个人进攻失败
    /// </summary>
    public const int SingleAttackFailed = 210;

    /// <summary>
    /// 个人防守成功
    /// </summary>
    public const int SingleDefenseSuccess = 220;

    /// <summary>
    /// 个人防守失败
    /// </summary>
    public const int SingleDefenseFailed = 230;

    /// <summary>
    /// 联盟进攻成功
    /// </summary>
    public const int TeamAttackSuccess = 240;

    /// <summary>
    /// 联盟进攻失败
    /// </summary>
    public const int TeamAttackFailed = 250;

    /// <summary>
    /// 联盟防守成功
    /// </summary>
    public const int TeamDefenseSuccess = 260;

    /// <summary>
    /// 联盟防守失败
    /// </summary>
    public const int TeamDefenseFailed = 270;

    /// <summary>
    /// 世界会战
    /// </summary>
    public const int WorldWar = 280;

    /// <summary>
    /// 飞行中
    /// </summary>
    public const int Fly = 290;

    /// <summary>
    /// 叛军讨伐成功
    /// </summary>
    public const int RebelDefineSuccess = 310;

    /// <summary>
    /// 叛军讨伐失败
    /// </summary>
    public const int RebelDefineFailed = 320;

    /// <summary>
    /// 采集资源
    /// </summary>
    public const int Gather = 340;

    /// <summary>
    /// 野怪战胜
    /// </summary>
    public const int AttackMonsterSuccess = 350;

    /// <summary>
    /// 野怪战败
    /// </summary>
    public const int AttackMonsterFailed = 360;

    /// <summary>
    /// 驻守战胜
    /// </summary>
    public const int AttackResSuccess = 370;

    /// <summary>
    /// 驻守战败
    /// </summary>
    public const int AttackResFailed = 380;

    /// <summary>
    /// Shares no value with another constant.
    /// </summary>
    public const int AttackSoldierResSuccess = 381;

    /// <summary>
    /// Has the same value, 380, as AttackResFailed, so a switch on mail type cannot tell the two
    /// apart, and both cannot be case labels in one switch.
    /// </summary>
    public const int AttackSoldierResFailed = 380;

    /// <summary>
    /// 驻守战胜（协防）
    /// </summary>
    public const int In_AttackResSuccess = 390;

    /// <summary>
    /// 驻守战败（协防）
    /// </summary>
    public const int In_AttackResFailed = 400;

    /// <summary>
    /// 帝座战胜
    /// </summary>
    public const int AttackThroneSuccess = 410;

    /// <summary>
    /// 帝座战败
    /// </summary>
    public const int AttackThroneFailed = 420;

    /// <summary>
    /// 传奇海盗战胜
    /// </summary>
    public const int AttackLegendSuccess0 = 430;

    /// <summary>
    /// 传奇海盗战败
    /// </summary>
    public const int AttackLegendFailed = 440;

    /// <summary>
    /// 黑洞战胜
    /// </summary>
    public const int AttackBlackBoatSuccess = 450;

    /// <summary>
    /// 黑洞战败
    /// </summary>
    public const int AttackBlackBoatFailed = 460;

    /// <summary>
    /// 星盾战斗信息
    /// </summary>
    public const int MailStarDestroyer = 470;

    /// <summary>
    /// 攻击星盾导致基地损毁
    /// </summary>
    public const int MailBaseDestroyByStar = 480;

    /// <summary>
    /// 节日周年庆海盗战胜
    /// </summary>
    public const int AttackHolidayPiratesSuccess = 490;

    /// <summary>
    /// 节日周年庆海盗战败
    /// </summary>
    public const int AttackHolidayPiratesFailed = 500;

    /// <summary>
    /// 双子座战胜
    /// </summary>
    public const int AttackGeminiBossSuccess = 501;

    //世界BOSS随从打赢
    public const int AttackWorldBossServantSuccess = 540;
    //世界BOSS随从打输
    public const int AttackWorldBossServantFailed = 541;
    //世界BOSS精英随从打赢
    public const int AttackWorldBossGrandServentSuccess = 542;
    //世界BOSS精英随从打输
    public const int AttackWorldBossGrandServentFailed = 543;

    //冒险-腐朽星球占领成功
    public const int RecoverRottenPlanetSuccess = 544;
    //冒险-腐朽星球占领失败
    public const int RecoverRottenPlanetFailed = 545;

    /// <summary>
    /// 双子座消失了
    /// </summary>
    public const int GeminiBossSuccessDisappear = 580;


    /// <summary>
    /// 资源掠夺成功
    /// </summary>
    public const int RobResSuccess = 600;

    /// <summary>
    /// 资源掠夺失败
    /// </summary>
    public const int RobResFailed = 610;

    /// <summary>
    /// 活动2064战舰霸主 成功
    /// </summary>
    public const int Act2064Success = 620;

    /// <summary>
    /// 活动2064战舰霸主 失败
    /// </summary>
    public const int Act2064Failed = 630;

    /// <summary>
    /// 玩家运输成功
    /// </summary>
    public const int MailSpecialLegend = 640;

    /// <summary>
    /// 战胜资源矿区
    /// </summary>
    public const int MailResField = 650;
    /// <summary>
    /// 战胜海盗
    /// </summary>
    public const int MailRewardPirate = 651;
    /// <summary>
    /// 巡航海盗连续击杀
    /// </summary>
    public const int MailContinuityRewardPirate = 654;
    /// <summary>
    /// 巡航海盗奖励成功
    /// </summary>
    public const int MailAttackRewardPirateSucc = 652;
    /// <summary>
    /// 巡航海盗奖励失败
    /// </summary>
    public const int MailAttackRewardPirateFailed = 653;

    /// <summary>
    /// 运输船出征
    /// </summary>
    public const int LaunchTransportSuccess = 700;

    /// <summary>
    /// 玩家运输失败
    /// </summary>
    public const int LaunchTransportFailed = 710;

    /// <summary>
    /// 玩家劫运成功
    /// </summary>
    public const int PlunderTransportSuccess = 720;

    /// <summary>
    /// 玩家劫运失败
    /// </summary>
    public const int PlunderTransportFailed = 730;

    /// <summary>
    /// 运输船运输成功
    /// </summary>
    public const int TransportShipSuccess = 740;
    /// <summary>
    /// 船长被俘获
    /// </summary>
    public const int MailCaptainBeCaptured = 750;

    /// <summary>
    /// 船长俘获成功
    /// </summary>
    public const int MailCaptainCapture = 751;

    /// <summary>
    /// 被俘船长释放：玩家打败金剥
    /// </summary>
    public const int MailCaptainReleaseByATK = 752;

    /// <summary>
    /// 被俘船长释放这个邮件玩家看不到
    /// </summary>
    public const int MailBeCaptainReleasedByATK = 753;

    /// <summary>
    /// 被俘船长释放：金剥可能是被前面的玩家打掉了
    /// </summary>
    public const int MailCaptainReleaseByRemain = 754;

    /// <summary>
    /// 被俘船长释放邮件 玩家看不到
    /// </summary>
    public const int MailBeCaptainReleasedByRemain = 755;

    /// <summary>
    /// 被俘船长被手动释放
    /// </summary>
    public const int MailCaptainRelease = 756;

    /// <summary>
    /// 被掠夺方把被俘方船长执行掉了
    /// </summary>
    public const int MailCaptainExecute = 757;

    /// <summary>
    /// 被俘方船长逃脱(俘获方被击掉)
    /// </summary>
    public const int MailCaptainEscape = 758;

    /// <summary>
    /// 被俘船长释放：金剥守卫撤离
    /// </summary>
    public const int MailCaptainReleaseByProtect = 759;

    /// <summary>
    /// 叛军基地掠夺成功
    /// </summary>
    public const int RebelMetalSuccess = 761;
    /// <summary>
    /// 叛军基地掠夺失败
    /// </summary>
    public const int RebelMetalFail = 770;

    /// <summary>
    /// 叛军基地攻击成功
    /// </summary>
    public const int RebelCrystalSuccess = 760;
    /// <summary>
    /// 叛军基地攻击失败
    /// </summary>
    public const int RebelCrystalFail = 769;

    /// <summary>
    /// 叛军基地掠夺成功
    /// </summary>
    public const int RebelEnergySuccess = 762;
    /// <summary>
    /// 叛军基地掠夺失败
    /// </summary>
    public const int RebelEnergyFail = 771;

    /// <summary>
    /// 训练舰掠夺成功
    /// </summary>
    public const int RebelTrainShipSuccess = 763;
    /// <summary>
    /// 训练舰掠夺失败
    /// </summary>
    public const int RebelTrainShipFail = 764;
    /// <summary>
    /// 超出体积限制
    /// </summary>
    public const int RebelTrainShipFail2 = 765;
    /// <summary>
    /// 掠夺精英叛军成功
    /// </summary>
    public const int RebelEliteSuccess = 766;
    /// <summary>
    /// 掠夺精英叛军失败
    /// </summary>
    public const int RebelEliteFail = 767;
    /// <summary>
    /// 超出体积限制
    /// </summary>
    public const int RebelEliteFail2 = 768;

    /// <summary>
    /// 巨型天星击破
    /// </summary>
    public const int GrandStarSpawnSuccess = 772;
    /// <summary>
    /// 巨型天星被击败
    /// </summary>
    public const int GrandStarSpawnFailed = 773;
    /// <summary>
    /// 中型天星击破
    /// </summary>
    public const int MiddleStarSpawnSuccess = 774;
    /// <summary>
    /// 中型天星被击败
    /// </summary>
    public const int MiddleStarSpawnFailed = 775;
    /// <summary>
    /// 大型天星击破
    /// </summary>
    public const int LowStarSpawnSuccess = 776;
    /// <summary>
    /// 大型天星被击败
    /// </summary>
    public const int LowStarSpawnFailed = 777;
    /// <summary>
    /// 军事基地进攻
    /// </summary>
    public const int MStationAtkSuccess = 778;
    /// <summary>
    /// 军事基地驻守成功
    /// </summary>
    public const int MStationDefSuccess = 779;
    /// <summary>
    /// 军事基地驻守失败
    /// </summary>
    public const int MStationDefFailed = 780;
    /// <summary>
    /// 巡航机器人
    /// </summary>
    public const int WanderRobotSuccess = 781;
    /// <summary>
    /// Pairs with WanderRobotSuccess at 781.
    /// </summary>
    public const int WanderRobotFailed = 782; 
    /// <summary>
    /// 紧急怪物一阶段失败
    /// </summary>
    public const int MUrgentMonster1Failed = 790;
    /// <summary>
    /// 紧急怪物一阶段成功
    /// </summary>
    public const int MUrgentMonster1Success = 791;
    /// <summary>
    /// 紧急怪物二阶段成功
    /// </summary>
    public const int MUrgentMonster2Success = 792;
    /// <summary>
    /// 紧急怪物二阶段失败
    /// </summary>
    public const int MUrgentMonster2Failed = 793;
    /// <summary>
    /// 伤兵修复
    /// </summary>
    public const int MWoundedRecovery = 794;
    /// <summary>
    /// 打完舰队的返回
    /// </summary>
    public const int MailCityAtkFly = 190;

    /// <summary>
    /// 占领星云成功
    /// </summary>
    public const int OccupyNebulaSuccess = 795;
    /// <summary>
    /// 占领星云失败
    /// </summary>
    public const int OccupyNebulaFailed = 796;
    /// <summary>
    /// 驻守星云成功-防守方
    /// </summary>
    public const int GuardNebulaSuccess=797;
    /// <summary>
    /// 驻守星云失败
    /// </summary>
    public const int GuardNebulaFailed = 798;
    /// <summary>
    /// 无法攻占星云
    /// </summary>
    public const int OccupyNebulaFailed2 = 799;

     /// <summary>
    /// 攻占废弃基地
    /// </summary>
    public const int AttackObsoleteBaseSuccess = 802;
    /// <summary>
    /// 攻占废弃基地
    /// </summary>
    public const int AttackObsoleteBaseFailed = 803;

     /// <summary>
    /// 防守废弃基地
    /// </summary>
    public const int DefenceObsoleteBaseSuccess = 804;
    /// <summary>
    /// 防守废弃基地
    /// </summary>
    public const int DefenceObsoleteBaseFailed = 805;

     /// <summary>
    /// 攻占星际门
    /// </summary>
    public const int AttackStarGateSuccess = 806;
    /// <summary>
    /// 攻占星际门
    /// </summary>
    public const int AttackStarGateFailed = 807;

     /// <summary>
    /// 防守星际门
    /// </summary>
    public const int DefenceStarGateSuccess = 808;
    /// <summary>
    /// 防守星际门
    /// </summary>
    public const int DefenceStarGateFailed = 809;
    /// <summary>
    /// 是否攻破环形遗迹
    /// </summary>
    public const int AttackCircularRuinsSuccess = 810;
    /// <summary>
    /// 是否攻破环形遗迹
    /// </summary>
    public const int AttackCircularRuinsFailed = 811;
    /// <summary>
    /// 是否拒敌环形遗迹
    /// </summary>
    public const int DefenceCircularRuinsSuccess = 812;
    /// <summary>
    /// 是否拒敌环形遗迹
    /// </summary>
    public const int DefenceCircularRuinsFailed = 813;
    /// <summary>
    /// 2110反击战防守星际门，显示积分
    /// </summary>
    public const int Challenge2110Boss = 814;
}
