/// <summary>
/// Opcodes of server pushes that are listened to by name; the numbers are those the server sends.
/// </summary>
public enum PushOpcode
{
    BILL = 2001, // 充值到账: 逗号分隔的6个字段
    SDK_GIFT = 2002, // SDK礼包
    PLAYER_RECHARGE_REWARD = 2003, // 充值奖励
    refreshWormHole = 2004, // 虫洞状态变化
}
