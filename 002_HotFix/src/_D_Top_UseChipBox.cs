/*
 * A dialog where the player picks one reward from a box item's reward list, then uses the item
 * with that choice. OnShow fills the header from the item config and adds one _UseChipBoxItem row
 * per reward. Rows report clicks through OnSelectChip, which stores the chosen index, updates
 * every row and enables the use button. Rewards whose id is 310 are shown as chips, with the chip
 * id read from the reward's count field. Using the item passes the chosen index to
 * ItemHelper.UseItem and closes the dialog in its callback.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class _D_Top_UseChipBox : Dialog
{
    private Image _icon;
    private Image _iconQua;

    private JDText _textName;
    private JDText _textDesc;
    private JDText _textCount;

    private ListView _listView;
    private Button _btnClose;
    private Button _btnClose2;
    private Button _btnUse;
    private Button _btnCancel;

    private int _itemId;
    /// <summary>
    /// Position of the chosen reward in the reward list, or -1 after the player deselects.
    /// </summary>
    private int _index;

    public override bool IsFullScreen()
    {
        return false;
    }

    protected override void InitRef()
    {
        _icon = UguiExtension.Find<Image>(transform, "Main/IconInf/Icon/Img_icon");
        _iconQua = UguiExtension.Find<Image>(transform, "Main/IconInf/Icon/Img_qua");
        _textName = UguiExtension.Find<JDText>(transform, "Main/IconInf/Text_name");
        _textDesc = UguiExtension.Find<JDText>(transform, "Main/IconInf/Text_desc");
        _textCount = UguiExtension.Find<JDText>(transform, "Main/IconInf/Icon/Text_count");
        _listView = ListView.Create<_UseChipBoxItem>(transform.Find("Main/Scroll View"));
        _btnClose = UguiExtension.Find<Button>(transform, "Main/CloseBtn");
        _btnClose2 = UguiExtension.Find<Button>(transform, "Bg_InterfaceMask");
        _btnUse = UguiExtension.Find<Button>(transform, "Main/ButtonUse");
        _btnCancel = UguiExtension.Find<Button>(transform, "Main/ButtonCancel");
    }

    protected override void OnCreate()
    {
        _btnClose.onClick.AddListener(Close);
        _btnClose2.onClick.AddListener(Close);
        _btnCancel.onClick.AddListener(Close);
        _btnUse.onClick.AddListener(() =>
        {
            // A negative index means nothing is chosen, so the click does nothing.
            if (_index < 0)
                return;

            List<P_Item> itemList = Cfg.ItemUse.GetItemRewardList(_itemId);
            // Indexes into the list as fetched again now; the rows were numbered from the same
            // GetItemRewardList call in OnShow.
            if (itemList[_index].id == 310)
            {
                // For chip rewards the count field holds the chip id, which is used only for the
                // success message.
                int chipId = itemList[_index].count;
                ItemHelper.UseItem(_itemId, _index, str =>
                {
                    MessageManager.Show(Lang.Get("已获得{0}芯片", Cfg.FleetChip.GetChipName(chipId)));
                    Close();
                });
            }
            else
            {
                ItemHelper.UseItem(_itemId, _index, str =>
                {
                    MessageManager.Show(Lang.Get("已获得{0}", Cfg.Item.GetItemName(itemList[_index].id)));
                    Close();
                });
            }
        });
    }

    public void OnShow(int itemId)
    {
        // Returns early unless the dialog is already showing, so it has to be called after the
        // dialog is shown.
        if (IsShowing == false)
            return;

        _itemId = itemId;

        _icon.sprite = Cfg.Item.GetItemIcon(_itemId);
        int qua = Cfg.Item.GetItemQua(_itemId);
        _iconQua.color = _ColorConfig.GetQuaColorHSV(qua);
        _textName.text = Cfg.Item.GetItemName(_itemId);
        _textName.color = _ColorConfig.GetQuaColor(qua);
        _textDesc.text = Cfg.Item.GetItemDesc(_itemId);
        _textCount.text = string.Empty;

        List<P_Item> itemList = Cfg.ItemUse.GetItemRewardList(_itemId);
        _listView.Clear();
        for (int i = 0; i < itemList.Count; i++)
        {
            _UseChipBoxItem item = _listView.AddItem<_UseChipBoxItem>();
            if (itemList[i].id == 310)
            {
                int chipId = itemList[i].count;
                item.RefreshChip(i, Cfg.FleetChip.GetChipData(chipId), OnSelectChip);
                // Passing -1 matches no row index, so every row starts unselected.
                item.OnSetSelect(-1);
            }
            else
            {
                item.RefreshItem(i, itemList[i].id, OnSelectChip);
                item.OnSetSelect(-1);
            }
        }
        // Use stays disabled until a row is picked; _index itself isn't reset here.
        _btnUse.interactable = false;
    }

    /// <summary>
    /// Every row compares the argument with its own index. The matching row shows its unselect
    /// button and the rest show select; -1 clears them all and disables use.
    /// </summary>
    void OnSelectChip(int index)
    {
        _index = index;
        for (int i = 0; i < _listView.ItemCount; i++)
        {
            var item = (_UseChipBoxItem)_listView._listItems[i];
            item.OnSetSelect(index);
        }
        _btnUse.interactable = index >= 0;
    }
}

/// <summary>
/// One reward row. It keeps its list position and the callback given by RefreshChip or RefreshItem,
/// and reports its own index when selected or -1 when unselected.
/// </summary>
class _UseChipBoxItem : ListItem
{
    private Image _icon;
    private JDText _textName;
    private Button _btnSelect;
    private Button _btnUnSelect;

    private int _index;
    /// <summary>
    /// Set for chip rows and set to null for plain item rows.
    /// </summary>
    private cfg_team_chip _chipData;
    private int _itemId;
    private Action<int> _callback;

    public override void OnCreate()
    {
        _icon = UguiExtension.Find<Image>(transform, "Prop/ImageIcon");
        _textName = UguiExtension.Find<JDText>(transform, "Prop/TextName");
        _btnSelect = UguiExtension.Find<Button>(transform, "Prop/BtnSelect");
        _btnUnSelect = UguiExtension.Find<Button>(transform, "Prop/BtnUnselect");

        _btnSelect.onClick.AddListener(OnSelectClick);
        _btnUnSelect.onClick.AddListener(OnUnSelectClick);
    }

    public void RefreshChip(int index, cfg_team_chip chipData, Action<int> callback)
    {
        _index = index;
        _chipData = chipData;
        _callback = callback;
        var id = chipData.id;
        _icon.sprite = Cfg.FleetChip.GetChipIcon(id);
        _textName.text = Cfg.FleetChip.GetChipName(id);
    }

    public void RefreshItem(int index, int itemId, Action<int> callback)
    {
        _index = index;
        _chipData = null;
        _itemId = itemId;
        _callback = callback;
        _icon.sprite = Cfg.Item.GetItemIcon(_itemId);
        _textName.text = Cfg.Item.GetItemName(_itemId);
    }

    public void OnSetSelect(int index)
    {
        if (_index == index)
        {
            _btnSelect.gameObject.SetActive(false);
            _btnUnSelect.gameObject.SetActive(true);
        }
        else
        {
            _btnSelect.gameObject.SetActive(true);
            _btnUnSelect.gameObject.SetActive(false);
        }
    }

    private void OnSelectClick()
    {
        _callback?.Invoke(_index);
    }

    private void OnUnSelectClick()
    {
        _callback?.Invoke(-1);
    }
}
