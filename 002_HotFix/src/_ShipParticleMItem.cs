/*
 * Shows a ship's particle-module slot in one of four states: hidden when ShouldShowSeasonButton is
 * false, locked below the unlock ship level, empty with an equip effect, or filled with a
 * quality-colored attribute icon. Only the empty and filled states get a click handler. That
 * handler runs the optional callback and then opens the _D_ParticleM dialog for the ship.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class _ShipParticleMItem
{
    private GameObject m_ParticleMIcon;
    private Image m_ParticleMQuaImg;
    private Image m_ParticleMIconImg;
    private GameObject m_isunlockObj;
    private GameObject m_ParticleMFree;
    private Button m_Button_ParticleMInfo;
    private EquipEffect _equipEffect;
    private Text m_unlockText;
    private Text _name;

    private readonly Transform _transform;

    public _ShipParticleMItem(Transform t)
    {
        _transform = t;
        m_ParticleMIcon = _transform.Find("01/Image").gameObject;
        m_ParticleMQuaImg = _transform.Find<Image>("01/Image", true);
        m_ParticleMIconImg = _transform.Find<Image>("01/Image/Icon", true);
        m_isunlockObj = _transform.Find("01/Lock").gameObject;
        m_unlockText = _transform.Find<Text>("01/Lock/Text", true);
        m_ParticleMFree = _transform.Find("01/Image_Free").gameObject;
        m_Button_ParticleMInfo = _transform.Find<Button>("01", true);
        _equipEffect = new EquipEffect(m_ParticleMFree.transform);
        _name = _transform.Find<Text>("01/Text_name", true);

    }


    /// <summary>
    /// The whole slot and its name label are hidden together, and both are shown again before the
    /// other checks run.
    /// </summary>
    public void ShowParticleM(int shipid, System.Action _doCallback)
    {
        if (!Singleton<ServerStateList>.Instance.ShouldShowSeasonButton())
        {
            _transform.gameObject.SetActive(false);
            _name.gameObject.SetActive(false);
            return;
        }
        _transform.gameObject.SetActive(true);
        _name.gameObject.SetActive(true);


        //粒子模组解锁等级
        var unlocklv = Singleton<ParticleMInfo>.Instance.GetParMUnlockShipLv();
        //战舰等级不满足解锁等级
        if (Uinfo.Instance.ShipYard.FindShip(shipid).ship_lv < unlocklv)
        {
            m_isunlockObj.SetActive(true);
            m_ParticleMIcon.SetActive(false);
            m_ParticleMFree.SetActive(false);
            m_unlockText.text = Lang.Get("Lv.{0}" + "\n" + "解锁", unlocklv);
            // The equip effect is switched off when locked, because the slot may earlier have
            // shown the empty state.
            _equipEffect.OnDisable();
            return;
        }

        m_isunlockObj.SetActive(false);
        P_ParticleM particleM = Singleton<ParticleMInfo>.Instance.GetParticleMByShipId(shipid, true);

        if (particleM == null)
        {
            m_ParticleMFree.SetActive(true);
            m_ParticleMIcon.SetActive(false);
            _equipEffect.OnEnable();
        }
        else
        {
            m_ParticleMFree.SetActive(false);
            m_ParticleMIcon.SetActive(true);
            // The item view is built only to read its quality for the frame color. The icon itself
            // comes from the module's main attribute.
            var item = ItemForShow.Create(particleM.itemid, 1, particleM.id);
            m_ParticleMQuaImg.color = _ColorConfig.GetQuaColorHSV(item.GetQua());
            m_ParticleMIconImg.sprite = Cfg.ParticleMAttr.GetTransparentIcon(particleM.MainAttrId);
        }
        // The listener is bound on each call with the current shipid. _doCallback runs before the
        // dialog opens.
        UguiExtension.SetListener(m_Button_ParticleMInfo.onClick, () =>
        {
            if (_doCallback != null)
            {
                _doCallback();
            }
            DialogManager.Show<_D_ParticleM>().OnShow(shipid);
        });
    }
}
