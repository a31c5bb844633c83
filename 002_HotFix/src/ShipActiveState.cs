/// <summary>
/// Ship states numbered explicitly 1 to 3, so default(ShipActiveState) is 0 and matches no named
/// member.
/// </summary>
public enum ShipActiveState
{
    Active=1,
    UnActive=2,
    FadeIn=3,
}
