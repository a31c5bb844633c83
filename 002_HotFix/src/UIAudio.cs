/// <summary>
/// Interface sounds; the clip's asset name is the number (9 is the ordinary button click).
/// </summary>
public enum UIAudio
{
    UiButtonConfirm = 9,
}
