/*
 * Same harvest check as the button variant, but shows the guide speed-up bubble tagged 1046; the
 * check needs a non-null item that the M_Harvest mark accepts.
 */
using UnityEngine.UI;

public struct S_HarvestBubble : IExposedObj
{
    private Button _btn;
    private P_ProduceItem _item;
    public S_HarvestBubble(Button btn, P_ProduceItem item)
    {
        _btn  = btn;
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
        var effect = EffectManager.FindEffect<EffectGuideSpeedUpBubble>(_btn.transform, 1046);
        if (effect == null)
        {
            new EffectGuideSpeedUpBubble(_btn.transform, 1046);
        }
    }

    public void RemoveEffect()
    {
        // Found by the same type and tag used to create it, then destroyed if present.
        var effect = EffectManager.FindEffect<EffectGuideSpeedUpBubble>(_btn.transform, 1046);
        effect?.DestroyEffect();
    }
}
