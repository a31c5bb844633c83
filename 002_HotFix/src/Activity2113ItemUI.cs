/*
 * Drives one product slot on an activity 2113 shelf. The constructor caches child widgets and
 * wires the buttons. Refresh binds an Act2113ItemInfo and the owner's callback, and SetTip redraws
 * the slot from its state. Both the select and unselect buttons call OnSelect, which passes the
 * slot's current _isSelected to the callback and then redraws. The owner flips that flag through
 * ResetSelectState when it accepts the change, so the redraw shows either the new state or the
 * unchanged one. A slot whose limited stock is used up is locked as bought.
 */
using System;
using UnityEngine;
using UnityEngine.UI;


public class Activity2113ItemUI
{
    /// <summary>
    /// Set only by Refresh; OnSelect and SetTip read it, so Refresh must run before either is used.
    /// </summary>
    public Act2113ItemInfo Data { get; private set; }

    /// <summary>
    /// Index 0 tints the frame while the unselect button is visible, meaning the slot is selected;
    /// index 1 is used in every other case.
    /// </summary>
    readonly Color[] _colorFrame = new Color[]
        {
            new Color(1f, 0f, 0f),
            new Color(1f, 0f, 0.6f)
        };
    private Image _icon;
    private Text _countText;
    private GameObject _tipGo;
    private GameObject _maskGo;
    private Button _selectBtn;
    private Button _unselectBtn;
    private Button _btnDetail;
    private Image _iconFrame;
    private GameObject _objBought;

    /// <summary>
    /// Mirrors whether the owner's selection list holds this slot; written by SetTip and toggled by
    /// ResetSelectState.
    /// </summary>
    private bool _isSelected;
    private Action<bool> _callback;
    private ItemForShow _itemForShow;

    public Activity2113ItemUI(Transform trans)
	{
        _icon = trans.Find<Image>("Icon");
        _tipGo = trans.Find<GameObject>("Select/Select");
        _maskGo = trans.Find<GameObject>("Select");
        _countText = trans.Find<Text>("Text");
        _selectBtn = trans.Find<Button>("ButtonSelect");
        _unselectBtn = trans.Find<Button>("ButtonUnSelect");
        _objBought = trans.Find<GameObject>("ObjBought");
        // The root's own Button opens the item tip and the root's Image serves as the tinted
        // frame.
        _btnDetail = trans.GetComponent<Button>();
        _iconFrame = trans.GetComponent<Image>();
        // Both buttons share one handler; the bool passed to the callback, not which button was
        // hit, decides between add and remove.
        _selectBtn.onClick.SetListener(OnSelect);
        _unselectBtn.onClick.SetListener(OnSelect);
        _btnDetail.onClick.AddListener(() =>
        {
            // Gilding materials show a count of 0 in the tip; other items show the slot's count.
            ItemHelper.ShowTip(_itemForShow.Itemid, Cfg.Gilding.IsGildingMat(_itemForShow.Itemid) ? 0 : _itemForShow.GetCount(), _btnDetail.transform);
        });
	}

    void OnSelect()
    {
        if (Data.leftCount <= 0 && Data.IsLimit)
        {
            return;
        }
        if (_callback != null)
        {
            // Passing the pre-click state means true asks the owner to remove the slot. SetTip
            // then reads _isSelected, which the owner's AddItem or RemoveItem may have flipped; if
            // the shelf quota rejected the add, the slot stays unselected.
            _callback(_isSelected);
            SetTip(_isSelected);
        }
    }

	public void Refresh(Act2113ItemInfo data, bool selected, Action<bool> callback)
	{
		this.Data = data;
		this._callback = callback;
        _itemForShow = new ItemForShow(data.Item.id, data.Item.count);
        _icon.sprite = _itemForShow.GetIcon();
        _countText.text = "x" + _itemForShow.GetCount();
        // Sold-out limited items are drawn unselected whatever the caller passes.
        if (data.leftCount <= 0 && data.IsLimit)
        {
            SetTip(false);
        }
        else
        {
            SetTip(selected);
        }
	}

    public void SetTip(bool isSelected)
    {
        // Every indicator is hidden first, so each branch below only turns on what its state
        // needs.
        _tipGo.SetActive(false);
        _maskGo.SetActive(false);
        _objBought.SetActive(false);
        _selectBtn.gameObject.SetActive(false);
        _unselectBtn.gameObject.SetActive(false);
        // Sold out: a mask plus the bought marker with no button, and the flag is forced false.
        if (Data.leftCount <= 0 && Data.IsLimit)
        {
            _maskGo.SetActive(true);
            _objBought.SetActive(true);
            _isSelected = false;
        }
        else
        {
            if (isSelected)
            {
                _maskGo.SetActive(true);
                _tipGo.SetActive(true);
                _unselectBtn.gameObject.SetActive(true);
            }
            else
            {
                _selectBtn.gameObject.SetActive(true);
            }
            _isSelected = isSelected;
        }
        _iconFrame.color = _colorFrame[(_unselectBtn.gameObject.activeSelf ? 0 : 1)];
    }

    public void ResetSelectState()
    {
        // Toggles rather than sets, so it must run exactly once for each accepted add or remove or
        // the flag drifts from the owner's list.
        _isSelected = !_isSelected;
    }
}
