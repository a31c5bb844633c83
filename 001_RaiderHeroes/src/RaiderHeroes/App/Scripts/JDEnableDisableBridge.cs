/*
 * Turns Unity's OnEnable, OnDisable and OnDestroy messages into C# events that other code can
 * subscribe to. TryGetBridge returns the object's existing bridge or adds one, so repeated calls
 * share one component. Destroy listeners fire once and are then dropped; enable and disable
 * listeners stay until removed.
 */
namespace RaiderHeroes.App.Scripts
{
    using System;
    using UnityEngine;

    public class JDEnableDisableBridge : MonoBehaviour
    {
        private Action _onEnable;
        private Action _onDisable;
        private Action _onDestroy;

        public static JDEnableDisableBridge TryGetBridge(GameObject target)
        {
            JDEnableDisableBridge component = target.GetComponent<JDEnableDisableBridge>();
            if (component == null)
            {
                // AddComponent on an active object runs OnEnable at once, before any listener can
                // be attached, so that first enable reaches no one.
                return target.AddComponent<JDEnableDisableBridge>();
            }
            return component;
        }

        public event Action EnableEvent
        {
            add
            {
                this._onEnable += value;
            }
            remove
            {
                this._onEnable -= value;
            }
        }

        public event Action DisableEvent
        {
            add
            {
                this._onDisable += value;
            }
            remove
            {
                this._onDisable -= value;
            }
        }

        public event Action DestroyEvent
        {
            add
            {
                this._onDestroy += value;
            }
            remove
            {
                this._onDestroy -= value;
            }
        }

        private void OnEnable()
        {
            if (this._onEnable != null)
            {
                this._onEnable();
            }
        }

        private void OnDisable()
        {
            if (this._onDisable != null)
            {
                this._onDisable();
            }
        }

        private void OnDestroy()
        {
            if (this._onDestroy != null)
            {
                this._onDestroy();
                this._onDestroy = null;
            }
        }
    }
}
