/*
 * Highlights the train button for a captain id while the M_TrainCaptain mark accepts that id,
 * using the clickable effect tagged 1051, which is created only if missing and destroyed on
 * removal.
 */
using UnityEngine.UI;

public struct S_TrainCaptain : IExposedObj
{
    private Button _btn;
    private int _cid;
    public S_TrainCaptain(Button btn, int cid)
    {
        _btn = btn;
        _cid = cid;
    }

    public bool Check()
    {
        M_TrainCaptain trainCaptain = SingletonMark.TryGetMark<M_TrainCaptain>();
        if (trainCaptain != null && trainCaptain.CheckItem(_cid))
        {
            return true;
        }
        return false;
    }

    public void AddEffect()
    {
        var effect = EffectManager.FindEffect<EffectDialogClickable>(_btn.transform, 1051);
        if (effect == null)
        {
            // Not stored; both methods reach it through FindEffect.
            new EffectDialogClickable(_btn.transform, 1051);
        }
    }

    public void RemoveEffect()
    {
        var effect = EffectManager.FindEffect<EffectDialogClickable>(_btn.transform, 1051);
        effect?.DestroyEffect();
    }
}
