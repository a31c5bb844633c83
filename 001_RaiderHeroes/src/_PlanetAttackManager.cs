public static class _PlanetAttackManager
{
    /// <summary>
    /// The name shown for pirates among a planet's attackers.
    /// </summary>
    public const string PIRATE_UNAME = "Pirate";
}
