/// <summary>
/// Shop ids: 0 is the normal shop, 4 the universe-coin shop.
/// </summary>
public class MallShopId
{
    public const int NormalShop = 0;

    public const int StarShop = 4; //宇宙币商店
}
