/*
 * Highlights a button for one cfg_manufactory row while the M_MakeEquip mark accepts that row
 * through CheckListItem; the clickable effect tagged 1041 is added once and destroyed on removal.
 */
using UnityEngine;
using UnityEngine.UI;

public struct S_MakeEquipBtn : IExposedObj
{
    private Button   _btn;
    private cfg_manufactory _info;

    public S_MakeEquipBtn(Button btn, cfg_manufactory info)
    {
        _btn  = btn;
        _info = info;
    }

    public bool Check()
    {
        M_MakeEquip makeEquip = SingletonMark.TryGetMark<M_MakeEquip>();
        if (makeEquip != null && makeEquip.CheckListItem(_info))
        {
            return true;
        }
        return false;
    }

    public void AddEffect()
    {
        // Checked first, so a second AddEffect does not create another effect on the same button.
        var effect = EffectManager.FindEffect<EffectDialogClickable>(_btn.transform, 1041);
        if (effect == null)
        {
            new EffectDialogClickable(_btn.transform, 1041);
        }
    }

    public void RemoveEffect()
    {
        var effect = EffectManager.FindEffect<EffectDialogClickable>(_btn.transform, 1041);
        effect?.DestroyEffect();
    }
}
