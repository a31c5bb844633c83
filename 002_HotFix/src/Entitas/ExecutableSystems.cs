/*
 * Groups execute systems into one composite that is itself an execute system, so a group can be
 * nested inside another group. Members are kept in the order they were added, and Activate,
 * Deactivate, Clear and Execute each forward the call to every member in that order.
 */
using System.Collections.Generic;

namespace Entitas
{
    public class ExecutableSystems : IExecuteSystem
    {
        protected readonly List<IExecuteSystem> _executeSystems;

        public ExecutableSystems()
        {
            _executeSystems = new List<IExecuteSystem>();
        }

        /// <summary>
        /// Null is ignored rather than stored, so the loops below never meet a null entry. It
        /// returns this so that Add calls can be chained.
        /// </summary>
        public ExecutableSystems Add(IExecuteSystem system)
        {
            var executeSystem = system;
            if (executeSystem != null)
            {
                _executeSystems.Add(executeSystem);
            }

            return this;
        }

        public void Activate()
        {
            for (int i = 0; i < _executeSystems.Count; i++)
            {
                _executeSystems[i].Activate();
            }
        }

        public void Deactivate()
        {
            for (int i = 0; i < _executeSystems.Count; i++)
            {
                _executeSystems[i].Deactivate();
            }
        }

        public void Clear()
        {
            for (int i = 0; i < _executeSystems.Count; i++)
            {
                _executeSystems[i].Clear();
            }
        }

        public void Execute()
        {
            for (int i = 0; i < _executeSystems.Count; i++)
            {
                _executeSystems[i].Execute();
            }
        }
    }
}
