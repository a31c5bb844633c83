/*
 * Tab button for an equipment id the player has unlocked for enhancement. Refresh sets the
 * equipment icon. It tints the frame and name using the equipment's model value as the quality,
 * and labels the button with the base name of the equipment type. Select and Unselect swap between
 * the two background sprites.
 */
using UnityEngine;
using UnityEngine.UI;

public class _ShipEquipBtnEnhance : TabBtnBase
{
    private Image _imgIcon;
    private Image _imgQua;
    private Text _txtName;
    private Button _btnShow;
    private ShipEquipStar _star;

    public override void Awake()
    {
        _imgIcon = transform.Find<Image>("ImageIcon");
        _imgQua = transform.Find<Image>("ImageQua");
        _txtName = transform.Find<Text>("Text_name");
        _btnShow = transform.GetComponent<Button>();

        // The star display is attached at runtime to the child named Star.
        _star = transform.Find<GameObject>("Star").AddBehaviour<ShipEquipStar>();
    }

    public void Refresh(int eid)
    {
        var cfgEquip = Cfg.Equip.GetEquipData(eid);
        _imgIcon.sprite = Cfg.Equip.GetEquipIcon(eid);
        _imgQua.color = _ColorConfig.GetQuaColorHSV(cfgEquip.model);
        _txtName.text = Lang.Get("{0}强化", Cfg.Equip.GetEquipBaseName(cfgEquip.equipType));
        _txtName.color = _ColorConfig.GetQuaColor(cfgEquip.model);
        // The star count is fixed at 4 for every equipment id.
        _star.SetStarNum(4);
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
