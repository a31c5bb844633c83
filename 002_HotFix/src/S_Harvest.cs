/*
 * Marks a produce item's harvest button with the clickable effect tagged 1046 while the M_Harvest
 * mark accepts that item; a null item never qualifies.
 */
using UnityEngine;
using UnityEngine.UI;

public struct S_Harvest : IExposedObj
{
    private Button _btn;
    private P_ProduceItem _item;
    public S_Harvest(Button btn, P_ProduceItem item)
    {
        _btn = btn;
        _item = item;
    }

    public bool Check()
    {
        M_Harvest harvest = SingletonMark.TryGetMark<M_Harvest>();
        if (harvest != null && _item != null && harvest.CheckItem(_item))
        {
            return true;
        }
        return false;
    }

    public void AddEffect()
    {
        var effect = EffectManager.FindEffect<EffectDialogClickable>(_btn.transform, 1046);
        // Looked up first, so repeated calls do not stack a second effect.
        if (effect == null)
        {
            new EffectDialogClickable(_btn.transform, 1046);
        }
    }

    public void RemoveEffect()
    {
        var effect = EffectManager.FindEffect<EffectDialogClickable>(_btn.transform, 1046);
        effect?.DestroyEffect();
    }
}
