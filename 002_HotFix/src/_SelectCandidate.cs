/*
 * Drives one candidate slot in a selection list. Init caches the slot's children and starts it
 * empty. Refresh fills the slot from a league member, or empties it when the member is null or has
 * uid 0. Refresh then marks the slot as selected or not and stores the callback. Clicking the slot
 * or its unselect button passes CandidateId to that callback, but only while the slot is not
 * selected.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class _SelectCandidate
{
    public Transform transform { get; private set; }
    public GameObject gameObject { get; private set; }

    // UI
    Image _imgHead;
    Text _textName;
    Text _textLv;
    Button _btnUnselect;
    Button _btnSelect;
    GameObject _objFree;
    Button _btnBusy;
    Image _imgChiefBack;
    Text _textChiefName;

    public int CandidateId { get; private set; }
    /// <summary>
    /// True when CandidateId equals the last id given to OnSelectCandidate. An empty slot (id 0)
    /// counts as selected when that id is 0.
    /// </summary>
    public bool Selected { get; private set; }

    Action<int> _selectCallback;

    public _SelectCandidate Init(Transform t)
    {
        transform = t;
        gameObject = t.gameObject;

        _objFree = transform.Find("Empty").gameObject;

        // The filled-slot root doubles as a button, so clicking anywhere on it works like the
        // unselect button.
        _btnBusy = transform.Find<Button>("Prop");

        _imgHead = transform.Find<Image>("Prop/ImageIcon");
        _textName = transform.Find<Text>("Prop/TextName");
        _textLv = transform.Find<Text>("Prop/TextLv", false);

        _btnUnselect = transform.Find<Button>("Prop/BtnUnselect");
        _btnSelect = transform.Find<Button>("Prop/BtnSelect");


        _imgChiefBack = transform.Find<Image>("Prop/NameBack");
        _textChiefName = _imgChiefBack.transform.Find<Text>("ShipName");

        _objFree.SetActive(true);
        _btnBusy.gameObject.SetActive(false);

        _btnUnselect.SetListener(() =>
        {
            if (_selectCallback != null && !Selected)
            {
                _selectCallback(CandidateId);
            }
        });

        _btnBusy.SetListener(() =>
        {
            if (_selectCallback != null && !Selected)
            {
                _selectCallback(CandidateId);
            }
        });

        return this;
    }

    public void Refresh(P_LeagueMember info, int selectId, Action<int> selectCallback)
    {
        if (info != null && info.uid != 0)
        {
            CandidateId = info.uid;
            int qua = Cfg.ChiefRights.GetChiefQua(info.uchief);
            _objFree.SetActive(false);
            _btnBusy.gameObject.SetActive(true);
            _imgHead.sprite = Cfg.Role.GetHeadIcon(info.uphoto);
            _textName.text = info.uname;
            _textLv.text = Lang.Get("Lv.{0}", info.ulevel);
            _imgChiefBack.gameObject.SetActive(true);
            _textChiefName.text = GameText.GetChiefName(info.uchief);
            _textChiefName.color = _ColorConfig.GetQuaColor(qua);
            
        }
        else
        {
            CandidateId = 0;
            _objFree.SetActive(true);
            _btnBusy.gameObject.SetActive(false);
            _imgChiefBack.gameObject.SetActive(false);
        }

        // Selection is set before the new callback is stored. OnSelectCandidate never calls the
        // callback, so this order does not fire it.
        OnSelectCandidate(selectId);
        _selectCallback = selectCallback;
    }

    public bool IsEmpty()
    {
        return CandidateId == 0;
    }

    public void OnSelectCandidate(int selectId)
    {
        // The select and unselect buttons switch, so only one of them is visible.
        Selected = CandidateId == selectId;
        _btnSelect.gameObject.SetActive(Selected);
        _btnUnselect.gameObject.SetActive(!Selected);
    }

    public void Clear()
    {
        // Leaves the empty placeholder showing. The select buttons and the chief name badge keep
        // their last state.
        CandidateId = 0;
        Selected = false;
        _selectCallback = null;
        _objFree.SetActive(true);
        _btnBusy.gameObject.SetActive(false);
    }
}
