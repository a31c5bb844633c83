using UnityEngine.UI;

/// <summary>
/// A text with links.
/// </summary>
public class HyperText : Text
{
}
