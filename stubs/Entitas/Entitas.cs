// A stand-in of the Entitas library, written from the project's callers (its matchers and
// systems): an entity answers which components it has, a collector keeps the entities it
// collected while active, a context is what a system takes its trigger from.
using System.Collections.Generic;
using System.Linq;

/// <summary>Global, as the project's IMatcher names it.</summary>
public class Entity
{
    protected readonly HashSet<int> _componentIndices = new HashSet<int>();

    public bool HasComponents(int[] indices)
    {
        return indices.All(_componentIndices.Contains);
    }

    public bool HasAnyComponent(int[] indices)
    {
        return indices.Any(_componentIndices.Contains);
    }
}

namespace Entitas
{
    public class Context<TEntity> where TEntity : Entity
    {
    }

    public class Collector<TEntity> where TEntity : Entity
    {
        readonly HashSet<TEntity> _collectedEntities = new HashSet<TEntity>();

        public HashSet<TEntity> collectedEntities { get { return _collectedEntities; } }

        public int count { get { return _collectedEntities.Count; } }

        // No context here raises entity events, so an active collector gathers nothing new.
        public void Activate()
        {
        }

        public void Deactivate()
        {
            ClearCollectedEntities();
        }

        public void ClearCollectedEntities()
        {
            _collectedEntities.Clear();
        }
    }
}
