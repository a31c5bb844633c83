/*
 * Read-only popup for one radar: it fills the name, tinted by quality, a yellow main-attribute
 * line followed by extra attributes, a quality-colored frame and the icon, all looked up from
 * Cfg.Radar and Cfg.RadarAttribute using the passed P_RadarInfo. Only the close button is
 * interactive.
 */
using UnityEngine.UI;
using UnityEngine;
using UnityEngine.Events;


/// <summary>
/// 右侧属性脚本
/// </summary>
public class _D_GetRadarItem : Dialog
{
    private Image _imgIcon;
    private Image _imgQua;
    private Text _txtName;
    private Text _txtAttrubite;
    private Button _btnClose;

    protected override void InitRef()
    {
        _imgIcon = transform.Find<Image>("Main/Inf/Icon/ImageIcon");
        _imgQua = transform.Find<Image>("Main/Inf/Icon/ImageQua");
        _txtName = transform.Find<Text>("Main/Inf/TextName");
        _txtAttrubite = transform.Find<Text>("Main/Inf/TextAtt");
        _btnClose = transform.Find<Button>("Close");
    }

    public override bool IsFullScreen()
    {
        return false;
    }

    protected override void OnCreate()
    {
        _btnClose.onClick.AddListener(Close);
    }

    public void OnShow(P_RadarInfo info)
    {
        // model.id is then used for the further lookups, so info.radar_id must exist in Cfg.Radar.
        cfg_radar model = Cfg.Radar.GetData(info.radar_id);

        // 名称
        this._txtName.text = Cfg.Radar.GetName(model.id);
        this._txtName.color = _ColorConfig.GetQuaColor(model.quailty);

        //属性描述
        this._txtAttrubite.text = "<Color=#ffff66>" + Cfg.RadarAttribute.GetMainDescByLv(info.main_attr, info.upgrade_lv, true) + "</Color>\n";
        this._txtAttrubite.text += Cfg.RadarAttribute.GetAttrsDesc(info._extraAttr, true);
        //icon
        this._imgQua.color = _ColorConfig.GetQuaColorHSV(Cfg.Radar.GetQuailty(model.id));
        this._imgIcon.sprite = Cfg.Radar.GetIcon(model.id);
    }
}
