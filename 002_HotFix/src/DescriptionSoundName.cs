/// <summary>
/// Prompt sounds of alerts; the clip's asset name is the number.
/// </summary>
public enum DescriptionSoundName
{
    Confirm = 1,
    Tips = 2,
}
