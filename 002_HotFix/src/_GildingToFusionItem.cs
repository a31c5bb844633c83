/*
 * A row in the fusion picker for one gilding material. It shows the material's name, icon and buff
 * text, and toggles add and remove buttons by whether an entry with its id and rate is in the list
 * shared with the dialog. It changes that list in place, so the dialog's OK callback sees every
 * row's edits. Row height follows the buff text's height.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class _GildingToFusionItem : ListItem
{
    private RectTransform _listRect;

    private Image _icon;
    private Image _quaImg;
    private Text _textName;
    private Text _textDesc;
    private Button _add;
    private Button _remove;
    private GameObject _New;

    private P_Item2 _item;
    /// <summary>
    /// The dialog's list, not a copy; every row holds the same object.
    /// </summary>
    private List<P_Item2> _tempList;

    public override void OnCreate()
    {
        _listRect = transform.GetComponent<RectTransform>();
        _icon = transform.Find<Image>("Icon/Img_icon");
        _quaImg = transform.Find<Image>("Icon/Img_qua");
        _textName = transform.Find<Text>("Text_name");
        _textDesc = transform.Find<Text>("DescObj/Text_content");
        _add = transform.Find<Button>("Btn_add");
        _remove = transform.Find<Button>("Btn_remove");
        _New = transform.Find("New").gameObject;

        _add.onClick.AddListener(() =>
        {
            // The cap counts all rows' picks together, since the list is shared.
            if (_tempList.Count >= 6)
            {
                Alert.Ok(Lang.Get("一次最多融合6个镀层材料"));
                return;
            }

            AddItem(_item);
            SetBtnState();
        });

        _remove.onClick.AddListener(() =>
        {
            RemoveItem(_item);
            SetBtnState();
        });
    } 

    public void Refresh(P_Item2 item,List<P_Item2> tempIds)
    {
        _item = item;
        _tempList = tempIds;

        ItemForShow itemsData = ItemForShow.Create(_item.id, 1, -1);
        _textName.text = itemsData.GetName();
        _textName.color = _ColorConfig.GetQuaColor(itemsData.GetQua());
        _icon.sprite = itemsData.GetIcon();
        _textDesc.text = Cfg.Gilding.GetGildingBuffDesc(_item.id, null);
        // Text width is fixed at 350 and height is its preferred height plus 5.
        _textDesc.rectTransform.sizeDelta = new Vector2(350,_textDesc.preferredHeight+5);
        _quaImg.color = _ColorConfig.GetQuaColorHSV(itemsData.GetQua());
        
        SetBtnState();
                        
        _New.SetActive(false);
        // Row height is text height plus 118; a 40-unit text gives a 158-unit row.
        _listRect.sizeDelta = new Vector2(586,_textDesc.preferredHeight+113+5);
    }

    void SetBtnState()
    {
        if (CheckSelect())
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

    void AddItem(P_Item2 item)
    {
        _tempList.Add(item);
    }

    /// <summary>
    /// Removes only the first entry matching this row's id and rate, leaving other copies of the
    /// same id.
    /// </summary>
    void RemoveItem(P_Item2 item)
    {
        for (int i = 0; i < _tempList.Count; i++)
        {
            if (_tempList[i].id == _item.id && _tempList[i].rate == _item.rate)
            {
                _tempList.RemoveAt(i);
                return;
            }
        }
    }

    /// <summary>
    /// Matches on id and rate together, so for [5,5] a row for rate 1 counts as picked only if a
    /// rate-1 entry exists.
    /// </summary>
    bool CheckSelect()
    {
        for(int i = 0;i < _tempList.Count;i++)
        {
            if(_tempList[i].id == _item.id && _tempList[i].rate == _item.rate)
            {
                return true;
            }
        }

        return false;
    }
}
