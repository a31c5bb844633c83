/// <summary>
/// The store index of a condition "store,item" (CoatingInfo.IsForSaleInStore).
/// </summary>
public static class ShopData
{
    public const int normalshop = 1; // 普通商店
    public const int starShop = 2; // 星域商店
}
