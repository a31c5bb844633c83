/// <summary>
/// removeEquip argument of taking a ship down: whether its gear, captain and radar come off with it.
/// </summary>
public static class ExploreShipActionEnum
{
    public const int NotReturnEquip = 0;
    public const int ReturnEquip = 1;
}
