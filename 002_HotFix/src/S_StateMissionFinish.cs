/*
 * Like the ahead variant, but driven by the M_StateMissionFinish mark and tag 1068: the indexed
 * button is highlighted while the mark accepts its index.
 */
using UnityEngine.UI;

public struct S_StateMissionFinish : IExposedObj
{
    private Button _btn;
    private int _index;

    public S_StateMissionFinish(Button btn, int index)
    {
        _btn = btn;
        _index = index;
    }

    public bool Check()
    {
        M_StateMissionFinish m = SingletonMark.TryGetMark<M_StateMissionFinish>();
        if (m != null && m.CheckItem(_index))
        {
            return true;
        }

        return false;
    }

    public void AddEffect()
    {
        var effect = EffectManager.FindEffect<EffectDialogClickable>(_btn.transform, 1068);
        if (effect == null)
        {
            new EffectDialogClickable(_btn.transform, 1068);
        }
    }

    public void RemoveEffect()
    {
        var effect = EffectManager.FindEffect<EffectDialogClickable>(_btn.transform, 1068);
        // Does nothing when no effect with tag 1068 is on the button.
        effect?.DestroyEffect();
    }
}
