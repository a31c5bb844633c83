/*
 * Shows a reform result: the current matrix beside a preview built from the rolled data. Reserve
 * sends 0 and replace sends 1 to CheckRefreshParticleMatrix, and both then close. Both handlers
 * read _info, so OnShow must run before either button is clicked.
 */
using UnityEngine;
using UnityEngine.UI;

public class _D_ParticleMReformConfirm : Dialog
{
    private Button _reserve;
    private Button _replace;
    private ParticleMReformItem _oldItem;
    private ParticleMReformItem _newItem;
    private P_ParticleM _info;

    protected override void InitRef()
    {
        _reserve = this.Find<Button>("Main_01/Btn_reserve");
        _replace = this.Find<Button>("Main_01/Btn_replace");
        _oldItem = Find("Main_01/Inf_01").AddBehaviour<ParticleMReformItem>();
        _newItem = Find("Main_01/Inf_02").AddBehaviour<ParticleMReformItem>();
    }

    public override bool IsFullScreen()
    {
        return false;
    }

    protected override void OnCreate()
    {
        _reserve.onClick.AddListener(() =>
        {
            Singleton<ParticleMInfo>.Instance.CheckRefreshParticleMatrix(_info, 0, null);
            Close();
        });
        _replace.onClick.AddListener(() =>
        {
            Singleton<ParticleMInfo>.Instance.CheckRefreshParticleMatrix(_info, 1, null);
            Close();
        });
    }

    public void OnShow(P_ParticleM info, P_ReformPar newData)
    {
        _info = info;
        var newPm = Singleton<ParticleMInfo>.Instance.GetReformTempInfoByAttr(info, newData);
        _oldItem.Refresh(_info);
        // The preview gets the current attributes as well, next to its rolled ones.
        _newItem.Refresh(newPm, _info.Attr);
    }
}
