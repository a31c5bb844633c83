/*
 * Wraps one selectable row made of a default button, a selected button and a label, and holds the
 * row's index, code and description. Clicks on the default button are passed to the owning
 * selector, which must first be set through Init.
 */
using UnityEngine;
using UnityEngine.UI;

public class _SelectItem
{
    Button _btnDefault;
    Button _btnSelected;
    Text _txt;
    int _index;
    string _desc;
    string _code;
    _SelectOneFromOthers _mainMod;
    public GameObject _game;
    private Transform transform;

    public _SelectItem(Transform trs)
    {
        transform = trs;
        _game = transform.gameObject;
        _btnDefault = transform.FindButton("ButtonDefault");
        _btnSelected = transform.FindButton("ButtonSelect");
        _txt = transform.FindText("Text");
    }

    public void SetSelected(bool x)
    {
        // Only one of the two buttons is visible at a time, so a selected row shows only the
        // selected button, which has no listener here.
        _btnDefault.gameObject.SetActive(!x);
        _btnSelected.gameObject.SetActive(x);
    }

    void SetItemFunction()
    {
        _btnDefault.onClick.AddListener(() =>
        {
            _mainMod.OnItemSelect(this);
        });
    }

    public void SetVisible(bool x)
    {
        transform.gameObject.SetActive(x);
    }

    public void SetInfo(int index, string code, string desc)
    {
        _index = index;
        _desc = desc;
        _code = code;
        _txt.text = _desc;
    }

    public string GetDesc()
    {
        return _desc;
    }

    public string GetCode()
    {
        return _code;
    }

    public int GetIndex()
    {
        return _index;
    }

    public void Init(_SelectOneFromOthers main)
    {
        _mainMod = main;
        SetItemFunction();
    }
}
