/// <summary>
/// Sound effect ids (the clip's asset name is the number).
/// </summary>
public static class Se
{
    public const int PageTurn = 107;
}
