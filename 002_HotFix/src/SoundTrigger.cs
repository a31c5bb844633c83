using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Plays the ordinary button click when the button on its object is clicked.
/// </summary>
public class SoundTrigger : MonoBehaviour
{
    void Start()
    {
        var btn = GetComponent<Button>();
        if (btn != null)
            btn.onClick.AddListener(() => AudioManager.Instace.PlaySoundOfNormalBtn());
    }
}
