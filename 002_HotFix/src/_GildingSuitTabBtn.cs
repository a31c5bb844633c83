/*
 * Shows one gilding suit as a selectable tab button. Refresh looks up the suit and takes the first
 * gilding in it as the suit's representative: that gilding supplies the item icon, and its display
 * quality sets the frame tint and name colour. Select and Unselect swap the button background
 * between two sprites.
 */
using UnityEngine;
using UnityEngine.UI;

public class _GildingSuitTabBtn : TabBtnBase
{
    private Image _imgIcon;
    private Image _imgQua;
    private Text _txtName;
    private Button _btnShow;

    public override void Awake()
    {
        _imgIcon = transform.Find<Image>("ImageIcon");
        _imgQua = transform.Find<Image>("ImageQua");
        _txtName = transform.Find<Text>("Text_name");
        _btnShow = transform.GetComponent<Button>();
    }

    public void Refresh(int suitId)
    {
        var suitData = Cfg.Gilding.GetSuitData(suitId);
        // Only element 0 of the suit's gilding list is read, so the suit must hold at least one
        // gilding.
        var gilding = Cfg.Gilding.GetGildingsInSuit(suitId)[0];
        var qua = gilding.quaInShow;
        _imgIcon.sprite = Cfg.Item.GetItemIcon(gilding.id);
        _imgQua.color = _ColorConfig.GetQuaColorHSV(qua);
        // The label is built from the suit's own name, taken from the first suit record, not from
        // the gilding's name.
        _txtName.text = Lang.Get("{0}镀层", suitData[0].name);
        _txtName.color = _ColorConfig.GetQuaColor(qua);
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
