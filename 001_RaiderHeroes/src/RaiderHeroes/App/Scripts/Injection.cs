/*
 * Serializable pair of a name and a GameObject, editable in the inspector.
 */
namespace RaiderHeroes.App.Scripts
{
    using System;
    using UnityEngine;

    [Serializable]
    public class Injection
    {
        public string name;
        public GameObject value;
    }
}
