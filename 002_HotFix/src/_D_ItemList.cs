/*
 * Shows a titled grid of items, each row cloned from a template object, with one button that
 * closes the dialog. When OnShow gets an action, the button is styled as a green claim button with
 * an effect and runs the action before closing. Otherwise it is a golden confirm button. OnShow
 * adds rows on every call, and Close removes them again and forgets the list and action, so each
 * showing is expected to pair with a Close.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class _D_ItemList : Dialog
{
    private Text _itemName;
    private GameObject _itemPref;
    private Transform _gridTrans;
    private Button _getBtn;
    private GameObject _getEffect;
    private Text _btnText;

    private List<P_Item> _itemList;
    private Action _callback;

    public override bool IsFullScreen()
    {
        return false;
    }

    protected override void InitRef()
    {
        _itemName = transform.Find<Text>("Content/TittleText");
        _itemPref = transform.Find<GameObject>("Content/ListItemModel");
        _gridTrans = transform.Find("Content/Scroll View/Viewport/Content");
        _getBtn = transform.Find<Button>("Content/GetBtn");
        _getEffect = transform.Find<GameObject>("Content/GetBtn/Effect");
        _btnText = transform.Find<JDText>("Content/GetBtn/Text");
        _itemList = new List<P_Item>();
    }

    /// <summary>
    /// _callback is invoked before Close because Close sets it to null. UI sound 9 plays when there
    /// is an action and 7 when there is none.
    /// </summary>
    void InitListener()
    {
        _getBtn.onClick.SetListener(() =>
        {
            if (_callback == null)
                AudioManager.Instace.PlaySound(AudioType.UI, 7);
            else
            {
                AudioManager.Instace.PlaySound(AudioType.UI, 9);
                _callback.Invoke();
            }
            Close();
        });
    }

    public void OnShow(string name, List<P_Item> itemList, Action getAction = null)
    {
        // A null or empty list closes the dialog at once, and nothing is drawn.
        if (itemList == null || itemList.Count <= 0)
        {
            Close();
            return;
        }
        // Resets the grid's local position so a new list starts at its origin.
        _gridTrans.localPosition = Vector3.zero;
        _itemName.text = name;
        _itemList = itemList;
        _callback = getAction;
        if (getAction == null)
        {
            _getBtn.GetComponent<Image>().color = _ColorConfig.ButtonGolden;
            _getEffect.SetActive(false);
            _btnText.text = Lang.Get("确定");
        }
        else
        {
            _getBtn.GetComponent<Image>().color = _ColorConfig.ButtonGreen;
            _getEffect.SetActive(true);
            _btnText.text = Lang.Get("领取赠礼");
        }
        // config and item are declared inside the loop, so each row's click closure keeps its own
        // item. The tip opens 25 units above the row.
        for (int i = 0; i < _itemList.Count; i++)
        {
            GameObject item = GameObject.Instantiate(_itemPref, _gridTrans);
            item.transform.localScale = Vector3.one;
            item.SetActive(true);
            Image icon = item.transform.Find<Image>("Icon");
            Text name2 = item.transform.Find<Text>("NameText");
            Image qua = item.transform.Find<Image>("Qua");
            Text num = item.transform.Find<Text>("NubText");
            P_Item config = _itemList[i];
            ItemForShow showItem = ItemForShow.Create(config.id, config.count);
            showItem.SetUI(icon, num, qua, false);
            string itemName = showItem.GetName();
            name2.text = itemName;
            item.GetComponent<Button>().onClick.SetListener(() =>
            {
                AudioManager.Instace.PlaySound(AudioType.UI, 9);
                DialogManager.Show<_D_ItemTip>().OnShow(config.id, config.count, item.transform.position + new Vector3(0, 25, 0));
            });
        }
    }

    /// <summary>
    /// _itemList holds the caller's list reference from OnShow, so Clear empties that caller's list
    /// too. The template lives outside the grid content and is not destroyed.
    /// </summary>
    public override void Close()
    {
        base.Close();
        _itemList.Clear();
        _callback = null;
        for (int i = 0; i < _gridTrans.childCount; i++)
        {
            JDBehaviour.Destroy(_gridTrans.GetChild(i).gameObject);
        }
    }

    protected override void OnCreate()
    {
        InitListener();
    }
}
