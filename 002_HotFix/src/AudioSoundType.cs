/// <summary>
/// Sound ids of world unit upgrades (values chosen: next free after SoundType).
/// </summary>
public static class AudioSoundType
{
    public const int SoundUnitUpgradingIn = 161;
    public const int SoundUnitLevelUp = 162;
}
