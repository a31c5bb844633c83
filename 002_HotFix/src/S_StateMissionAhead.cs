/*
 * Highlights the state mission button at an index while the M_StateMissionAhead mark accepts that
 * index, with the clickable effect tagged 1067 added once and destroyed on removal.
 */
using UnityEngine.UI;

public struct S_StateMissionAhead : IExposedObj
{
    private Button _btn;
    private int _index;

    public S_StateMissionAhead(Button btn, int index)
    {
        _btn = btn;
        _index = index;
    }

    public bool Check()
    {
        M_StateMissionAhead m = SingletonMark.TryGetMark<M_StateMissionAhead>();
        if (m != null && m.CheckItem(_index))
        {
            return true;
        }

        return false;
    }

    public void AddEffect()
    {
        var effect = EffectManager.FindEffect<EffectDialogClickable>(_btn.transform, 1067);
        // One effect per button and tag: an existing one is left as it is.
        if (effect == null)
        {
            new EffectDialogClickable(_btn.transform, 1067);
        }
    }

    public void RemoveEffect()
    {
        var effect = EffectManager.FindEffect<EffectDialogClickable>(_btn.transform, 1067);
        effect?.DestroyEffect();
    }
}
