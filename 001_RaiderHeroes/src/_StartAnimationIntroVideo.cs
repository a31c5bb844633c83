using UnityEngine;

/// <summary>
/// The intro video played at the start.
/// </summary>
public class _StartAnimationIntroVideo : MonoBehaviour
{
    public static _StartAnimationIntroVideo Instance { get; private set; }

    private void Awake()
    {
        Instance = this;
    }

    public void DestroyGameObject()
    {
        Destroy(gameObject);
    }
}
