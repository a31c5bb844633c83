/// <summary>
/// The planets a remain works on (range id of the remain's config).
/// </summary>
public enum TargetRange
{
    dead = 1, // 死星
    uninhabitedPlanet = 2, // 无人星球: 小行星, 月球, 死星
    inhabitedPlanet = 3, // 有人星球: 加上玩家星球
    resPlanet = 4, // 资源星球: 玩家星球
}
