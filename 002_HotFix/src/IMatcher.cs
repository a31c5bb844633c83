/// <summary>
/// Entity filter that exposes an index array and a Matches test for each entity.
/// </summary>
public interface IMatcher<TEntity>
    where TEntity : Entity
{
    int[] indices { get; }

    bool Matches(TEntity entity);
}
