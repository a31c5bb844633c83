/*
 * Non-fullscreen dialog that shows a particle module before and after an upgrade side by side, and
 * closes from its OK button.
 */
using UnityEngine;
using UnityEngine.UI;
public class _D_ParticleMUpgradeConfirm : Dialog
{
    private ParticleMReformItem _oldItem;
    private ParticleMReformItem _newItem;
    private Button _ok;

    protected override void InitRef()
    {
        _ok = Find<Button>("Main_02/Btn_ok");
        _oldItem = Find("Main_02/Inf_01").gameObject.AddBehaviour<ParticleMReformItem>();
        _newItem = Find("Main_02/Inf_02").gameObject.AddBehaviour<ParticleMReformItem>();
    }

    public override bool IsFullScreen()
    {
        return false;
    }
    protected override void OnCreate()
    {
        _ok.onClick.AddListener(Close);
    }

    public void OnShow(P_ParticleM oldInfo,P_ParticleM newInfo)
    {
        _oldItem.Refresh(oldInfo);
        // Passing the old attribute ids makes the new item colour only the attributes the upgrade
        // added.
        _newItem.Refresh(newInfo,oldInfo.Attr);

    }
}
