using UnityEngine;

/// <summary>
/// The city's UI layer over the planets: the planets' labels and the blur behind full screens.
/// </summary>
public class AstrUILayer : MonoBehaviour
{
    public static AstrUILayer Instance { get; private set; }

    [SerializeField]
    private _FleetPlanet[] _textItems;
    [SerializeField]
    private Transform _planetTextGroup;
    [SerializeField]
    private GameObject _blur;

    private void Awake()
    {
        Instance = this;
    }

    public _FleetPlanet GetTextItemByIndex(int index)
    {
        return _textItems[index];
    }

    /// <summary>
    /// The label group faces the camera.
    /// </summary>
    public void PlanetTextGroupMove(Transform cameraTransform)
    {
        _planetTextGroup.rotation = cameraTransform.rotation;
    }

    public static void ForceBlur(bool blur)
    {
        Instance._blur.SetActive(blur);
    }
}
