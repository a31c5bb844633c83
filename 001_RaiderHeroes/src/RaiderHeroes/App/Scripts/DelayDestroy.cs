/*
 * Destroys its GameObject a given number of seconds after Start, running an optional callback just
 * before. SetDelay must be called before Start runs, since Start reads _delay once to schedule the
 * coroutine.
 */
namespace RaiderHeroes.App.Scripts
{
    using System;
    using System.Collections;
    using UnityEngine;

    public class DelayDestroy : MonoBehaviour
    {
        private float _delay;
        private Action _onDestroy;

        public DelayDestroy SetDelay(float delay, Action onDestroy)
        {
            this._delay = delay;
            this._onDestroy = onDestroy;
            // Returning this lets the call chain straight after AddComponent.
            return this;
        }

        private void Start()
        {
            base.StartCoroutine(this._Delay(this.OnDelayFinish, this._delay));
        }

        private IEnumerator _Delay(Action callback, float delayTime)
        {
            yield return new WaitForSeconds(delayTime);
            if (callback != null)
            {
                callback();
            }
        }

        private void OnDelayFinish()
        {
            // The callback runs while the GameObject still exists, before Destroy.
            if (this._onDestroy != null)
            {
                this._onDestroy();
            }
            UnityEngine.Object.Destroy(base.gameObject);
        }
    }
}
