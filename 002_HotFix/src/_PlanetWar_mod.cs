/*
 * Shows the list of battles at one planet inside the join-battle dialog. SetPlanetInfo stores the
 * planet, and RefreshAll fetches its war list through WorldWar. ShowUIList then fills pooled item
 * views cloned from a hidden template. A push listener set up in Init calls RefreshUpdate when
 * fleet action messages concern this planet. A timer feeds the server time to every item view on
 * each tick. The _inUpdata flag is shared by both refresh paths and the listener, so RefreshUpdate
 * and pushes do nothing while a request is pending.
 */
using LitJson;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class _PlanetWar_mod
{
    _D_JoinBattle _mainDialog;
    ObjectGroup UI;
    P_WorldUnitInfo _planetInfo;
    List<P_PlanetWarInfo> _planetWars;

    Transform _itemRoot;
    RectTransform _viewPort;

    GameObject _warItem0;

    ZensaDexObjectTimer _timer;
    bool _inUpdata;
    #region tools
    List<_PlanetWar_item> _warItems;

	public void Init(_D_JoinBattle mainDialog, ObjectGroup obj)
    {
        _mainDialog = mainDialog;
        UI = obj;

        _itemRoot = UI.Get<Transform>("Content");
        _viewPort = UI.Get<RectTransform>("ViewPort");
        _warItem0 = UI.Get<Transform>("_warItem").gameObject;
        _warItem0.gameObject.SetActive(false);

        _warItems = new List<_PlanetWar_item>();

        EventCenter.Instance.Push.AddListener((opcode, data) =>
        {
            // Pushes are ignored unless the dialog is open and no request is pending. Pirate
            // legend planets are never refreshed this way.
            if (DialogManager.IsDialogShown<_D_JoinBattle>() && !_inUpdata)
            {
                if (_planetInfo.GetPlanetType() != PlanetType.PirateLegend)
                {
                    if (opcode == 2015)
                    {
                        P_FleetAction_common detailInfo = JsonMapper.ToObject<P_FleetAction_common>(data);
                        // A message with a positive gtid refreshes only if it matches a listed
                        // war. Otherwise it refreshes when a fleet leaves this planet, or when a
                        // fleet arriving here has finished.
                        if (detailInfo.gtid > 0)
                        {
                            foreach (var item in _planetWars)
                            {
                                if (detailInfo.gtid == item.gtid)
                                {
                                    RefreshUpdate();
                                    break;
                                }
                            }
                        }
                        else
						{
                            if (detailInfo.ori_pos == _planetInfo.planet_id)
                            {
                                RefreshUpdate();
                            }
                            else
                            {
                                if (detailInfo.aim_pos == _planetInfo.planet_id && detailInfo.finished == 1)
                                {
                                    RefreshUpdate();
                                }
                            }
                        }
                    }
                }
            }
        });

        // UpdateSecond runs on a 1f interval timer bound to the UI object.
        _timer = ZensaDexObjectTimer.StartNew(UI.gameObject, 1f, UpdateSecond);
    }

    void AddNewItem()
    {
        GameObject _item0 = GameObject.Instantiate(_warItem0);
        _item0.name = "warItem";
        _item0.transform.SetParent(_itemRoot, false);
        _PlanetWar_item item = new _PlanetWar_item();
        // Each item gets Close and this module, so it can close the dialog and reach the planet
        // info.
        item.Init(_item0.GetComponent<ObjectGroup>(), Close, this);
        _warItems.Add(item);
    }

    public P_WorldUnitInfo GetPlanetInfo()
    {
        return _planetInfo;
    }

    public void SetPlanetInfo(P_WorldUnitInfo _info)
    {
        _planetInfo = _info;
        RefreshAll();
    }

    public void Close()
	{
        for (int i = 0; i < _warItems.Count; i++)
        {
            _warItems[i].Hide();
        }
        _mainDialog.Close();
    }

    void ShowUIList()
    {
        // At most 10 wars are shown. Item views are created only when the pool is shorter than
        // needed, and are reused afterwards.
        int _warCount = Math.Min(10, _planetWars.Count);

        _PlanetWar_item item;
        for (int i = 0; i < _warCount; i++)
        {
            if (i >= _warItems.Count)// 目前只有10个队伍 数量不够，需要实例化
            {
                AddNewItem();
            }

            item = _warItems[i];
            if (i < _planetWars.Count)
            {
                item.Show();
                item.SetInfo(_planetWars[i], _planetInfo);
            }
            else
            {
                item.Hide();
            }
        }
        // Each row is taken as 348 units tall with 40 between rows. For 3 wars the content sits at
        // -(1044 + 80) = -1124, plus half the viewport width.
        _itemRoot.localPosition = new Vector3(0, -(_warCount * 348 + (_warCount - 1) * 40) + _viewPort.rect.width / 2f, 0);
    }

    public void RefreshUpdate()
    {
        // Returns without a request while one is pending, so a burst of pushes causes a single
        // fetch.
        if (_inUpdata)
            return;

        _inUpdata = true;
        WorldWar.GetPlanetWarInfoBase(_planetInfo.planet_id, _warList =>
        {
            _inUpdata = false;
            // Old rows are hidden before the new list is shown, so rows past the new count stay
            // hidden.
            for (int i = 0; i < _warItems.Count; i++)
            {
                _warItems[i].Hide();
            }
            _planetWars = _warList;
            ShowUIList();
        }, () =>
        {
            _inUpdata = false;
            // A failed fetch here is treated as the battle having ended, which closes the dialog.
            OnWarOver();
        });
    }

    public void RefreshAll()
    {
        // Set before hiding and fetching so that pushes arriving meanwhile do nothing. It is
        // cleared in both callbacks and when there is no planet.
        _inUpdata = true;
        for (int i = 0; i < _warItems.Count; i++)
        {
            _warItems[i].Hide();
        }
        if (_planetInfo != null)
        {
            WorldWar.GetPlanetWarInfoBase(_planetInfo.planet_id, _warList =>
            {
                _inUpdata = false;
                _planetWars = _warList;

                ShowUIList();
            }, () => 
            {
                _inUpdata = false;
                // A failed first fetch closes the dialog and shows an OK alert saying no battle is
                // going on here.
                Close();
                Alert.Ok(Lang.Get("此处并未开战")).SetCallback(() => { });
            });
        }
        else
		{
            _inUpdata = false;
        }
    }

    void UpdateSecond()
    {
        int _count = _warItems.Count;
        // The timestamp is read once, so every item counts down against the same moment.
        long _timestamp = TimeManager.ServerTimestamp;
        for (int i = 0; i < _count; i++)
        {
            _warItems[i].UpdateSecond(_timestamp);
        }
    }

    public void OnWarOver()
	{
        Close();
        Alert.Ok(Lang.Get("战斗已结束"));
    }
    #endregion

}
