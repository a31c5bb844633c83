// Stand-in of the engine: UnityEngine.UI.InputField keeps its text; the host types into it (setting text raises onValueChanged,
// then the host ends the edit with onEndEdit).
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class InputField : Selectable
    {
        [Serializable]
        public class OnChangeEvent : UnityEvent<string> { }
        [Serializable]
        public class SubmitEvent : UnityEvent<string> { }

        public delegate char OnValidateInput(string text, int charIndex, char addedChar);

        string _text = "";
        public OnValidateInput onValidateInput;
        public OnChangeEvent onValueChanged { get; set; } = new OnChangeEvent();
        public SubmitEvent onEndEdit { get; set; } = new SubmitEvent();

        /// <summary>A change raises onValueChanged.</summary>
        public string text
        {
            get => _text;
            set
            {
                var v = value ?? "";
                if (_text == v) return;
                _text = v;
                onValueChanged.Invoke(v);
            }
        }

        /// <summary>Gives the field the keyboard focus: it becomes the selected object.</summary>
        public void ActivateInputField() => Select();
    }
}
