using UnityEngine;

/// <summary>
/// The city scene.
/// </summary>
public class CityController : MonoBehaviour
{
    public static CityController Instance { get; private set; }

    /// <summary>
    /// True on the first entry into the city since the game started.
    /// </summary>
    public bool isFirstTime = true;

    private void Awake()
    {
        Instance = this;
    }

    /// <summary>
    /// A reconnect is taking long: the city shows the reconnect state, hiding itself.
    /// </summary>
    public void OnReconnect()
    {
        gameObject.SetActive(false);
    }
}
