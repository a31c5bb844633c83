using UnityEngine;

/// <summary>
/// The dialog for choosing the servers to connect to, for tests.
/// </summary>
public class _DialogConnectSetting : MonoBehaviour
{
    public static _DialogConnectSetting Instance { get; private set; }

    /// <summary>
    /// Opens the test buttons without the password.
    /// </summary>
    public bool EnableHallTestLogin;

    public int PlatfomId;

    private void Awake()
    {
        Instance = this;
    }

    public void Show()
    {
        gameObject.SetActive(true);
    }

    /// <summary>
    /// Switches to the test servers' list and shows it.
    /// </summary>
    public void HanldUpdate()
    {
        Network.UseTestServer = true;
        Show();
    }
}
