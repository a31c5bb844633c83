// Stand-in of the engine: UnityEngine.EventSystems.EventSystem and BaseInputModule. Headless there is no screen geometry: input comes
// from the host's typed commands (see ExecuteEvents); the pointer is over the UI object last pressed (Press) while it is shown, and a
// raycast at the pointer hits it.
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

        GameObject _pointerOver;

        public void SetSelectedGameObject(GameObject selected) => currentSelectedGameObject = selected;
        public bool IsPointerOverGameObject() => _pointerOver != null && _pointerOver.activeInHierarchy;
        public bool IsPointerOverGameObject(int pointerId) => IsPointerOverGameObject();
        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
        {
            raycastResults.Clear();
            if (IsPointerOverGameObject() && eventData.position == (Vector2)Input.mousePosition) raycastResults.Add(new RaycastResult { gameObject = _pointerOver });
        }

        /// <summary>A press on target (Input.PressMouse), as the engine's input module takes it: the pointer is over target when the
        /// events reach it (UI, under a canvas: a scene model gets the engine's mouse messages instead); the selection moves to the
        /// target's interactable control, else is cleared.</summary>
        internal void Press(GameObject target)
        {
            var ui = ExecuteEvents.GetEventHandler<IPointerClickHandler>(target) ?? ExecuteEvents.GetEventHandler<IPointerDownHandler>(target);
            _pointerOver = ui != null && target.GetComponentInParent<Canvas>() != null ? target : null;
            var control = target.GetComponentInParent<UI.Selectable>();
            SetSelectedGameObject(control != null && control.IsInteractable() ? control.gameObject : null);
        }
    }

    public abstract class BaseInputModule : UIBehaviour
    {
    }
}
