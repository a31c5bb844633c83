/*
 * Adds equip and reform buttons to a particle detail panel. It attaches a _ParticleMDetailItem1 to
 * the same object, which finds its children under this transform, and forwards refresh, timing and
 * height calls to it.
 */
using UnityEngine;
using UnityEngine.UI;

public class _ParticleMDetailItem2 : JDBehaviour
{
    private _ParticleMDetailItem1 _detail;
    private Button _equipBtn;
    private Button _reformBtn;
    private GameObject _particleMNew;
    private P_ParticleM _info;
    private int _shipId;

    public override void Awake()
    {
        base.Awake();
        _particleMNew = transform.Find("New").gameObject;
        _detail = gameObject.AddBehaviour<_ParticleMDetailItem1>();
        _equipBtn = transform.Find<Button>("Btns/Btn_equip");
        _reformBtn = transform.Find<Button>("Btns/Btn_reform");

        // Opening reform also clears the detail area of the _D_ParticleM dialog when that instance
        // exists.
        _reformBtn.onClick.AddListener(delegate
        {
            DialogManager.Show<_D_ParticleMReform>()
                .OnShow(_info, PMReform.Reform);
            var dialog = DialogManager.GetInstanceOfDialog<_D_ParticleM>();
            if (dialog != null)
            {
                dialog.ClearDetail();
            }
        });

        _equipBtn.onClick.AddListener(delegate
        {
            // Equips the shown particle onto the ship id passed in the last Refresh.
            Singleton<ParticleMInfo>.Instance.PutOnParticleM(_info, _shipId);
        });
    }

    public void Refresh(P_ParticleM clicked, int shipId, float minSize, float maxSize, float diffSize)
    {
        _shipId = shipId;
        _info = clicked;
        _detail.Refresh(clicked, minSize, maxSize, diffSize);
        _particleMNew.SetActive(Singleton<ParticleMInfo>.Instance.IsParticleMNew(clicked.id));
    }

    public void RefreshTs(long nowTs)
    {
        _detail.RefreshTs(nowTs);
    }

    public float GetHeight()
    {
        return _detail.GetHeight();
    }

    public void ResetHeight(float h)
    {
        _detail.ResetHeight(h);
    }
}
