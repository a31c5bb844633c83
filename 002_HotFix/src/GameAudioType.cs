/// <summary>
/// Battle fire sounds by weapon (values chosen: next free after AudioSoundType).
/// </summary>
public enum GameAudioType
{
    fire_paodan1 = 163,
    fire_jiguang1,
    fire_jiguang2,
    fire_daodan,
    fire_zhanji,
}
