/// <summary>
/// Sound ids of menu clicks: the ordinary button click, id 9 (AudioManager.PlaySoundOfNormalBtn).
/// </summary>
public static class SoundDefines
{
    public const int clickMenu = 9;
}
