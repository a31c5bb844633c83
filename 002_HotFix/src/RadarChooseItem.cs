/*
 * Shows one radar as a row in the dismantle selection list and lets the player mark or unmark it.
 * Refresh stores the radar and a dictionary keyed by radar id that the choosing dialog owns. The
 * add and remove buttons edit that shared dictionary directly, so every row works on the same
 * selection. Refresh must run before either button is clicked, because both handlers read the
 * stored radar and dictionary.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 雷达选择显示一次拆解的雷达
/// </summary>
public class RadarChooseItem : ListItem
{
    RectTransform            _listRect;
    Image                    _radarIcon;
    Image                    _quaImg;
    Text                     _radarName;
    Text                     _radarMain;
    Text                     _radarContent;
    Button                   _add;
    Button                   _remove;

    GameObject               _New;

    P_RadarInfo              _info;
    Dictionary<int, P_RadarInfo> _tempIds; 

    public override void OnCreate()
    {
        _listRect   = transform.GetComponent<RectTransform>();
        _radarIcon = transform.Find<Image>("Icon/Img_icon");
        _quaImg    = transform.Find<Image>("Icon/Img_qua");
        _radarName = transform.Find<Text>("Text_name");
        _radarContent = transform.Find<Text>("DescObj/Text_content");
        _radarMain = transform.Find<Text>("DescObj/Text_main");
        _add = transform.Find<Button>("Btn_add");
        _remove = transform.Find<Button>("Btn_remove");
        _New = transform.Find("New").gameObject;

        _add.onClick.AddListener(() =>
        {
            // The cap counts the whole shared selection, not just this row: once six radars are
            // chosen in any rows, pressing add shows the alert and changes nothing.
            if (_tempIds.Count >= 6)
            {
                //一次最多拆解6个雷达
                Alert.Ok(Lang.Get("您一次最多拆解6个雷达"));
                return;
            }
            // This line is only reached while the id is absent, because SetBtnState hides the add
            // button once the id is in the dictionary.
            _tempIds.Add(_info.id, _info);
            SetBtnState();
        });

        _remove.onClick.AddListener(() =>
        {
            _tempIds.Remove(_info.id);
            SetBtnState();
        });

    }
    public void Refresh(P_RadarInfo info,Dictionary<int, P_RadarInfo> tempIds)
    {
        _info   = info;
        _tempIds = tempIds;
        var cfg = Cfg.Radar.GetData(info.radar_id);

        _radarName.text = cfg.name + Constans.ReformNum[_info.upgrade_lv];
        _radarName.color = _ColorConfig.GetQuaColor(cfg.quailty);

        _radarIcon.sprite = Cfg.Radar.GetIcon(cfg.id);
        _radarMain.text = Cfg.RadarAttribute.GetMainDescByLv(_info.main_attr, _info.upgrade_lv, false);

        // Width is fixed at 350 and height follows the text's preferred height plus 5, so a long
        // description makes the row taller.
        _radarMain.rectTransform.sizeDelta = new Vector2(350, _radarMain.preferredHeight + 5);

        var attrs   = Cfg.RadarAttribute.GetAttrsDesc(_info._extraAttr, false);
        _radarContent.text = attrs;
        _radarContent.rectTransform.sizeDelta = new Vector2(350, _radarContent.preferredHeight + 5);

        _quaImg.color = _ColorConfig.GetQuaColorHSV(cfg.quailty);

        SetBtnState();
        _New.SetActive(info.is_new);
        // Row height is a fixed 113 plus 5 plus the text heights, and the extra-attribute text
        // counts only when it is non-empty. For example, main 40 and content 60 give 218, while
        // main 40 with no extras gives 158.
        if (string.IsNullOrEmpty(attrs))
        {
            _listRect.sizeDelta = new Vector2(586, _radarMain.preferredHeight + 113 + 5);
        }
        else
        {
            _listRect.sizeDelta = new Vector2(586, _radarContent.preferredHeight + _radarMain.preferredHeight + 113 + 5);
        }
    }

    /// <summary>
    /// 设置按钮状态
    /// </summary>
    void SetBtnState()
    {
        if (_tempIds.ContainsKey(_info.id))
        {
            _add.gameObject.SetActive(false);
            _remove.gameObject.SetActive(true);
        }
        else
        {
            _add.gameObject.SetActive(true);
            _remove.gameObject.SetActive(false);
        }
    }
}
