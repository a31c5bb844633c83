/*
 * Component holding inspector-set GameObjects and a Button, with Start and Update hooks.
 */
namespace RaiderHeroes.App.Scripts
{
    using System.Runtime.CompilerServices;
    using UnityEngine;
    using UnityEngine.UI;

    public class FeatureSwitch : MonoBehaviour
    {
        public GameObject[] Objs;
        public Button _btn;

        private void Start()
        {
        }
        private void Update()
        {
        }
    }
}
