/// <summary>
/// Server states kept as int constants numbered 1 to 6, so 0 matches none of them.
/// </summary>
public static class ServerState
{
    public const int Empty = 1;
    public const int Normal = 2;
    public const int Full = 3;
    public const int Wait = 4;
    public const int New = 5;
    public const int Close = 6;
}
