using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The bottom layer of the activity screens, with its hint text.
/// </summary>
public class ActBottomLayer : MonoBehaviour
{
    public Text txtHint;
}
