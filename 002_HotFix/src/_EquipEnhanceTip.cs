/*
 * Shows the enhancement-sect and gilding badges of one piece of ship equipment. Awake resolves the
 * children and wires the sect button to a tooltip for the stored equipment. Refresh stores the
 * equipment, hides the panel and both badges, then turns the panel and each badge back on only
 * when that badge applies, so the panel stays hidden when neither applies.
 */
using UnityEngine;
using UnityEngine.UI;

public class _EquipEnhanceTip : JDBehaviour
{
    private GameObject _enhanceTip;
    private Button _btnSect;
    private Image _enhanceSectImg;
    private Text _enhanceSectText;
    private Button _btnGild;
    private Text _textGild;
    private P_ShipEquip _equip;

    public override void Awake()
    {
        _enhanceTip = transform.gameObject;
        _btnSect = transform.Find<Button>("sect", true);
        _enhanceSectImg = transform.Find<Image>("sect/Img_sect", true);
        _enhanceSectText = transform.Find<Text>("sect/Text_sect", true);
        _btnGild = transform.Find<Button>("gild", true);
        _textGild = transform.Find<Text>("gild/Text_gild", true);

        // The lambda reads _equip at click time, so the tooltip uses the equipment from the latest
        // Refresh.
        _btnSect.onClick.AddListener(() => ItemHelper.ShowTip((int)ToolTipType.ForceGreen, _equip.id, _enhanceTip.transform, _equip.hid, true));
    }

    public void Refresh(P_ShipEquip equip)
    {
        _equip = equip;
        // Hiding everything first keeps a reused row from showing badges left over from the
        // previous equipment.
        _enhanceTip.SetActive(false);
        _btnSect.gameObject.SetActive(false);
        _btnGild.gameObject.SetActive(false);

        if (Singleton<ShipEquipEnhanceInfo>.Instance.IsEnhanced(equip))
        {
            _enhanceTip.SetActive(true);
            _btnSect.gameObject.SetActive(true);
            _enhanceSectImg.sprite = Cfg.EquipEnhance.GetEquipSectSpriteByHid(equip.hid);
            // The sect id derived from hid selects the tag whose name fills the "{0}型" format.
            int sectId = Cfg.EquipEnhance.GetEquipSectIdByHid(equip.hid);
            cfg_enhance_tag tagMsg = Cfg.EquipEnhance.GetTagData(sectId);
            _enhanceSectText.text = Lang.Get("{0}型", tagMsg.name);
        }

        if (equip.plating_id > 0)
        {
            _enhanceTip.SetActive(true);
            _btnGild.gameObject.SetActive(true);
            _textGild.text = Cfg.Gilding.GetGildingName(equip.plating_id);
        }
    }
}
