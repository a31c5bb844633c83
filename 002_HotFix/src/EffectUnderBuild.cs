/*
 * Places a named effect under a building and sizes it to the building's footprint. The constructor
 * instantiates the prefab, sets layer 0 through its hierarchy, parents it at the parent's origin
 * with no local rotation, and calls OnScale; ShowEffect and HideEffect toggle it afterwards.
 */
using UnityEngine;
using System;

public class EffectUnderBuild : IEffectLayer, IEffectScaleBuilding, IEffectOnOff
{
    private GameObject _effect;
    private Transform _parent;
    private static string path = "PFB_building_clickable01";

    public EffectUnderBuild(Transform parent, string name)
    {
        _parent = parent;
        var prefab = JDResources.Load<GameObject>(path);
        var effect = UnityEngine.Object.Instantiate(prefab) as GameObject;
        _effect = effect;
        effect.name = name;
        OnLayer(0);
        effect.transform.SetParent(parent);
        effect.transform.localPosition = Vector3.zero;
        effect.transform.localRotation = Quaternion.Euler(new Vector3(0f, 0f, 0f));
        OnScale();
        effect.SetActive(true);
    }

    public void OnLayer(int layer)
    {
        _effect.layer = layer;
        var childTrans = _effect.GetComponentsInChildren<Transform>();
        foreach (var child in childTrans)
        {
            child.gameObject.layer = _effect.layer;
        }
    }

    public Vector3 OnScale()
    {
        var scale = Vector3.one;
        var globalScale = _parent.transform.lossyScale;
        float lx = 1f / globalScale.x;
        scale.x = lx;
        scale.y = lx;
        scale.z = lx;
        //solve renderer size
        var _building_Renderer = _parent.GetComponent<MeshRenderer>();
        if(_building_Renderer != null)
        {
            // The smaller of the renderer's world width and depth, turned into parent-local units
            // by the inverse x scale, drives the size: parent scale 2 with bounds 30 by 20 gives
            // min(15, 10) = 10 and a factor 10 / 15 + 0.1 ≈ 0.77.
            float _scale = Math.Min(_building_Renderer.bounds.size.x * scale.x, _building_Renderer.bounds.size.z * scale.z);
            _effect.transform.localScale = scale * (_scale / 15f + 0.1f);
        }
        else
        {
            // Without a MeshRenderer on the parent only the inverse scale is applied, so the
            // effect's world size matches its prefab.
            _effect.transform.localScale = scale;
        }
        
        return scale;
    }

    public void ShowEffect()
    {
        _effect.SetActive(true);
    }

    public void HideEffect()
    {
        _effect.SetActive(false);
    }
}
