using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public partial class JDText
    {
        /// <summary>
        /// The child at index if there is one, else the child named name, else a new child of that
        /// name.
        /// </summary>
        protected GameObject GetGameObject(string name, int index)
        {
            if (index >= 0 && index < transform.childCount)
            {
                return transform.GetChild(index).gameObject;
            }
            var child = transform.Find(name);
            if (child != null)
            {
                return child.gameObject;
            }
            var go = new GameObject(name);
            go.transform.SetParent(transform, false);
            return go;
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            PassEvent(eventData, ExecuteEvents.pointerClickHandler);
        }

        public virtual void OnPointerDown(PointerEventData eventData)
        {
            PassEvent(eventData, ExecuteEvents.pointerDownHandler);
        }

        public virtual void OnPointerUp(PointerEventData eventData)
        {
            PassEvent(eventData, ExecuteEvents.pointerUpHandler);
        }
    }
}
