/// <summary>
/// Item actions: use one (0), use several (1), buy (2), or buy then use (3).
/// </summary>
internal enum DoItem
{
    UseOne = 0,
    UseMulti = 1,
    Buy = 2,
    BuyUse = 3
}
