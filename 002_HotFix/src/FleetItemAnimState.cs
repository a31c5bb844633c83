/// <summary>
/// Fleet item animation states, numbered DEFAULT 0, CLOSE 1, SHOW 2.
/// </summary>
public enum FleetItemAnimState
{
    DEFAULT,
    CLOSE,
    SHOW
}
