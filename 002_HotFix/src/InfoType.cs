/// <summary>
/// Where a remain comes from: the castle's shop or its directed draw.
/// </summary>
public enum InfoType
{
    CastleShop = 1, // 商店
    CastleDraw = 2, // 定向抽取
}
