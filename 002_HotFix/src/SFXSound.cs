/// <summary>
/// Sound effect ids (AudioType.SFX).
/// </summary>
public enum SFXSound
{
    BlitzAtkBasic = 10003, // no code fixes it: the attack-launch sound TO_Report plays beside it
}
