// Stand-in of the engine: UnityEngine.UI.Dropdown keeps its options (their texts) and the chosen one; choosing raises onValueChanged.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Dropdown : Selectable
    {
        [Serializable]
        public class DropdownEvent : UnityEvent<int> { }

        int _value;
        readonly List<string> _options = new List<string>();
        public DropdownEvent onValueChanged { get; set; } = new DropdownEvent();

        public int value
        {
            get => _value;
            set
            {
                if (_value == value) return;
                _value = value;
                onValueChanged.Invoke(value);
            }
        }

        public void ClearOptions() => _options.Clear();
        public void AddOptions(List<string> options) => _options.AddRange(options);
    }
}
