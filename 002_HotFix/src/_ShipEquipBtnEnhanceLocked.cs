/*
 * Tab button for an equipment id whose enhancement is not yet unlocked. It mirrors the unlocked
 * button's icon, model-based colour and type-name label, but it has no star display. It reads its
 * name text from a child called TextName rather than Text_name.
 */
using UnityEngine;
using UnityEngine.UI;

public class _ShipEquipBtnEnhanceLocked : TabBtnBase
{
    private Image _imgIcon;
    private Image _imgQua;
    private Text _txtName;
    private Button _btnShow;

    public override void Awake()
    {
        _imgIcon = transform.Find<Image>("ImageIcon");
        _imgQua = transform.Find<Image>("ImageQua");
        _txtName = transform.Find<Text>("TextName");
        _btnShow = transform.GetComponent<Button>();
    }

    public void Refresh(int eid)
    {
        var cfgEquip = Cfg.Equip.GetEquipData(eid);
        _imgIcon.sprite = Cfg.Equip.GetEquipIcon(eid);
        // The equipment's model value is used as its quality for both the frame tint and the name
        // colour.
        _imgQua.color = _ColorConfig.GetQuaColorHSV(cfgEquip.model);
        _txtName.text = Lang.Get("{0}强化", Cfg.Equip.GetEquipBaseName(cfgEquip.equipType));
        _txtName.color = _ColorConfig.GetQuaColor(cfgEquip.model);
    }

    public override void Select()
    {
        _btnShow.image.sprite = JDResources.Load<Sprite>("Button/btn_343");
    }

    public override void Unselect()
    {
        _btnShow.image.sprite = JDResources.Load<Sprite>("Button/btn_342");
    }
}
