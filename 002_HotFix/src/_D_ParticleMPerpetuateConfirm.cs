/*
 * Shows a small popup with a matrix icon and an OK button that closes it. OnShow(info) shows the
 * matrix's transparent icon, and the parameterless OnShow shows the sprite loaded once in InitRef.
 */
using UnityEngine;
using UnityEngine.UI;

public class _D_ParticleMPerpetuateConfirm : Dialog
{
    private Image _particleMIcon;

    private Button _ok;

    private Sprite _sprite;

    protected override void InitRef()
    {
        _ok = this.Find<Button>("Main2/Btn_ok");
        _particleMIcon = transform.Find<Image>("Main2/Content/Img_icon");
        _sprite = JDResources.Load<Sprite>("Equip/66007");
    }

    public override bool IsFullScreen()
    {
        return false;
    }

    protected override void OnCreate()
    {
        _ok.onClick.AddListener(Close);
    }

    public void OnShow(P_ParticleM info)
    {
        _particleMIcon.sprite = Singleton<ParticleMInfo>.Instance.GetTransparentIcon(info.id);
    }

    public void OnShow()
    {
        _particleMIcon.sprite = _sprite;
    }
}
