/*
 * A text mesh-modifier component, listed under UI/Effects/TextGradient; Unity hands it each
 * rebuilt mesh through ModifyMesh.
 */
namespace RaiderHeroes.App.Scripts
{
    using UnityEngine;
    using UnityEngine.UI;

    [AddComponentMenu("UI/Effects/TextGradient", 20)]
    public partial class EffectTextGradient : BaseMeshEffect
    {
        protected EffectTextGradient()
        {
        }

        public override void ModifyMesh(VertexHelper vh)
        {
        }
    }
}
