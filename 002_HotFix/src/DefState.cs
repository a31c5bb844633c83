/// <summary>
/// Three states numbered implicitly, Def 0, Add 1, Lock 2, so reordering renumbers them.
/// </summary>
public enum DefState
{
    Def,
    Add,
    Lock
}
