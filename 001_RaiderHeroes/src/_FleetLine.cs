/*
 * Shows or hides a fleet line root together with each light pot in _lightPotList, which has to be
 * filled before SetVisible runs.
 */
using System.Collections.Generic;
using UnityEngine;

public class _FleetLine : MonoBehaviour
{
    [SerializeField]
    private _LightPotRunner _ligthPot;
    [SerializeField]
    private Transform _lineRoot;
    [SerializeField]
    private float dis;

    public List<_LightPotRunner> _lightPotList;

    public void SetVisible(bool visible)
    {
        _lineRoot.gameObject.SetActive(visible);

        int potCount = _lightPotList.Count;
        for (int i = 0; i < potCount; i++)
        {
            _lightPotList[i].gameObject.SetActive(visible);
        }
    }
}
