/// <summary>
/// Mission ids the UI checks by name.
/// </summary>
public enum MissionEnum
{
    FirstEnterCity = 1, // no code fixes it: the first mission
}
