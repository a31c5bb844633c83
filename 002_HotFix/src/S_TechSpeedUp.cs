/*
 * Guides the tech speed-up button: Check is true whenever an M_TechSpeedUp mark exists, and the
 * clickable effect tagged 1047 carries a click callback that ends the guide.
 */
using UnityEngine.UI;

public struct S_TechSpeedUp : IExposedObj
{
    private Button _btn;

    public S_TechSpeedUp(Button btn)
    {
        _btn = btn;
    }

    public bool Check()
    {
        M_TechSpeedUp techSpeedUp = SingletonMark.TryGetMark<M_TechSpeedUp>();
        if (techSpeedUp != null)
        {
            return true;
        }
        return false;
    }

    public void AddEffect()
    {
        var effect = EffectManager.FindEffect<EffectDialogClickable>(_btn.transform, 1047);
        if (effect == null)
        {
            effect = new EffectDialogClickable(_btn.transform, 1047);
        }

        // Set on new and existing effects alike; a click destroys the effect and removes the mark,
        // so later checks return false.
        effect.SetClickCallback(() =>
        {
            effect.DestroyEffect();
            M_TechSpeedUp m = SingletonMark.TryGetMark<M_TechSpeedUp>();
            m?.RemoveSelf();
        });
    }

    public void RemoveEffect()
    {
        var effect = EffectManager.FindEffect<EffectDialogClickable>(_btn.transform, 1047);
        effect?.DestroyEffect();
    }
}
