/*
 * A named event with no arguments: listeners are combined into one delegate, Broadcast calls them
 * in the order added, and Clear drops them all.
 */
namespace RaiderHeroes.App.Scripts
{
    using System;
    using System.Runtime.CompilerServices;

    public class JDEvent
    {
        private Action _action;

        public JDEvent(string name = "")
        {
            this.EventName = name;
        }

        public void AddListener(Action listener)
        {
            this._action = (Action) Delegate.Combine(this._action, listener);
            JDEventDebug.PrintAddListener(this._action, listener);
        }

        public void RemoveListener(Action listener)
        {
            // For a listener added twice, Delegate.Remove takes off only the last-added copy.
            this._action = (Action) Delegate.Remove(this._action, listener);
        }

        public void Broadcast()
        {
            if (this._action != null)
            {
                this._action();
            }
        }

        public void Clear()
        {
            this._action = null;
        }

        public string EventName { get; private set; }
    }
}
