/// <summary>
/// Battle hit sounds, one picked at random (values chosen: next free after GameAudioType).
/// </summary>
public enum Sound
{
    Hit1 = 168,
    Hit2,
    Hit3,
}
