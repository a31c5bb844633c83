/*
 * Same check as the M_ClickBtn guide, but with a menu clickable effect that is hidden and reshown
 * rather than destroyed; the button's tag id keys both the check and the effect.
 */
using UnityEngine;
using UnityEngine.UI;

public struct S_GuideButtonByTagId2 : IExposedObj
{
    private Button _btn;
    private int _btnTagId;

    public S_GuideButtonByTagId2(Button btn, int btnTagId)
    {
        _btn = btn;
        _btnTagId = btnTagId;
    }

    public bool Check()
    {
        M_ClickBtn clickBtn = SingletonMark.TryGetMark<M_ClickBtn>();
        if (clickBtn != null && clickBtn.CheckItem(_btnTagId))
        {
            return true;
        }

        return false;
    }

    public void AddEffect()
    {
        var effect = EffectManager.FindEffect<EffectMenuUIClickable>(_btn.transform, _btnTagId);
        if (effect == null)
        {
            new EffectMenuUIClickable(_btn.transform, _btnTagId);
        }
        else
        {
            // Reuses the effect that RemoveEffect only hid, rather than building a new one.
            effect.ShowEffect();
        }
    }

    public void RemoveEffect()
    {
        var effect = EffectManager.FindEffect<EffectMenuUIClickable>(_btn.transform, _btnTagId);
        if (effect != null)
        {
            effect.HideEffect();
        }
    }
}
