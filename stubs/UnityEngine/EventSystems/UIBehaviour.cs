// Stand-in of the engine: UnityEngine.EventSystems.UIBehaviour, the base of the UI components.
namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour
    {
        protected virtual void Awake() { }
        protected virtual void OnEnable() { }
        protected virtual void OnDisable() { }

        /// <summary>True while the object is active in the hierarchy and this component enabled.</summary>
        public virtual bool IsActive() => isActiveAndEnabled;
    }
}
