/*
 * Spawns a one-shot effect under a given transform and removes it after one second. The
 * constructor loads and instantiates the prefab, sets layer 10 on its whole hierarchy, parents it
 * at the parent's origin with a fixed tilt, sizes it with OnScale, then schedules AutoDestory.
 */
using UnityEngine;
using System;

public class EffectBuildingUnlock : IEffectAutoDestory, IEffectLayer, IEffectScaleBuilding
{
    private const string path = "PFB_button_unlock_03";
    private GameObject _effect;
    private Transform _parent;

    public EffectBuildingUnlock(Transform parent)
    {
        _parent = parent;
        var prefab = JDResources.Load<GameObject>(path);
        var effect = UnityEngine.Object.Instantiate(prefab) as GameObject;
        _effect = effect;
        OnLayer(10);
        effect.transform.SetParent(parent);
        effect.transform.localPosition = Vector3.zero;
        effect.transform.eulerAngles = Vector3.zero;
        effect.transform.Rotate(new Vector3(35f, -35f, 0f));
        OnScale();
        effect.SetActive(true);
        AutoDestory(1f);
    }

    public Vector3 OnScale()
    {
        var scale = Vector3.one;
        var globalScale = _parent.transform.lossyScale;
        float lx = 1f / globalScale.x;
        scale.x = lx;
        scale.y = lx;
        scale.z = lx;
        // Dividing by the parent's lossy x scale cancels that scale: with parent x scale 2 the
        // local scale is 0.5 × 0.09 = 0.045, so the effect stays about 0.09 in world size.
        _effect.transform.localScale = scale * 0.09f;
        return scale;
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

    public void AutoDestory(float delay)
    {
        _Scheduler.Instance.PerformWithDelay(delay, () =>
        {
            // Unity's overloaded null check also treats an effect already destroyed along with its
            // parent as null, so the delayed destroy is skipped then.
            if (_effect!= null)
                UnityEngine.Object.Destroy(_effect);

        });
    }
}
