/// <summary>
/// Building queue ids as the building dialog shows them: 0 no queue, 2 the bought queue.
/// </summary>
public enum TeamType
{
    Free = 0,
    Protected = 2,
}
