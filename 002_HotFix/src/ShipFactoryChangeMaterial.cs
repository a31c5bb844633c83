/*
 * Turns a light object on the shipyard on or off, depending on whether the building at the
 * position held in ProduceShipPosition is active.
 */
using UnityEngine;

public class ShipFactoryChangeMaterial : JDBehaviour
{
    private const int ProduceShipPosition = 7;

    private GameObject _lightObj;
    public override void Awake()
    {
        // Expects the light to be the last child of the first child of this object's first child.
        // A different hierarchy makes GetChild throw.
        Transform trans = transform.GetChild(0).GetChild(0);
        _lightObj = trans.GetChild(trans.childCount - 1).gameObject;
        // Once loading finishes, the light matches the building's current state.
        EventCenter.Instance.LoadingFinish.AddListener(() => 
        {
            if (Singleton<BuildingInfo>.Instance.IsBuildingActive(ProduceShipPosition))
            {
                SetLight();
            }
            else
            {
                SetDark();
            }
        });
        // Activation events only ever turn the light on. Nothing here turns it off except a later
        // loading-finish check.
        EventCenter.Instance.OnBuildingActive.AddListener((buildingPos) =>
        {
            if (buildingPos == ProduceShipPosition)
            {
                SetLight();
            }
        });
    }

    void SetLight()
    {
        if(_lightObj != null)
            _lightObj.SetActive(true);
    }

    void SetDark()
    {
        if(_lightObj != null)
            _lightObj.SetActive(false);
    }
}
