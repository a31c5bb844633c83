/*
 * A CanvasScaler subclass whose Awake only calls the base Awake.
 */
namespace RaiderHeroes.App.Scripts
{
    using UnityEngine;
    using UnityEngine.UI;

    public class JDCanvasScaler : CanvasScaler
    {
        protected override void Awake()
        {
            base.Awake();
        }
    }
}
