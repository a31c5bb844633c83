/// <summary>
/// Opcodes of server pushes that are listened to by name; the numbers are those the server sends.
/// </summary>
public enum PushOpcode
{
    BILL = 2001, // 充值到账: 逗号分隔的6个字段
    SDK_GIFT = 2002, // SDK礼包
    PLAYER_RECHARGE_REWARD = 2003, // 充值奖励
    refreshWormHole = 2004, // 虫洞状态变化
    CaptArrested = 2005, // 舰长被俘状态变化
    CaptainTrainCount = 2006, // 舰长免费培养次数刷新
    CaptainExpUpdate = 2007, // 舰长经验更新
    RefreshCaptainInfo = 2008, // 刷新舰长
    LockReset = 2009, // 安全锁重置
    UpdateLeagueUserList = 2010, // 军团联盟成员更新
    SpaceVehicle = 2011, // 星际隧道载具
    EmpClearParticleM = 2012, // 粒子机清空
    AddParticleM = 2014, // 粒子机增加
}
