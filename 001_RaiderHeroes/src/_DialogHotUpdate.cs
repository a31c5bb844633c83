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

    /// <summary>
    /// Shows the dialog with the hot-update loading mark while the version is checked.
    /// </summary>
    public void CheckVersionOnClickButton()
    {
        gameObject.SetActive(true);
        _NetworkLoading.Instance.Show(Constant.NetworkLoadingIndex_HotUpdate, 15f);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }
}
