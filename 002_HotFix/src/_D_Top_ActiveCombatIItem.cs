/*
 * A small dialog that is not full-screen and describes one fleet combat item. InitRef finds the
 * widgets, OnCreate wires the close button, and OnShow fills the name, type, level text and icon
 * from the combat-system config using the item's fid.
 */
using UnityEngine.UI;

public class _D_Top_ActiveCombatIItem : Dialog
{
    Image _imgIcon;
    Text _txtName;
    Text _txtType;
    Text _txtAttrubite;
    Button _btnClose;

    public override bool IsFullScreen()
    {
        return false;
    }

    protected override void InitRef()
    {
        _imgIcon = transform.Find<Image>("Main/Inf/Icon/ImageIcon");
        _txtName = transform.Find<Text>("Main/Inf/TextName");
        _txtType = transform.Find<Text>("Main/Inf/TextType");
        _txtAttrubite = transform.Find<Text>("Main/Inf/TextAtt");
        _btnClose = transform.Find<Button>("Close");
    }

    protected override void OnCreate()
    {
        _btnClose.onClick.AddListener(Close);
    }

    public void OnShow(P_FleetCombatItem info)
    {
        var intellect = Cfg.CombatSystem.GetData(info.fid);
        _txtName.text = intellect.name1;
        _txtType.text = intellect.name2;
        // Only this text depends on the item's level as well as its fid.
        _txtAttrubite.text = Cfg.CombatSystem.GetLvDesc(info.fid, info.lv);
        _imgIcon.sprite = Cfg.CombatSystem.GetIcon(info.fid);
    }
}
