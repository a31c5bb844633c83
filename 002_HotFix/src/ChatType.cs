/// <summary>
/// 聊天类型，公用
/// </summary>
public enum ChatType
{
    /// <summary>
    /// Values are not in declaration order and leave gaps, so each member keeps its explicit
    /// number; renumbering or reordering would change what is sent and matched by value.
    /// </summary>
    NormalChat = 0,//普通聊天
    /// <summary>
    /// Set far above every other value so it cannot collide with the system and notice ranges
    /// below.
    /// </summary>
    VoiceMsg = 10000,//语音消息    
    NotBroadCastSys = 19,//非滚动系统公告
    SystemMsg = 20,//系统消息
    BattleMsg = 21,//战报消息
    BattleResult = 22,//战报具体类型
    GetDraw = 23,//获得图纸
    GetMaxDraw = 32,//获得稀有图纸
    DiscardStar = 30,//放弃星球
    QuitLord = 31,//退位 
    BattleShare = 24,//战报详情      
    ScoutShare = 25, //侦察报告详情      
    ShareShipInfo = 26,//船只详情
    AssistHelp = 27,
    AssistAttack = 28,
    Call = 29,//战报集结 
    ShareFleetInfo=39,//分享编队信息
    StarDestroyerShare=34,//分享星盾信息
    KrShip=35,//分享神秘飞船信息

    /// <summary>
    /// Notice kinds are grouped by hundreds: 100s maintenance and events, 300s elite contest, 400s
    /// league changes.
    /// </summary>
    Maintance = 101,//维护公告
	LuckyRoll = 102,//神秘远征通告

	SelectPrepare = 301,//精英争夺赛：活动开始
	SelectBegin = 302,//精英争夺赛：竞拍开始
	SelectEnd = 303, //精英争夺赛：竞拍结束
	CinCOnline = 304, //精英争夺赛：司令上线
    VCinCOnline = 305, //精英争夺赛：副司令上线

    Leagur_Join=401,//军团加入通知
    League_Leave =402,//军团离开通知
    League_Change_Name = 403,//军团改名通知
    League_Change_Icon = 404,//军团改icon通知
    League_Change_Name_Icon = 405,//军团改名icon通知
    League_Change_Name_Lang = 406,//军团改名语言通知

    // No code fixes these: the next free numbers after 39.
    Cross = 40,
    Map = 41,
    ChatIdAttackRelocate = 42,
    ChatIdDefendRelocate = 43,
    ChatIdEnoughMoveAttack = 44,
    FisherHelper = 45,
    CrossSys = 46,
    WildSys = 47,
    BossSys = 48,

}
