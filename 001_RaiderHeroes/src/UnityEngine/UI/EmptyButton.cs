/*
 * An invisible graphic that draws no geometry: alpha is forced to zero, raycasting is off, and
 * OnPopulateMesh leaves the vertex buffer empty.
 */
using UnityEngine.UI;

namespace UnityEngine.UI
{
    public class EmptyButton : MaskableGraphic
    {
        protected EmptyButton()
        {
            raycastTarget = false;
            color = new Color(color.r, color.g, color.b, 0);
        }

        protected override void OnPopulateMesh(VertexHelper toFill)
        {
            toFill.Clear();
        }
    }
    
}
