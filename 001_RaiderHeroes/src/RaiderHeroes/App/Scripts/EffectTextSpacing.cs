/*
 * A UI mesh effect with a spacing value (0.474 by default) that, while active, reads the mesh into
 * a triangle-list vertex stream.
 */
namespace RaiderHeroes.App.Scripts
{
    using System.Collections.Generic;
    using UnityEngine;
    using UnityEngine.UI;

    [AddComponentMenu("UI/Effects/TextSpacing")]
    public class EffectTextSpacing : BaseMeshEffect
    {
        public float _textSpacing = 0.474f;

        public override void ModifyMesh(VertexHelper vh)
        {
            if (this.IsActive())
            {
                List<UIVertex> stream = new List<UIVertex>();
                vh.GetUIVertexStream(stream);
            }
        }
    }
}
