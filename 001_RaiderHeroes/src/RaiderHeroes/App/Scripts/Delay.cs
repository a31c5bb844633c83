/*
 * Hides its GameObject once delayTime seconds (5 by default) have passed since it began updating.
 */
namespace RaiderHeroes.App.Scripts
{
    using UnityEngine;

    public class Delay : MonoBehaviour
    {
        public float delayTime = 5f;
        private float _time;
        private GameObject _obj;
        private bool finish;

        private void Start()
        {
            this._obj = base.gameObject;
        }

        private void Update()
        {
            if (!this.finish && (this._time >= this.delayTime))
            {
                // finish stays set, so after a later reactivation the object is not hidden again.
                this.finish = true;
                this._obj.SetActive(false);
            }
            this._time += Time.deltaTime;
        }
    }
}
