// Stand-in of the engine: UnityEngine.EventSystems.EventSystem and BaseInputModule. Headless there is no pointer and no screen
// geometry: input comes from the host's typed commands (see ExecuteEvents), so no pointer is over UI and raycasts hit nothing.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public class EventSystem : UIBehaviour
    {
        /// <summary>The enabled event system (the first one enabled, as in the engine).</summary>
        public static EventSystem current { get; set; }
        public GameObject currentSelectedGameObject { get; private set; }

        protected override void OnEnable()
        {
            if (current == null) current = this;
        }
        protected override void OnDisable()
        {
            if (current == this) current = null;
        }

        public void SetSelectedGameObject(GameObject selected) => currentSelectedGameObject = selected;
        public bool IsPointerOverGameObject() => false;
        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults) => raycastResults.Clear();
    }

    public abstract class BaseInputModule : UIBehaviour
    {
    }
}
