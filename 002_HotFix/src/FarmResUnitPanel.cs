/*
 * A unit panel whose Load step performs no setup at all.
 */
using UnityEngine;

public class FarmResUnitPanel : UnitPanel
{
    _FarmResLoading _farmResLoading;
    public override void Load()
    {
    }
}
