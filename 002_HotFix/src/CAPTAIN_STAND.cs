/// <summary>
/// Captain ids of the advisor stands shown in dialogs (_D_BaseRebuild shows captain 1).
/// </summary>
public static class CAPTAIN_STAND
{
    public const int S2 = 2;
}
