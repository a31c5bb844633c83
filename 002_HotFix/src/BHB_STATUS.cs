/// <summary>
/// Steps of the black hole battle, as _BHB_STATUS.GetStep reads them.
/// </summary>
public static class BHB_STATUS
{
    public static class Step
    {
        public const int BattleTime = 1; // the contest: the black hole's shield is down
    }
}
