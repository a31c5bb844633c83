/*
 * Drives the shipyard defence tab. Awake wires up the ship list model, the shield panel, the
 * auto-defence button and three event listeners. OnShow reads the current building position, sets
 * whether the fleet panel is visible, and redraws the ship list and the shield. Ship data comes
 * from the StarMeetingInfo singleton, and when its cached list is null the tab requests it and
 * redraws in the callback. _pos is assigned only in OnShow, so the construction handler compares
 * against the last shown building's position.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class _ShipyardTabDef : TabViewBase
{
    private GameObject _objFleet;
    private Button _btnAutoDefence;

    private int _pos;
    private List<P_ShipSdInfo> _yardSdShipInfo;

    private _ShipYardDefItemModel _model;
    private _ShipyardShield _shipyardShield;


    public override void Awake()
    {
        _yardSdShipInfo = new List<P_ShipSdInfo>();
        _model = new _ShipYardDefItemModel(transform.Find("Layout/Fleet/_shipItemRoot"));
        _btnAutoDefence = transform.Find<Button>("ButtonAutoDefence", true);
        _shipyardShield = transform.Find("Layout/Mid").gameObject.AddBehaviour<_ShipyardShield>();
        _objFleet = transform.Find("Layout/Fleet").gameObject;

        // Only these two mail types trigger a refetch of the ships for the list and a shield
        // redraw; every other mail is ignored.
        EventCenter.Instance.NewMail.AddListener((mail) =>
        {
            if (mail.mtype == MailType.MailStarDestroyer || mail.mtype == MailType.MailBaseDestroyByStar)
            {
                Singleton<StarMeetingInfo>.Instance.GetAllShipForSd(RefreshShowInfo);
                _shipyardShield.Refresh();
            }
        });

        EventCenter.Instance.ConstructingFinish.AddListener((data) =>
        {
            if (data.building_pos == _pos)
            {
                _shipyardShield.Refresh();
            }
        });

        EventCenter.Instance.SdShipChange.AddListener(RefreshSdShips);


        _btnAutoDefence.onClick.AddListener(() => { DialogManager.Show<_D_Top_AutoDefenceSystem>().OnShow(); });
    }

    public override void OnShow()
    {
        _pos = _D_Shipyard.Instance.GetBuildingPos();
        ResetRect();

        RefreshShowInfo();
        _btnAutoDefence.gameObject.SetActive(Singleton<RemainsInfo>.Instance.HasRemain(30058));
        _shipyardShield.OnShow(_pos);
    }

    private void ResetRect()
    {
        
        int refreshLv = Singleton<StarMeetingInfo>.Instance.GetOpenLv(2);
        // The fleet panel is visible only on the main base once building 26's level is at least
        // the level returned by GetOpenLv(2); in every other case it is hidden.
        bool isUnfold = _GameSceneManager.Instance.GetCurrentBaseType() == BaseType.MainBase && Singleton<BuildingInfo>.Instance.GetBuildingLv(26)>= refreshLv;
                           
        _objFleet.SetActive(isUnfold);
    }

    private void RefreshShowInfo()
    {
        RefreshSdShips();
    }

    private void RefreshSdShips()
    {
        // Off the main base the list keeps whatever it last showed.
        if (_GameSceneManager.Instance.GetCurrentBaseType() != BaseType.MainBase)
        {
            return;
        }

        _yardSdShipInfo = Singleton<StarMeetingInfo>.Instance.GetAllSdInfo();
        // A null list means nothing is cached yet, so the ships are fetched first and the model is
        // refreshed with the fresh list inside the callback.
        if (_yardSdShipInfo == null)
        {
            Singleton<StarMeetingInfo>.Instance.GetAllShipForSd(() =>
            {
                _model.Refresh(Singleton<StarMeetingInfo>.Instance.GetAllSdInfo(), false);
            });
        }
        else
        {
            _model.Refresh(_yardSdShipInfo, false);
        }
       
    }
}
