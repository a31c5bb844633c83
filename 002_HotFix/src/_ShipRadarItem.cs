/*
 * Shows a ship's radar slot. Building 11 being active decides whether it is locked. When unlocked,
 * it shows either the equipped radar's quality color and icon or an empty slot with an equip
 * effect. Clicking runs the optional callback and then opens the _D_Radar dialog.
 */
using UnityEngine;
using UnityEngine.UI;

public class _ShipRadarItem
{
    private GameObject m_RadarIcon;
    private Image m_RadarQuaImg;
    private Image m_RadarIconImg;
    private GameObject m_RadarLocked;
    private GameObject m_RadarFree;
    private Button m_Button_RadarInfo;
    private EquipEffect _equipEffect;

    private readonly Transform _transform;

    public _ShipRadarItem(Transform t)
    {
        _transform = t;
        m_RadarIcon = _transform.Find("01/Image").gameObject;
        m_RadarQuaImg = _transform.Find<Image>("01/Image", true);
        m_RadarIconImg = _transform.Find<Image>("01/Image/ShipIcon_01", true);
        m_RadarLocked = _transform.Find("01/Lock").gameObject;
        m_RadarFree = _transform.Find("01/Image_Free").gameObject;
        m_Button_RadarInfo = _transform.Find<Button>("01", true);
        _equipEffect = new EquipEffect(m_RadarFree.transform);
    }

    /// <summary>
    /// Set only by RefreshLockState. ShowRadar reads it right after calling that method.
    /// </summary>
    private bool _unlock;
    /// <summary>
    /// The state is reset first, with the lock state recomputed and the effect turned off. While
    /// locked, the method stops after that and binds no click handler.
    /// </summary>
    public void ShowRadar(int shipid, System.Action _doCallback)
    {
        RefreshLockState();
        _equipEffect.OnDisable();
        if (_unlock)
        {
            var radar = Uinfo.Instance.Radar.GetShipRadarInfo(shipid);
            if (radar != null)
            {
                m_RadarFree.SetActive(false);
                m_RadarIcon.SetActive(true);
                m_RadarQuaImg.color = _ColorConfig.GetQuaColorHSV(Cfg.Radar.GetQuailty(radar.radar_id));
                m_RadarIconImg.sprite = Cfg.Radar.GetIcon2(radar.radar_id);
            }
            else
            {
                m_RadarFree.SetActive(true);
                m_RadarIcon.SetActive(false);
                _equipEffect.OnEnable();
            }
            UguiExtension.SetListener(m_Button_RadarInfo.onClick, () =>
            {
                if (_doCallback != null)
                {
                    _doCallback();
                }
                DialogManager.Show<_D_Radar>().OnShow(shipid);
            });
        }
    }

    /// <summary>
    /// Public, so the lock overlay can be updated without redrawing the radar. It sets the icon
    /// visible when unlocked and always hides the empty slot.
    /// </summary>
    public void RefreshLockState()
    {
        this._unlock = Uinfo.Instance.Building.IsBuildingActive(11);
        m_RadarLocked.SetActive(!_unlock);
        m_RadarIcon.SetActive(_unlock);
        m_RadarFree.SetActive(false);
    }

}
