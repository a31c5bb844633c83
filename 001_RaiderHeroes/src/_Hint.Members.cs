using UnityEngine.UI;

public partial class _Hint
{
    /// <summary>
    /// The hint's message text.
    /// </summary>
    public Text Text => GetComponentInChildren<Text>();
}
