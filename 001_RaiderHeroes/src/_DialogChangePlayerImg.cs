using UnityEngine;

/// <summary>
/// The dialog for changing the player's head image.
/// </summary>
public class _DialogChangePlayerImg : MonoBehaviour
{
    public static _DialogChangePlayerImg Instance { get; private set; }

    private void Awake()
    {
        Instance = this;
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }
}
