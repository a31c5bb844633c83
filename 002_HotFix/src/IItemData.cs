/// <summary>
/// Read-only item record exposing an id, a number and an extra integer, all through getters.
/// </summary>
public interface IItemData
{
    int Id { get; }
    int Num { get; }
    int Extra { get; }
}
