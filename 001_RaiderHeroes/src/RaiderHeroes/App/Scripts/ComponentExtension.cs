namespace RaiderHeroes.App.Scripts
{
    using UnityEngine;

    public static class ComponentExtension
    {
        /// <summary>
        /// The T on the component's GameObject, or null if it has none (none is added).
        /// </summary>
        public static T GetComponentIfNoExit<T>(this Component component) where T : Component
        {
            return component.GetComponent<T>();
        }
    }
}
