using UnityEngine;

/// <summary>
/// The planet flash of a base warp: an entering flash keeps the planet it plays on.
/// </summary>
public class _BaseWarpEffectControl : MonoBehaviour
{
    private bool _isEntry;
    private GameObject _planetObj;

    public void Reset()
    {
        _isEntry = false;
        _planetObj = null;
    }

    public void Init(bool isEntry, GameObject planetObj)
    {
        _isEntry = isEntry;
        _planetObj = planetObj;
    }
}
