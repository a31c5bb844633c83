/*
 * Holds the top and bottom colours of a text gradient, defaulting to white over black.
 */
namespace RaiderHeroes.App.Scripts
{
    using UnityEngine;

    public partial class EffectTextGradient
    {
        public Color colorTop = Color.white;
        public Color colorBottom = Color.black;
    }
}
