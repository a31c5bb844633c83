/*
 * Shows a caller-supplied list of captain ids, lets the player highlight one and returns it
 * through a confirm callback.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class _D_Top_SelectCertainCaptain : Dialog
{
    private Button _buttonSearch;
    private ListView _captainList;
    private Button _btnCancel;
    private Button _btnConfirm;
    private int _cid;
    private Action<int> _confirmCallback;
    protected override void InitRef()
    {
        _buttonSearch = transform.Find<Button>("Main/ButtonSearch");
        _btnCancel = transform.Find<Button>("Main/Button/Viewport/Content/ButtonCancel");
        _btnConfirm = transform.Find<Button>("Main/Button/Viewport/Content/ButtonOk");
        _captainList = ListView.Create<_SelectCaptainItem>(transform.Find("Main/Scroll View"));

        // The search button is always hidden here.
        _buttonSearch.gameObject.SetActive(false);

        _btnConfirm.onClick.AddListener(() =>
        {
            // Passes the highlighted id, which is the initial cid if nothing was clicked, then
            // closes; OnShow must have supplied the callback first.
            _confirmCallback(_cid);
            Close();
        });
        _btnCancel.onClick.AddListener(Close);
    }

    public override bool IsFullScreen()
    {
        return false;
    }

    protected override void OnCreate()
    {
    }

    /// <summary>
    /// Rebuilds the list from the given ids with cid preselected.
    /// </summary>
    public void OnShow(List<int> captain, int cid, Action<int> callback)
    {
        _confirmCallback = callback;
        _captainList.Clear();
        this._cid = cid;
        for (int i = 0; i < captain.Count; i++)
        {
            _captainList.AddItem<_SelectCaptainItem>()
                .Refresh(captain[i], _cid, 0, OnSelectCaptain, true);
        }
    }

    /// <summary>
    /// Stores the choice, halts scroll inertia and lets each item update its highlight.
    /// </summary>
    private void OnSelectCaptain(int selectId)
    {
        _cid = selectId;

        _captainList.ScrollRect.StopMovement();
        for (int i = 0; i < _captainList._listItems.Count; i++)
        {
            (_captainList._listItems[i] as _SelectCaptainItem).OnSelectCaptain(selectId);
        }
    }
}
