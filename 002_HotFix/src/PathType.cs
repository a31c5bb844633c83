/// <summary>
/// Path kinds numbered 1 to 4, so zero matches none of them.
/// </summary>
public enum PathType
{ 
    LegendPirate = 1,
    BagUse = 2,
    GiftPackage = 3,
    Reform = 4,
}
