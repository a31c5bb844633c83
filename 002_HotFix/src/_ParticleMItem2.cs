/*
 * One cell of the particle grid and a tab in a TabHelper. It shows a particle's icon, quality tint
 * and new badge, or an empty cell that cannot be clicked. Taps go through the helper so selection
 * is decided in one place.
 */
using UnityEngine;
using UnityEngine.UI;

public class _ParticleMItem2 : JDBehaviour, ITab
{
    private Image _qua;
    private Image _icon;
    private Button _btnShowInfo;
    private GameObject _select;
    private GameObject _new;
    private Text _particleMLv;
    public P_ParticleM _info;
    private TabHelper _tabs;

    public override void Awake()
    {
        base.Awake();
        _icon = transform.Find<Image>("ImageIcon");
        _qua = transform.Find<Image>("ImageQua");
        _particleMLv = transform.Find<Text>("Text");
        _new = transform.Find("New").gameObject;
        _btnShowInfo = transform.Find<Button>("ImageIcon");
        _select = transform.Find("Select").gameObject;
        _btnShowInfo.onClick.SetListener(delegate
        {
            Game.Instance.AudioManager.PlaySound(AudioType.Sound, 71);
            // Selection is routed through the helper, keyed by the particle id, rather than set
            // here directly.
            _tabs.ClickBySpId(_info.id);
        });
    }

    public void Refresh(P_ParticleM info, TabHelper tabs)
    {
        _info = info;
        _tabs = tabs;
        if (info == null)
        {
            _btnShowInfo.interactable = false;
            _icon.gameObject.SetActive(false);
            _qua.gameObject.SetActive(false);
            _new.SetActive(false);
        }
        else
        {
            _btnShowInfo.interactable = true;
            _icon.gameObject.SetActive(true);
            _qua.gameObject.SetActive(true);
            var newsp = ItemForShow.Create(info.itemid, 1, info.id);
            _new.SetActive(Singleton<ParticleMInfo>.Instance.IsParticleMNew(info.id));
            _qua.color = _ColorConfig.GetQuaColorHSV(newsp.GetQua());
            _icon.sprite = newsp.GetIcon();
        }
    }

    public int SpId { get; set; }

    public int Index { get; set; }

    public void Select()
    {
        _select.SetActive(true);
        // An empty cell still shows the selection frame but has no new state to clear.
        if (_info == null)
        {
            return;
        }

        // Selecting marks the particle as seen, then reads the flag again to update the badge.
        Singleton<ParticleMInfo>.Instance.SetParticleOld(_info.id);
        _new.SetActive(Singleton<ParticleMInfo>.Instance.IsParticleMNew(_info.id));
    }

    public void Unselect()
    {
        _select.SetActive(false);
    }

    public void Click()
    {
    }

    /// <summary>
    /// Only cells holding a particle are selectable.
    /// </summary>
    public bool CanBeSelect()
    {
        return _info != null;
    }
}
