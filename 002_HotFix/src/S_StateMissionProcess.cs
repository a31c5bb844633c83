/*
 * Highlights the process reward button at an index with the clickable effect tagged 1069 while the
 * M_GetStateMissionProcessReward mark accepts that index, but only once the dialog gate passes.
 */
using UnityEngine.UI;

public struct S_StateMissionProcess : IExposedObj
{
    private Button _btn;
    private int _index;

    public S_StateMissionProcess(Button btn, int index)
    {
        _btn = btn;
        _index = index;
    }

    public bool Check()
    {
        // Unless the state mission dialog is open and this button is visible, no highlight is
        // requested.
        if (!(DialogManager.IsDialogShown<_D_StateMission>() && _btn.gameObject.activeInHierarchy))
        {
            return false;
        }

        // Past the gate the result rests on this mark alone; a missing mark, or one that rejects
        // the index, gives false.
        M_GetStateMissionProcessReward m = SingletonMark.TryGetMark<M_GetStateMissionProcessReward>();
        if (m != null && m.CheckItem(_index))
        {
            return true;
        }

        return false;
    }

    public void AddEffect()
    {
        var effect = EffectManager.FindEffect<EffectDialogClickable>(_btn.transform, 1069);
        if (effect == null)
        {
            new EffectDialogClickable(_btn.transform, 1069);
        }
    }

    public void RemoveEffect()
    {
        var effect = EffectManager.FindEffect<EffectDialogClickable>(_btn.transform, 1069);
        effect?.DestroyEffect();
    }
}
