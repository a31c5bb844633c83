using System;
using UnityEngine;

/// <summary>
/// Attach this to 3D models that are to be clickable
/// </summary>
public class _ModelClickable : MonoBehaviour
{
    private bool _hitUi;

    public Action OnClick;

    void OnMouseDown()
    {
        // A touch that lands on the UI is not a click on the model.
        _hitUi = UnityEngine.EventSystems.EventSystem.current != null && (UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject()
            || (Input.touchCount > 0 && UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject(Input.GetTouch(0).fingerId)));
    }

    void OnMouseUpAsButton()
    {
        if (!_hitUi && OnClick != null)
            OnClick();
    }

    public void RemoveAllListener()
    {
        OnClick = null;
    }
}
