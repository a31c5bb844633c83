/*
 * Holds one active flag per light pot, read through isActive.
 */
using System;
using UnityEngine;
using Object = UnityEngine.Object;

class _LightPotRunner_new
{
    private bool _active;

    public bool isActive { get { return _active; } }

    public void SetActive(bool x)
    {
        _active = x;
    }
}
