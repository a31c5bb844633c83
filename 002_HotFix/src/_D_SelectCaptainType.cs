/*
 * Non-fullscreen dialog listing captain-type buttons, one per child of the scroll content, that
 * hands the picked tag back to the dialog it was opened from. Each of the three public entry
 * points records the origin dialog and current tag, fetches captain ids for a ship type from
 * CaptainInfo, then calls OnShow, which has every button decide its own visibility from those ids
 * and origin and mark the tag as selected. A button click comes back through SetState, which opens
 * the next dialog and closes this one.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using Object = UnityEngine.Object;

public class _D_SelectCaptainType : Dialog
{
    private List<_SelectCaptainButton> _btnList;

    protected override void InitRef()
    {
        _btnList = new List<_SelectCaptainButton>();
        Transform trans = transform.Find("Main/Scroll View/Viewport/Content");
        for (int i = 0; i < trans.childCount; i++)
        {
            // Each child is expected to carry a Button, and SetState is passed as the click
            // callback so each button reports its tag back here.
            _btnList.Add(new _SelectCaptainButton(trans.GetChild(i).GetComponent<Button>(), SetState));
        }
    }
    public override bool IsFullScreen()
    {
        return false;
    }

    private int curTag;
    private int _shipId;
    private FromDialog _fromDialog;

    #region 窗口管理类函数

    protected override void OnCreate()
    {
        curTag = 0;
    }

    public void OnShowSelectCaptain(int shipid, int tag = 0)
    {
        _fromDialog = FromDialog._D_Top_SelectCaptain;

        _shipId = shipid;
        curTag = tag;

        int shiptype = Cfg.Ship.GetShipType(shipid);
        List<int> caps = Singleton<CaptainInfo>.Instance.GetCaptainIdByType(shiptype);

        OnShow(caps, tag);
    }

    public void OnShowInCaptainHome(int tag = 0)
    {
        _fromDialog = FromDialog._D_CaptainHome;

        // Opened from captain home there is no ship, so the ship id is zeroed and type 0 is used
        // for the captain lookup.
        _shipId = 0;
        curTag = tag;

        List<int> caps = Singleton<CaptainInfo>.Instance.GetCaptainIdByType(0);

        OnShow(caps, tag);
    }


    public void OnShowByShipType(int shipType, FromDialog fromDialog, int tag = 0)
    {
        _fromDialog = fromDialog;
        
        // This entry point leaves _shipId as it was from any earlier call.
        curTag = tag;
        List<int> caps = Singleton<CaptainInfo>.Instance.GetCaptainIdByType(shipType);

        OnShow(caps, tag);
    }

    private void OnShow(List<int> caps, int tag = 0)
    {
        for (int i = 0; i < _btnList.Count; i++)
        {
            _SelectCaptainButton btn = _btnList[i];
            // Visibility is decided before selection, and every button gets the same tag so it can
            // compare against its own.
            btn.CheckShow(caps, _fromDialog);
            btn.SetSelected(tag);
        }
    }

    #endregion

    /// <summary>
    /// Only the top captain-select origin gets the ship id and tag back; any other origin,
    /// including ones passed to OnShowByShipType, reopens captain home, which receives no tag.
    /// </summary>
    public void SetState(int tag)
    {
        curTag = tag;
        if (_fromDialog == FromDialog._D_Top_SelectCaptain)
        {
            DialogManager.Show<_D_Top_SelectCaptain>().OnShow(_shipId, curTag);
            Close();
        }
        else
        {
            DialogManager.Show<_D_CaptainHome>().OnShow();
            Close();
        }
    }
}
