/*
 * Guide highlight for a button tied to the M_DrawShip mark: Check is true when that mark exists
 * and accepts this id, and the clickable effect is found, created or destroyed by button and tag.
 */
using UnityEngine.UI;

public struct S_DrawShip : IExposedObj
{
    private Button _btn;
    private int _id;
    private int _tag;
    public S_DrawShip(Button btn, int id, int tag)
    {
        _btn = btn;
        _id = id;
        _tag = tag;
    }

    public bool Check()
    {
        M_DrawShip drawShip = SingletonMark.TryGetMark<M_DrawShip>();
        if (drawShip != null && drawShip.CheckItem(_id))
        {
            return true;
        }
        return false;
    }

    public void AddEffect()
    {
        var effect = EffectManager.FindEffect<EffectDialogClickable>(_btn.transform, _tag);
        // Created only when absent, so repeated AddEffect calls leave one effect per button and
        // tag.
        if (effect == null)
        {
            new EffectDialogClickable(_btn.transform, _tag);
        }
    }

    public void RemoveEffect()
    {
        var effect = EffectManager.FindEffect<EffectDialogClickable>(_btn.transform, _tag);
        effect?.DestroyEffect();
    }
}
