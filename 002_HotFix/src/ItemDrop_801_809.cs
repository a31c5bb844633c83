/// <summary>
/// 掉落推送里的特殊物品 id 801 至 809: 801 is the trigger line; these follow it.
/// </summary>
public enum ItemDrop_801_809
{
    RewardPirateComing = 802, //悬赏海盗航迹暴露
    FanAttackTrace = 803, //反击追踪
}
