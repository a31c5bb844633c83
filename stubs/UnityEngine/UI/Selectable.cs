// Stand-in of the engine: UnityEngine.UI.Selectable and the controls built on it (Button, Slider). A control reacts to the host's
// taps only while it is active and interactable.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Selectable : UIBehaviour
    {
        Image _image;
        public bool interactable { get; set; } = true;

        /// <summary>The image the control tints: the one set, else the object's own Image (as the engine sets it up).</summary>
        public Image image
        {
            get => _image != null ? _image : GetComponent<Image>();
            set => _image = value;
        }

        public virtual void Select()
        {
            if (EventSystem.current != null) EventSystem.current.SetSelectedGameObject(gameObject);
        }

        /// <summary>Interactable, and no parent CanvasGroup forbids it (up to one that ignores its parents' groups).</summary>
        public virtual bool IsInteractable()
        {
            if (!interactable) return false;
            for (var t = transform; t != null; t = t.parent)
            {
                var g = t.GetComponent<CanvasGroup>();
                if (g == null || !g.enabled) continue;
                if (!g.interactable) return false;
                if (g.ignoreParentGroups) break;
            }
            return true;
        }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent { }

        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (IsActive() && IsInteractable()) onClick.Invoke();
        }
    }

    public class Slider : Selectable
    {
        [Serializable]
        public class SliderEvent : UnityEvent<float> { }

        float _value, _minValue, _maxValue = 1f;

        /// <summary>A new bound clamps the value into the range again.</summary>
        public float minValue
        {
            get => _minValue;
            set { _minValue = value; Set(_value); }
        }
        public float maxValue
        {
            get => _maxValue;
            set { _maxValue = value; Set(_value); }
        }
        RectTransform _fillRect;
        /// <summary>On a placeholder slider (its prefab not shipped) the fill is a blank placeholder child, as the prefab would wire it.</summary>
        public RectTransform fillRect
        {
            get => _fillRect ??= gameObject.placeholder ? (RectTransform)GameObject.CreatePlaceholder("Fill", transform).transform : null;
            set => _fillRect = value;
        }
        public SliderEvent onValueChanged { get; set; } = new SliderEvent();

        /// <summary>Clamped to [minValue, maxValue]; a change raises onValueChanged.</summary>
        public virtual float value
        {
            get => _value;
            set => Set(value);
        }
        public float normalizedValue
        {
            get => Mathf.Approximately(minValue, maxValue) ? 0 : Mathf.InverseLerp(minValue, maxValue, value);
            set => this.value = Mathf.Lerp(minValue, maxValue, value);
        }

        void Set(float input)
        {
            float v = Mathf.Clamp(input, minValue, maxValue);
            if (_value == v) return;
            _value = v;
            onValueChanged.Invoke(v);
        }
    }
}
