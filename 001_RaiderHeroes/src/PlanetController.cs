using UnityEngine;

/// <summary>
/// The planet scene; PlanetController3D shows the planet in 3D.
/// </summary>
public class PlanetController : MonoBehaviour
{
    public static PlanetController Instance { get; private set; }

    public PlanetController3D PlanetController3D;

    private void Awake()
    {
        Instance = this;
    }
}

public class PlanetController3D : MonoBehaviour
{
    public PlanetData PlanetData;
}
