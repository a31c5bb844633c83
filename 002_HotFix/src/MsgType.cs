/// <summary>
/// Values 0 to 7, where even values are text, odd values are voice, and values from 4 up belong to
/// other senders.
/// </summary>
public enum MsgType
{
    MeLocalText = 0,
    MeLocalVoice = 1,
    MeWorldText = 2,
    MeWorldVoice = 3,
    OtherLocalText = 4,
    OtherLocalVoice = 5,
    OtherWorldText = 6,
    OtherWorldVoice = 7,
}
