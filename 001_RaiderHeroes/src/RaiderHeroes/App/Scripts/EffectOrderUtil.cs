/*
 * Adds deltaOrder to the sorting order of the selected child renderers or canvases one frame after
 * each enable. SetDeltaOrder stores a new delta and applies it through the same path.
 */
namespace RaiderHeroes.App.Scripts
{
    using System.Collections;
    using UnityEngine;

    public class EffectOrderUtil : MonoBehaviour
    {
        [SerializeField]
        private int deltaOrder;
        public MeshTypeFliter MeshType;
        private Canvas ca;

        private void Start()
        {
        }

        private void OnEnable()
        {
            base.StartCoroutine(this.Delay());
        }

        private IEnumerator Delay()
        {
            yield return null;
            // The shift is added, not set, so every enable or SetDeltaOrder call stacks another
            // delta.
            base.gameObject.SetRenderQueueToChildren(this.deltaOrder, this.MeshType);
        }

        private void OnCanvas()
        {
            this.ca = null;
        }

        public void SetDeltaOrder(int delta)
        {
            this.deltaOrder = delta;
            this.OnEnable();
        }
    }
}
