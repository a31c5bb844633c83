/*
 * Lets the player pick fleets for the activity 2108 copy and then enter its map. RefreshSelectTeam
 * is the hub: it takes team ids from ActInfo_2108.SelectTeamIds (on show and on the
 * Update2108Teams event) or from a slot's callback, builds a comma-joined id string, fills the
 * three slots, and enables entry only with at least three teams. On confirmation, the enter button
 * submits that string via SelectCopyBase. If a base exists, it leaves the Galaxy scene, enters the
 * world at the base's castle_id, and then invokes the callback given to OnShow. Each slot opens
 * the fleet-setup dialog with RefreshSelectTeam as its callback, so a new selection flows back in.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/*
说明：海贼火拼副本编队
*/
public class _D_Act2108SelectCopyFleet : Dialog
{
    /// <summary>
    /// Exactly three slots, matched by index to the entries of _selectTeam.
    /// </summary>
    private List<_SelectCopyFleetItem> _itemList;
    private Button _btnEnterMap;
    private Button _btnClose;

    public override bool IsFullScreen()
    {
        return false;
    }

    protected override void InitRef()
    {
        _itemList = new List<_SelectCopyFleetItem>()
        {
            transform.Find("Main_01/Fleet/01").gameObject.AddBehaviour<_SelectCopyFleetItem>(),
            transform.Find("Main_01/Fleet/02").gameObject.AddBehaviour<_SelectCopyFleetItem>(),
            transform.Find("Main_01/Fleet/03").gameObject.AddBehaviour<_SelectCopyFleetItem>()
        };
        _btnEnterMap = transform.Find<Button>("Main_01/ButtonEnterMap");
        _btnClose = transform.Find<Button>("Main_01/BtnClose");
    }

    protected override void OnCreate()
    {
        _btnEnterMap.onClick.AddListener(() =>
        {
            //UI的通用提示框
            var alert=Alert.YesNo(Lang.Get("加入联盟后才能参与环形废墟争夺战，参与后在活动期间内不允许退出联盟"),null);
            alert.SetYesCallback(new Action(() =>
            {
                alert.Close();
                //提交请求
                ActInfo_2108.Instance.SelectCopyBase(_idStr, () =>
                {
                    var bInfo = ActInfo_2108.Instance.BaseInfo;
                    if (bInfo != null)
                    {
                        //进入地图
                        if (_GameSceneManager.Instance.CurrentScene.Name == "Galaxy")
                        {
                            _GameSceneManager.Instance.SwitchToLastScene();
                        }
                        WorldConfig.WorldController.EnterWorld(false, bInfo.castle_id, (data) =>
                        {
                            // The callback stored by OnShow runs only after EnterWorld reports
                            // back.
                            _callback?.Invoke();
                        });
                    }
                    else
                    {
                        // With no base info after the request, an Ok alert is shown and the map is
                        // not entered.
                        Alert.Ok(Lang.Get("尚未创建远征哨站"), null);
                    }
                });
            }));
        });
        _btnClose.onClick.AddListener(Close);
        EventCenter.Instance.Update2108Teams.AddListener(() =>
        {
            // Event updates are applied only while the dialog is showing.
            if (IsShowing)
            {
                var _teams = ActInfo_2108.Instance.SelectTeamIds;
                RefreshSelectTeam(_teams);
            }
        });
    }

    private List<int> _selectTeam = new List<int>();
    public _D_Act2108SelectCopyFleet()
    {
    }

    private string _idStr;
    private Action _callback;

    public void OnShow(Action callback)
    {
        _callback = callback;
        var _teams = ActInfo_2108.Instance.SelectTeamIds;
        RefreshSelectTeam(_teams);
    }

    private void RefreshSelectTeam(List<int> teamIds)
    {
        // Keeps a reference to the passed list; null is replaced with an empty list so the Count
        // checks below work.
        _selectTeam = teamIds;
        if (_selectTeam == null)
        {
            _selectTeam = new List<int>();
        }

        _idStr = "";
        for (int i = 0; i < _selectTeam.Count; i++)
        {
            _idStr += _selectTeam[i];
            if (i + 1 < _selectTeam.Count)
            {
                _idStr += ",";
            }
        }

        // Slots past the selected count are shown blank, and ids past the third are not displayed.
        for (int i = 0; i < _itemList.Count; i++)
        {
            if (_selectTeam.Count > i)
            {
                // Passing RefreshSelectTeam lets the list chosen in a slot's setup dialog re-enter
                // this method.
                _itemList[i].Refresh(_selectTeam[i], RefreshSelectTeam);
            }
            else
            {
                _itemList[i].RefreshBlank(RefreshSelectTeam);                
            }
        }
        // Entry needs at least three teams; fewer leave the button disabled.
        _btnEnterMap.interactable = _selectTeam.Count >=3;
    }
}


/// <summary>
/// One fleet slot, showing either the chosen team's best ship ("ship") or an empty placeholder
/// ("null").
/// </summary>
public class _SelectCopyFleetItem : JDBehaviour
{
    private GameObject _objBusy;
    private GameObject _objFree;
    private JDText _textFleetName;
    private Image _icon;
    private Image _bg;
    private Button _btnDetail;
    private Button _btnSet;
    private Button _btnSet2;     //有船的
    private Slider _slider;

    /// <summary>
    /// Team id used by the detail button; RefreshBlank leaves it unchanged.
    /// </summary>
    private int _selectTeam;

    public override void Awake()
    {
        _objBusy = transform.Find("ship").gameObject;
        _btnSet2 = _objBusy.transform.GetComponent<Button>();
        _objFree = transform.Find("null").gameObject;
        _textFleetName = transform.Find<JDText>("ship/_txtName");
        _icon = transform.Find<Image>("ship/_iconShip");
        _bg = transform.Find<Image>("ship/_imgBg");
        _btnDetail = transform.Find<Button>("ship/BtnDetail");
        _btnSet = transform.Find<Button>("null/Button");
        _slider = transform.Find<Slider>("ship/_sliderSoldiers");

        _btnSet.onClick.AddListener(SetTeam);
        // The empty-slot button and the occupied-slot button both open the same setup dialog.
        _btnSet2.onClick.AddListener(SetTeam);
        _btnDetail.onClick.AddListener(() =>
        {
            var teamName = Singleton<ShipYardInfo>.Instance.GetTeamCustomName(_selectTeam);
            DialogManager.Show<_D_ShipTeamPropertyTip>().OnShow(Singleton<ShipYardInfo>.Instance.GetShipsByTeam(_selectTeam), teamName);
        });
    }

    //修改原有船队按钮为设置2108的Callback
    void SetTeam()
    {
        // Uses the callback stored by the last Refresh or RefreshBlank, so one of them must run
        // before a click.
        DialogManager.Show<_D_SetPirateFleet>().OnShow2108Enter(_callback);
    }

    private Action<List<int>> _callback;
    public void Refresh(int teamId,Action<List<int>> callback)
    {
        _callback = callback;
        _objBusy.SetActive(true);
        _objFree.SetActive(false);
        _selectTeam = teamId;
        // The team's best ship supplies the name color, icon, background color and hp slider.
        P_ShipInfo _data = Singleton<ShipYardInfo>.Instance.GetBestShipByTeamId(teamId, false, false);
        _textFleetName.text = Singleton<ShipYardInfo>.Instance.GetTeamCustomName(teamId);
        _textFleetName.color = _ColorConfig.GetQuaColor(_data.qua);
        _icon.sprite = Cfg.Ship.GetShipIcon(_data.ship_id);
        _bg.color = _ColorConfig.GetQuaColorHSV(_data.qua);
        // The float cast avoids integer division: hp 50 of hp_max 200 gives 0.25 rather than 0.
        _slider.value = (float) _data.hp / _data.hp_max;
    }

    public void RefreshBlank(Action<List<int>> callback)
    {
        _callback = callback;
        _objBusy.SetActive(false);
        _objFree.SetActive(true);
    }
}
