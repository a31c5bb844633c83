/// <summary>
/// 音效 id: Empty plays the type's blank clip.
/// </summary>
public enum SelfAudio
{
    Empty = 0,
}
