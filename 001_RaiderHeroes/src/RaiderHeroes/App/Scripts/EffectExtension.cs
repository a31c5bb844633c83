/*
 * Extension methods that push a layer or a sorting-order offset down a GameObject's hierarchy, and
 * find the closest Canvas above an object. The sorting methods add to each component's current
 * order rather than replace it, so applying 5 twice raises orders by 10.
 */
namespace RaiderHeroes.App.Scripts
{
    using UnityEngine;

    public static class EffectExtension
    {
        public static void SetLayerToChildren(this GameObject obj, int layer)
        {
            // With no argument, GetComponentsInChildren includes the object itself but skips
            // inactive children.
            Transform[] componentsInChildren = obj.GetComponentsInChildren<Transform>();
            for (int i = 0; i < componentsInChildren.Length; i++)
            {
                componentsInChildren[i].gameObject.layer = layer;
            }
        }

        public static void SetSortingOrderToChildren(this GameObject obj, int order)
        {
            Renderer[] componentsInChildren = obj.GetComponentsInChildren<Renderer>();
            for (int i = 0; i < componentsInChildren.Length; i++)
            {
                componentsInChildren[i].sortingOrder += order;
            }
        }

        /// <summary>
        /// flit is read as bit flags: 4 selects canvases, 2 mesh renderers and 1 particle
        /// renderers, so a value of 6 shifts canvases and mesh renderers only. In every selected
        /// group, queue is added to sortingOrder.
        /// </summary>
        public static void SetRenderQueueToChildren(this GameObject obj, int queue, MeshTypeFliter flit = MeshTypeFliter.MeshRenderer)
        {
            if ((((int) flit) & 4) == 4)
            {
                Canvas[] componentsInChildren = obj.GetComponentsInChildren<Canvas>();
                for (int i = 0; i < componentsInChildren.Length; i++)
                {
                    componentsInChildren[i].sortingOrder += queue;
                }
            }
            if ((((int) flit) & 2) == 2)
            {
                MeshRenderer[] rendererArray2 = obj.GetComponentsInChildren<MeshRenderer>();
                for (int i = 0; i < rendererArray2.Length; i++)
                {
                    rendererArray2[i].sortingOrder += queue;
                }
            }
            if ((((int) flit) & 1) == 1)
            {
                ParticleSystemRenderer[] rendererArray3 = obj.GetComponentsInChildren<ParticleSystemRenderer>();
                for (int i = 0; i < rendererArray3.Length; i++)
                {
                    rendererArray3[i].sortingOrder += queue;
                }
            }
        }

        public static Canvas SeekCanvas(this GameObject obj)
        {
            Transform transform = obj.transform;
            // The loop stops at the first transform, from this one upward, where
            // GetComponentIfNoExit gives a Canvas, so one must exist on the object or an ancestor.
            Canvas componentIfNoExit = transform.GetComponentIfNoExit<Canvas>();
            while (componentIfNoExit == null)
            {
                transform = transform.parent;
                componentIfNoExit = transform.GetComponentIfNoExit<Canvas>();
            }
            return componentIfNoExit;
        }
    }
}
