using UnityEngine;

/// <summary>
/// A planet's name label in the city view, following its planet on screen.
/// </summary>
public class _FleetPlanet : MonoBehaviour
{
    /// <summary>
    /// True while a touch may still be a tap on a planet model; a drag clears it.
    /// </summary>
    public static bool punchModel;

    public Transform planet;

    public void OnItemMove()
    {
        transform.position = Camera.main.WorldToScreenPoint(planet.position);
    }
}
