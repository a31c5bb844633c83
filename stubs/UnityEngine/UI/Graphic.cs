// Stand-in of the engine: UnityEngine.UI.Graphic and MaskableGraphic, the UI components that draw. Headless nothing is drawn:
// a graphic keeps its values (color, material, raycast target).
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        public virtual Color color { get; set; } = Color.white;
        public virtual bool raycastTarget { get; set; } = true;
        public virtual Material material { get; set; }

        /// <summary>The RectTransform of this object (a UI object has one, as in the engine).</summary>
        public RectTransform rectTransform => transform as RectTransform ?? gameObject.AddComponent<RectTransform>();

        public virtual void SetNativeSize() { }

        protected virtual void OnPopulateMesh(VertexHelper vh) => vh.Clear();
    }

    public abstract class MaskableGraphic : Graphic
    {
    }
}
