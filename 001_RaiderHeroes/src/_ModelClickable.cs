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
        if (!_hitUi && OnClick != null)
        {
            OnClick();
        }

    }

    public void RemoveAllListener()
    {
        OnClick = null;
    }
}
