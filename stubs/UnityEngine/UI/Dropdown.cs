// Stand-in of the engine: UnityEngine.UI.Dropdown keeps its options (their texts) and the chosen one.
using System.Collections.Generic;

namespace UnityEngine.UI
{
    public class Dropdown : Selectable
    {
        int _value;
        readonly List<string> _options = new List<string>();

        /// <summary>An index into the options, clamped to them (kept while there are none).</summary>
        public int value
        {
            get => _value;
            set { if (_options.Count > 0) _value = Mathf.Clamp(value, 0, _options.Count - 1); }
        }

        public void ClearOptions() => _options.Clear();
        public void AddOptions(List<string> options) => _options.AddRange(options);
    }
}
