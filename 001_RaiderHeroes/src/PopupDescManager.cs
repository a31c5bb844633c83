using UnityEngine;

/// <summary>
/// The popup with an item's description; full screens hide it and ReShow brings it back.
/// </summary>
public class PopupDescManager : MonoBehaviour
{
    public static PopupDescManager Instance { get; private set; }

    private void Awake()
    {
        Instance = this;
    }

    public void ReShow()
    {
        gameObject.SetActive(true);
    }
}
