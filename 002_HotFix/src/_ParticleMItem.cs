/*
 * Shows the particle equipped in one slot, or a note when there is none. It has unload and reform
 * buttons and a decay countdown that RefreshTs keeps current.
 */
using UnityEngine;
using UnityEngine.UI;

public class _ParticleMItem : JDBehaviour
{
    private Image _imgParticleMIcon;
    private Image _imgParticleMQua;
    private Text _txtParticleMName;
    private Text _txtProperty;
    private Text _txtTime;
    private Button _btnUnload;
    private Button _btnReform;
    private GameObject _txtNote;
    private GameObject _particleMInfo;
    private P_ParticleM _info;

    public override void Awake()
    {
        base.Awake();
        _imgParticleMIcon = transform.Find<Image>("Info/Icon/ImageIcon");
        _imgParticleMQua = transform.Find<Image>("Info/Icon/ImageQua");
        _txtParticleMName = transform.Find<Text>("Info/TextName");
        _txtProperty = transform.Find<Text>("Info/TextProperty");
        _txtTime = transform.Find<Text>("Info/Text_time");
        _btnUnload = transform.Find<Button>("Info/ButtonUnload");
        _btnReform = transform.Find<Button>("Info/ButtonReform");
        _txtNote = transform.Find("Text_note").gameObject;
        _particleMInfo = transform.Find("Info").gameObject;
    }

    public void Refresh(P_ParticleM info)
    {
        _info = info;
        // Null data hides the whole Info group, buttons included, and shows the note instead.
        if (info == null)
        {
            _txtNote.SetActive(true);
            _particleMInfo.SetActive(false);
        }
        else
        {
            _txtNote.SetActive(false);
            _particleMInfo.SetActive(true);
            // Icon, quality and name come from the item display helper, created with count 1 and
            // the particle's own id.
            var pi = ItemForShow.Create(info.itemid, 1, info.id);
            _imgParticleMIcon.sprite = pi.GetIcon();
            _imgParticleMQua.color = _ColorConfig.GetQuaColorHSV(pi.GetQua());
            _txtParticleMName.text = pi.GetName();
            _txtProperty.text = Singleton<ParticleMInfo>.Instance.GetAttrAllDesc(info.id);
            RefreshTs(TimeManager.ServerTimestamp);


            // Listeners are rebound on each Refresh and capture this call's info, so a click acts
            // on the particle last shown.
            _btnReform.onClick.SetListener(delegate
            {
                AudioManager.Instace.PlaySound(AudioType.Sound, 108);

                DialogManager.Show<_D_ParticleMReform>()
                    .OnShow(info, PMReform.Reform);
            });

            _btnUnload.onClick.SetListener(delegate
            {
                AudioManager.Instace.PlaySound(AudioType.Sound, 111);
                Singleton<ParticleMInfo>.Instance.TakeOfParticleM(info);
            });
        }
    }

    public void RefreshTs(long nowTs)
    {
        if (_info == null)
        {
            return;
        }

        if (!_info.IsPermanent())
        {
            // Same countdown rule as the detail panel: ts minus now, never below 0. Permanent
            // particles show no time.
            int ts = Mathf.Max(0, _info.ts - (int)nowTs);
            _txtTime.text = Lang.Get("<Color=#00ccffff>衰变：{0}</Color>", GLobal.TimeFormat3(ts));
        }
        else
        {
            _txtTime.text = string.Empty;
        }
    }
}
