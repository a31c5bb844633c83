using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The right-side UI layer; it runs its queued UI actions one at a time.
/// </summary>
public class RightLayer : MonoBehaviour
{
    public static RightLayer Instance { get; private set; }

    private readonly List<Action> _uiActions = new List<Action>();
    private bool _closeNextFrame;

    private void Awake()
    {
        Instance = this;
    }

    public void RemoveNextUiAction()
    {
        if (_uiActions.Count > 0)
        {
            _uiActions.RemoveAt(0);
        }
    }

    /// <summary>
    /// Hides the layer at the next frame.
    /// </summary>
    public void CloseNextFrame()
    {
        _closeNextFrame = true;
    }

    private void Update()
    {
        if (_closeNextFrame)
        {
            _closeNextFrame = false;
            gameObject.SetActive(false);
        }
    }
}
