/// <summary>
/// 雷达商店商品类型 (cfg_radar_shop.type): 1 holds the radars the radar tab sells.
/// </summary>
public enum RadarShopType
{
    Money = 1,
    Credit = 2,
    Cource = 3,
}
