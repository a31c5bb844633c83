/*
 * Runs a guide step that sets the process-reward mark on Start and then listens for dialog closes.
 * It finishes once the closed dialog is the current _D_ShowRewards instance. On kill it removes
 * the mark and destroys the clickable dialog effects found for 1069.
 */
using System.Collections.Generic;

public class G_GetStateMissionProcessReward : GuideFlow
{
    public G_GetStateMissionProcessReward(int mid,string str) : base(mid,str)
    {
    }

    protected override void Start()
    {
        M_GetStateMissionProcessReward.Mark();
        EventCenter.Instance.DialogClose.AddListener(OnGetRewardClose);
    }

    void OnGetRewardClose(Dialog dialog)
    {
        if(DialogManager.GetInstanceOfDialog<_D_ShowRewards>() == dialog)
        {
            // Unsubscribing before OnFinish stops later dialog closes from reaching a step that is
            // already done.
            EventCenter.Instance.DialogClose.RemoveListener(OnGetRewardClose);
            OnFinish();
        }
    }

    public override void OnKill()
    {
        SingletonMark<M_GetStateMissionProcessReward>.Remove();
        List<EffectDialogClickable> effects = EffectManager.FindEffects<EffectDialogClickable>(1069);
        for (int i = 0; i < effects.Count; i++)
        {
            effects[i].DestroyEffect();
        }
    }
}
