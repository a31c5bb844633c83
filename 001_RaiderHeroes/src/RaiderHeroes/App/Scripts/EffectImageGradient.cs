/*
 * A mesh-modifier component for UI Images, listed under UI/Effects/ImageGradient; Unity hands it
 * each rebuilt mesh through ModifyMesh.
 */
namespace RaiderHeroes.App.Scripts
{
    using UnityEngine;
    using UnityEngine.UI;

    [AddComponentMenu("UI/Effects/ImageGradient"), RequireComponent(typeof(Image))]
    public class EffectImageGradient : BaseMeshEffect
    {
        protected EffectImageGradient()
        {
        }

        public override void ModifyMesh(VertexHelper vh)
        {
        }
    }
}
