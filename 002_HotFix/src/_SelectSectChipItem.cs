/*
 * A row for one sect chip that shows the sect's name and icon.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

internal class _SelectSectChipItem : ListItem
{
    private Image _icon;
    private JDText _textName;
    private Button _btnSelect;
    private GameObject _objSelect;
    private int _sect;

    public override void OnCreate()
    {
        _icon = transform.Find<Image>("Icon");
        _textName = transform.Find<JDText>("IconName");
        _btnSelect = transform.GetComponent<Button>();
        _objSelect = transform.Find<GameObject>("Mask");
        
        _btnSelect.onClick.AddListener(() =>
        {
            EventCenter.Instance.SelectStarSeaSectChipOutput.Broadcast(_sect);
        });
    }

    /// <summary>
    /// The mask shows only when the given list contains this sect id. The row's own Button
    /// broadcasts that id through SelectStarSeaSectChipOutput.
    /// </summary>
    public void Refresh(int sectId, List<int> selectIds)
    {
        _sect = sectId;
        _textName.text = Cfg.CaptSect.GetSectNameBySectId(_sect);
        _icon.sprite = Cfg.FleetChip.GetSectChipIcon(_sect);
        _objSelect.SetActive(selectIds.Contains(_sect));
    }
}
