using UnityEngine;

/// <summary>
/// Marks a UI camera that follows the screen's size; the camera itself already renders to the
/// whole screen, so there is nothing to change on it here.
/// </summary>
public class CameraAdapt : MonoBehaviour
{
}
