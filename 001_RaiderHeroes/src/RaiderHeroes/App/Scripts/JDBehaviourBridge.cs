/*
 * Calls each listener added through AddDestroyListener with the GameObject when it is destroyed,
 * then forgets all listeners.
 */
namespace RaiderHeroes.App.Scripts
{
    using System;
    using UnityEngine;

    public class JDBehaviourBridge : MonoBehaviour
    {
        private event Action<GameObject> _onDestroy;

        public void AddDestroyListener(Action<GameObject> onDestroy)
        {
            this._onDestroy += onDestroy;
        }

        private void OnDestroy()
        {
            if (this._onDestroy != null)
            {
                this._onDestroy(base.gameObject);
            }
            this._onDestroy = null;
        }
    }
}
