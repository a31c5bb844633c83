/// <summary>
/// Gift tab kinds numbered 1 to 4, so zero matches no tab.
/// </summary>
public enum GiftTabType
{
    Daily= 1,
    Act= 2,
    Captain= 3,
    Vip= 4
}
