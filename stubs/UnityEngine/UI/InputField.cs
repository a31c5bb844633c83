// Stand-in of the engine: UnityEngine.UI.InputField keeps its text; the host types into it (sets the text, then ends the edit
// with onEndEdit).
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class InputField : Selectable
    {
        [Serializable]
        public class SubmitEvent : UnityEvent<string> { }
        public delegate char OnValidateInput(string text, int charIndex, char addedChar);

        public string text { get; set; } = "";
        public SubmitEvent onEndEdit { get; set; } = new SubmitEvent();
        public OnValidateInput onValidateInput;

        /// <summary>Gives the field the keyboard focus: it becomes the selected object.</summary>
        public void ActivateInputField() => Select();
    }
}
