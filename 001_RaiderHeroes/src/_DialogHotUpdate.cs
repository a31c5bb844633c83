using UnityEngine;

/// <summary>
/// The dialog showing a hot update's progress.
/// </summary>
public class _DialogHotUpdate : MonoBehaviour
{
    public static _DialogHotUpdate Instance { get; private set; }

    private void Awake()
    {
        Instance = this;
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }
}
