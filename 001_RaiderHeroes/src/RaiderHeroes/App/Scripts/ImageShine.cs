/*
 * Caches the Image on its own GameObject in Awake; EffectClipUtil checks for this component when
 * choosing a material.
 */
namespace RaiderHeroes.App.Scripts
{
    using UnityEngine;
    using UnityEngine.UI;

    public class ImageShine : MonoBehaviour
    {
        private Image _img;
        private float _doTm;

        private void Awake()
        {
            this._img = base.GetComponent<Image>();
        }

        private void Start()
        {
        }
    }
}
