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
    }

    void OnMouseUpAsButton()
    {
        // _hitUi is never set, so this always logs false; OnClick is not called here.
        Debug.Log(_hitUi);

    }

    public void RemoveAllListener()
    {
        OnClick = null;
    }
}
