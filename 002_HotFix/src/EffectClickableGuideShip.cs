/*
 * Attaches a tilted marker effect to a guide ship transform that can later be shown or hidden. The
 * constructor instantiates the prefab at the parent's origin, sizes it with OnScale, uses the
 * returned inverse scale to raise it by half the box collider height when one exists, and sets
 * layer 15 on the whole effect hierarchy. ShowEffect and HideEffect only toggle its active state.
 */
using System;
using UnityEngine;

public class EffectClickableGuideShip : IEffectLayer, IEffectOnOff, IEffectScaleBuilding
{
    private GameObject _effect1;
    private Transform _parent;
    private static string path1 = "PFB_Guide_Finger_circular2";

    public EffectClickableGuideShip(Transform parent)
    {
        _parent = parent;
        var prefab1 = JDResources.Load<GameObject>(path1);

        var effect1 = UnityEngine.Object.Instantiate(prefab1) as GameObject;
        _effect1 = effect1;
        _effect1.transform.SetParent(parent);
        _effect1.transform.localPosition = Vector3.zero;
        _effect1.transform.eulerAngles = Vector3.zero;
        _effect1.transform.Rotate(new Vector3(35f, -35f, 0f));
        _effect1.SetActive(true);
        var scale = OnScale();

        var building_boxCollider = parent.GetComponent<BoxCollider>();
        if (building_boxCollider != null)
        {
            var y = building_boxCollider.bounds.size.y;
            // World-space collider height is converted to parent-local units: a height of 6 with
            // parent x scale 3 gives local y 1, about 3 world units above the parent's origin.
            _effect1.transform.localPosition = new Vector3(0, y / 2 * scale.y, 0f);
        }

        OnLayer(15);
    }

    public Vector3 OnScale()
    {
        var scale = Vector3.one;
        var globalScale = _parent.transform.lossyScale;
        float lx = 1f / globalScale.x;
        scale.x = lx;
        scale.y = lx;
        scale.z = lx;
        // Multiplying by 1 / lossy x and 0.07 cancels the parent's scale, so the marker keeps a
        // similar world size on large and small ships.
        _effect1.transform.localScale = scale * 0.07f;
        return scale;
    }

    public void OnLayer(int layer)
    {
        _effect1.layer = layer;
        var childTrans = _effect1.GetComponentsInChildren<Transform>();
        foreach (var child in childTrans)
        {
            child.gameObject.layer = _effect1.layer;
        }
    }

    public void ShowEffect()
    {
        _effect1.SetActive(true);
    }

    public void HideEffect()
    {
        _effect1.SetActive(false);
    }
}
