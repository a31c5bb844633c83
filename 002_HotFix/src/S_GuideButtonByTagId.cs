/*
 * Highlights a button while the M_ClickBtn mark accepts its tag id; the same id is the tag under
 * which the clickable effect is looked up, created and destroyed.
 */
using UnityEngine.UI;

public struct S_GuideButtonByTagId : IExposedObj
{
    private Button _btn;
    private int _btnTagId;
    public S_GuideButtonByTagId(Button btn, int btnTagId)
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
        var effect = EffectManager.FindEffect<EffectDialogClickable>(_btn.transform, _btnTagId);
        // Only created when none is found, so repeated calls keep a single effect.
        if (effect == null)
        {
            new EffectDialogClickable(_btn.transform, _btnTagId);
        }
    }

    public void RemoveEffect()
    {
        var effect = EffectManager.FindEffect<EffectDialogClickable>(_btn.transform, _btnTagId);
        effect?.DestroyEffect();
    }
}
