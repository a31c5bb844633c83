/*
 * Draws one equipment bag cell: empty, or an item with icon, quality colour, sect image, gilding
 * marker and stars. Quality comes from `e_id` and `model`, and the icon from `id`. Sect and stars
 * are both looked up by `hid`. Clicking opens the resolve dialog for the whole `equip` object.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 装备背包item
/// </summary>
public class _BagItem2 : ListItem
{
    private Transform _emptyTran;
    private Transform _propTran;
    private Image _iconImg;
    private Text _nameText;
    private Image _quaImg;
    private Button _btn;
    private Image _sect;
    private Image _gild;
    private ShipEquipStar _star;

    public override void OnCreate()
    {
        _emptyTran = transform.Find("Empty");
        _propTran = transform.Find("Prop");
        _iconImg = _propTran.Find<Image>("ImageIcon");
        _quaImg = _propTran.Find<Image>("ImageQua");
        _nameText = _propTran.Find<Text>("CountText");
        _btn = _propTran.GetComponent<Button>();
        _sect = _propTran.Find<Image>("Img_sect");
        _gild = _propTran.Find<Image>("Img_gild");
        // Attaches a `ShipEquipStar` behaviour to the "Star" child once here. `Refresh` then
        // redraws it through `Refresh(hid)`.
        _star = _propTran.Find<GameObject>("Star").AddBehaviour<ShipEquipStar>();
    }
    public void Refresh(P_ShipEquip equip)
    {
        _emptyTran.gameObject.SetActive(false);
        _propTran.gameObject.SetActive(true);
        var qua = Cfg.Equip.GetEquipQua(equip.e_id, equip.model);
        // Equipment shows no count, so the text is cleared in case the cell earlier showed
        // something.
        _nameText.text = "";
        _iconImg.sprite = Cfg.Equip.GetEquipIcon(equip.id);
        _quaImg.color = _ColorConfig.GetQuaColorHSV(qua);
        _btn.onClick.SetListener(() => {
            AudioManager.Instace.PlaySound(AudioType.FRAME_COMMON, 71);
            DialogManager.Show<_D_ShipEquipResolve>().Show(equip);
        });

        _sect.sprite = Cfg.EquipEnhance.GetEquipSectSpriteByHid(equip.hid);
        // The gilding marker appears only when `plating_id` is above 0.
        _gild.gameObject.SetActive(equip.plating_id > 0);
        _star.Refresh(equip.hid);
    }

    public void Refresh()
    {
        _emptyTran.gameObject.SetActive(true);
        _propTran.gameObject.SetActive(false);
    }
}
