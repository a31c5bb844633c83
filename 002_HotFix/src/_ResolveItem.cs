/*
 * Wraps one dismantle slot: Refresh shows a radar's icon, quality colour, upgrade level and new
 * marker, while Clear hides the icon and quality frame but keeps the change button visible so an
 * empty slot can still be filled.
 */
using UnityEngine;
using UnityEngine.UI;

public class _ResolveItem : BindTransform
{
    private Image _icon;
    private Image _qua;
    public Button _equip;
    private Text _txtRefrom;
    private GameObject _New;

    public _ResolveItem(Transform trans) : base(trans)
    {
        _icon = trans.Find<Image>("Img_icon", true);
        _qua = trans.Find<Image>("Img_qua", true);
        _equip = trans.Find<Button>("Btn_change", true);
        _txtRefrom = trans.Find<Text>("Text", true);
        _New = trans.Find("New").gameObject;

    }

    public void Refresh(P_RadarInfo info)
    {
        _icon.gameObject.SetActive(true);
        _qua.gameObject.SetActive(true);
        _icon.sprite = Cfg.Radar.GetIcon(info.radar_id);
        _qua.color = _ColorConfig.GetQuaColorHSV(Cfg.Radar.GetQuailty(info.radar_id));

        // Level 3 shows "+3", and level 0 shows nothing.
        if (info.upgrade_lv > 0)
        {
            _txtRefrom.text = "+" + info.upgrade_lv;
        }
        else
        {
            _txtRefrom.text = "";
        }
        _New.SetActive(info.is_new);
    }

    public void Clear()
    {
        _icon.gameObject.SetActive(false);
        _qua.gameObject.SetActive(false);
        _equip.gameObject.SetActive(true);
        _New.SetActive(false);
        _txtRefrom.text = "";
    }

    public void DoEffect()
    {


    }











}
