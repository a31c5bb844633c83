/*
 * Base for a reactive system: a collector gathers entities, and on each Execute the collected
 * entities that pass Filter are copied into a reused buffer and handed to the derived Execute as
 * one batch. Activate and Deactivate only switch the collector on and off. Clear drops whatever
 * has been gathered without processing it.
 */
using System.Collections.Generic;

namespace Entitas
{

    public abstract class ExecuteSystem<TEntity> : IExecuteSystem
        where TEntity : Entity
    {
        private readonly Collector<TEntity> _collector;
        private readonly List<TEntity> _buffer;

        protected abstract Collector<TEntity> GetTrigger(Context<TEntity> context);

        protected abstract bool Filter(TEntity entity);

        protected abstract void Execute(List<TEntity> entities);

        /// <summary>
        /// GetTrigger is abstract and runs here inside the base constructor, before the derived
        /// constructor body, so it cannot rely on fields that the derived constructor sets.
        /// </summary>
        protected ExecuteSystem(Context<TEntity> context)
        {
            _collector = GetTrigger(context);
            _buffer = new List<TEntity>();
        }

        protected ExecuteSystem(Collector<TEntity> collector)
        {
            _collector = collector;
            _buffer = new List<TEntity>();
        }

        public void Activate()
        {
            _collector.Activate();
        }

        public void Deactivate()
        {
            _collector.Deactivate();
        }

        public virtual void Clear()
        {
            _collector.ClearCollectedEntities();
        }

        public void Execute()
        {
            if (_collector.count != 0)
            {
                foreach (var e in _collector.collectedEntities)
                {
                    if (Filter(e))
                    {
                        _buffer.Add(e);
                    }
                }

                // The collector is cleared before the batch runs, so entities rejected by Filter
                // are dropped as well. Because the clear comes first, it cannot discard anything
                // collected while the batch runs.
                _collector.ClearCollectedEntities();

                if (_buffer.Count != 0)
                {
                    Execute(_buffer);
                    _buffer.Clear();
                }
            }
        }
    }
}
