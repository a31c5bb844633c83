using System;
using UnityEngine;

/// <summary>
/// The city scene's events.
/// </summary>
public class _JDSceneManager : MonoBehaviour
{
    public static _JDSceneManager Instance { get; private set; }

    /// <summary>
    /// Runs with the camera's position before it moved.
    /// </summary>
    public event Action<Vector3> OnCityMove;

    private void Awake()
    {
        Instance = this;
    }

    public void InvokeCityMove(Vector3 oldPos)
    {
        if (OnCityMove != null)
        {
            OnCityMove(oldPos);
        }
    }
}
