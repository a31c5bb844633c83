using UnityEngine;

/// <summary>
/// Keeps its object turned the same way as the main camera, so it always faces the view.
/// </summary>
public class _BillBoard : MonoBehaviour
{
    void LateUpdate()
    {
        Camera cam = Camera.main;
        if (cam != null)
            transform.rotation = cam.transform.rotation;
    }
}
