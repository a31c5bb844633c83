/*
 * Drives a map screen of linked points on which fortresses, bases and fleets are placed, selected
 * and commanded. Init binds template objects and anchors from a UI ObjectGroup; Show then resets
 * everything, rebuilds the base selector and asks the server for the map. The reply creates
 * fortress and base views at anchors and records which points link to which. Fortress, base and
 * fleet views are recycled through stacks, while dictionaries keyed by point or team id hold the
 * ones in use. Clicking a fleet highlights it, shows command buttons on reachable fortresses and
 * draws light paths, and push events refresh fortress status and re-run the current selection.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using LitJson;

public class _BHB_MainMod
{
    /// <summary>
    /// Lazily created single instance. Init must be called on it before Show or GetSprite, because
    /// both rely on the pools and dictionaries set up there.
    /// </summary>
    private static _BHB_MainMod _inst = null;
    static public _BHB_MainMod Inst
    {
        get
        { 
            if (_inst == null)
            {
                _inst = new _BHB_MainMod();
            }
            return _inst;
        }
    }

    private System.Action<BaseType> _callbackWhenChangeBase;

    ObjectGroup UI;
    ObjectGroup _fortress0, _fleet0, _base0;
    private List<_BHB_LightPath> _lightPathList = new List<_BHB_LightPath>();
	/// <summary>
	/// Maps point numbers 0 to 6 to anchor transforms. Fortress, base, link and light path
	/// placement all look positions up here, and a point with no entry is never placed.
	/// </summary>
	Dictionary<int, Transform> _fortressAnchor;
	Transform _pathRoot, _disableAnchor;
	GameObject _blackMask;
	GameObject _lightPath0;
	Image _link0;

	/// <summary>
	/// Scratch fields used as TryGetValue out targets; they hold whatever was found last and carry
	/// no state between calls.
	/// </summary>
	_BHB_Fleet _paramFleet;
	_BHB_Fortress _paramFortress;
	_BHB_Base _paramBase;

	/// <summary>
	/// Latest parsed status per point, rebuilt from each battle info reply and used to decide
	/// whether a map point becomes a fortress.
	/// </summary>
	Dictionary<int, P_BHB_FortressStatus> _resultStatusDict = new Dictionary<int, P_BHB_FortressStatus>();

    /// <summary>
    /// Order matters: templates are hidden, and the pools, anchors, sprite pool and active
    /// dictionaries exist before InitEvent and InitPathEffect run. The fleet select template is
    /// stored before InitFleetSelectMod clones it.
    /// </summary>
    public void Init(ObjectGroup og, ObjectGroup fleetSelect, System.Action<BaseType> callbackWhenChangeBase)
    {
        UI = og;

		_fortress0 = UI.Get<ObjectGroup>("_fortress0");
		_fleet0 = UI.Get<ObjectGroup>("_fleet0");
		_base0 = UI.Get<ObjectGroup>("_base0");
		_fortress0.gameObject.SetActive(false);
		_fleet0.gameObject.SetActive(false);
        _base0.gameObject.SetActive(false);
		_fortressList = new Stack<_BHB_Fortress>();
		_fleetList = new Stack<_BHB_Fleet>();
        _baseList = new Stack<_BHB_Base>();

		_fortressAnchor = new Dictionary<int, Transform>();

		_fortressAnchor.Add(1, UI.Get<Transform>("Star_01"));
		_fortressAnchor.Add(2, UI.Get<Transform>("Star_02"));
		_fortressAnchor.Add(3, UI.Get<Transform>("Star_03"));
		_fortressAnchor.Add(0, UI.Get<Transform>("Star_00"));
		_fortressAnchor.Add(4, UI.Get<Transform>("C_01"));
		_fortressAnchor.Add(5, UI.Get<Transform>("C_02"));
		_fortressAnchor.Add(6, UI.Get<Transform>("C_03"));
		_link0 = UI.Get<Image>("link");
		_pathRoot = UI.Get<Transform>("StarPath");
		_disableAnchor = UI.Get<Transform>("disableAnchor");
		_blackMask = UI.Get<GameObject>("BlackMask");

       

		// Sprites are keyed by child name, so two children with the same name make Add throw.
		_spritePool = new Dictionary<string, Sprite>();
		var imgs = UI.Get<Transform>("imgPool");
		for (int i = 0; i < imgs.childCount; i++)
		{
			var img = imgs.GetChild(i);
			_spritePool.Add(img.name, img.GetComponent<Image>().sprite);
		}

		_active_base = new Dictionary<int, _BHB_Base>();
		_active_fortress = new Dictionary<int, _BHB_Fortress>();
		_active_fleet = new Dictionary<int, _BHB_Fleet>();

		// Clicking the background clears any fleet selection.
		UI.Get<Button>("BtnBg").onClick.AddListener(QuitClickFleet);
        _linkItems = new List<Image>();
        InitEvent();
        InitPathEffect();
        
        _callbackWhenChangeBase = callbackWhenChangeBase;
        _fleetSelectMod0 = fleetSelect;
        _fleetSelectMod0.gameObject.SetActive(false);
        InitFleetSelectMod();
    }
    
    ObjectGroup _fleetSelectMod0;
    List<_fleetSelectMod> _list_fleetSelectMod;
    private BaseType _selectedBaseType;
    public BaseType baseType{ get{ return _selectedBaseType; }}

    /// <summary>
    /// Creates one selector per entry in GameRules.AllBaseType, placed at x = -260 + (i + i/2) *
    /// 130 with integer division. For i = 0 to 3 this gives -260, -130, 130 and 260, leaving a
    /// wider gap in the middle. Each selector starts closed and reports clicks to SelectBaseFleets.
    /// </summary>
    private void InitFleetSelectMod()
    {
        _selectedBaseType = BaseType.Undefined;
        _list_fleetSelectMod = new List<_fleetSelectMod>();
        for (int i=0; i<GameRules.AllBaseType.Count; i++) {
            _fleetSelectMod m = new _fleetSelectMod( UnityEngine.Object.Instantiate(_fleetSelectMod0) );
            _list_fleetSelectMod.Add(m);
            m.gameObject.SetActive(true);
            m.gameObject.transform.SetParent(_fleetSelectMod0.transform.parent, false);
            m.gameObject.transform.localPosition = new Vector3(-260+(i+i/2)*130, 0, 0);
            m.SetClose();
            m.SetButtonClick(SelectBaseFleets);
        }
    }

    /// <summary>
    /// Shows a switch message only when moving from one chosen base to a different one, marks the
    /// matching selector, rebuilds fleet views and notifies the callback. _fleetDict must already
    /// contain the base, because RefreshFleetItems indexes it directly. With no fleets, own-league
    /// bases are highlighted as a guide; otherwise all base highlights are turned off.
    /// </summary>
    private void SelectBaseFleets(BaseType baseType)
    {
        if( _selectedBaseType != BaseType.Undefined && _selectedBaseType != baseType ){
            MessageManager.Show( string.Format(Lang.Get("切换至{0}舰队"), GameText.GetBaseName(baseType)) );
        }
        _selectedBaseType = baseType;
        for (int i=0; i<_list_fleetSelectMod.Count; i++) {
            _list_fleetSelectMod[i].SetSelect( _list_fleetSelectMod[i].baseType == baseType );
        }
        RefreshFleetItems();
        _callbackWhenChangeBase(_selectedBaseType);

        if (_fleetDict[_selectedBaseType].Count == 0) {
            ShowBaseGuide();
            return;
        }
        foreach (var item in _active_base) {
            item.Value.SetEffect(false);
        }
    }


    /// <summary>
    /// Cost per rescue count, replaced by the server's rescue_cost array; GET_RESCUE_COST clamps
    /// its index into this array.
    /// </summary>
    public static int[] RESCUE_COST = new int[1];

    /// <summary>
    /// Order in which bases are offered in the selector; the first existing base becomes the
    /// default selection.
    /// </summary>
    private static BaseType[] RefreshOrder = { BaseType.MainBase, BaseType.DeadStar, BaseType.Moon2, BaseType.Moon1 };
    /// <summary>
    /// Static, so the how-to-play dialog appears once per run however often Show is called.
    /// </summary>
    private static bool showHowToPlay = true;

    /// <summary>
    /// Rebuilds _fleetDict with an empty list per existing base and assigns selectors in
    /// RefreshOrder. The previous selection is kept if that base still exists; otherwise the first
    /// existing base is chosen. Example: MainBase and Moon1 exist and Moon1 was selected, so slot 0
    /// gets MainBase, slot 1 gets Moon1 and Moon1 stays selected. Since two bases exist, the
    /// selectors show and slots 2 and 3 close. With only one base the selectors stay hidden.
    /// </summary>
    private void RefreshBaseFleetSelect()
    {
        _fleetDict.Clear();
        int idx = 0;
        var preferredSelect = BaseType.Undefined;
        foreach (var baseType in RefreshOrder) {
            // The idx bound keeps base assignment within the number of selector slots.
            if ( idx < _list_fleetSelectMod.Count && Uinfo.Instance.Moon.CheckMoonExists(baseType) ) {
                _fleetDict.Add(baseType, new List<P_BHB_Fleet>());
                _list_fleetSelectMod[idx].SetBaseType(baseType);
                if (preferredSelect == BaseType.Undefined || baseType == _selectedBaseType) {
                    preferredSelect = baseType;
                }
                idx++;
            }
        }
        for (int i=0; i<_list_fleetSelectMod.Count; i++) {
            _list_fleetSelectMod[i].gameObject.SetActive(idx > 1);
        }
        if ( idx > 1 ) {
            if (showHowToPlay) {
                DialogManager.Show<_D_BlackHoleBattle_HowToPlay>();
                showHowToPlay = false;
            }
            for (; idx<_list_fleetSelectMod.Count; idx++) {
                _list_fleetSelectMod[idx].SetClose();
            }
        }
        if (preferredSelect != BaseType.Undefined) {
            SelectBaseFleets(preferredSelect);
        }
    }

	/// <summary>
	/// Prepares a fixed pool of five light paths cloned from a hidden template and leaves them all
	/// inactive, so at most five paths can be drawn at once.
	/// </summary>
	void InitPathEffect()
	{
		_lightPath0 = UI.Get<GameObject>("_lightPath0");
        _lightPath0.AddComponent<EffectOrderUtil>();
        _lightPath0.SetLayerToChildren(12);

		_lightPath0.SetActive(false);
        _lightPathList.Clear();
		for(int i = 0; i < 5; ++i)
		{
			AddLightPath();
		}

		ClearLightPath();
	}

	void AddLightPath()
	{
		_lightPathList.Add(new _BHB_LightPath(GameObject.Instantiate(_lightPath0)));
		_lightPathList[_lightPathList.Count - 1].transform.SetParent(_pathRoot);
	}

	/// <summary>
	/// Static pool filled in Init; GetSprite returns null for unknown names.
	/// </summary>
	static Dictionary<string, Sprite> _spritePool;
	public static Sprite GetSprite(string name)
	{
		Sprite s;
		if(_spritePool.TryGetValue(name, out s))
			return s;
		return null;
	}


	/// <summary>
	/// Detaches the fleet from whatever holds oldPos, checking fortresses before bases. It then
	/// attaches the fleet to the fortress or base at newPos, or parks it at the disabled anchor
	/// when neither exists. With the default oldPos of -1, the detach step runs only if a holder is
	/// keyed -1. Unknown fleet ids do nothing.
	/// </summary>
	void MoveFleet(int fleetId, int newPos, int oldPos = -1)
	{
		_BHB_Fleet fleet;
		if(_active_fleet.TryGetValue(fleetId, out fleet))
		{
			_BHB_Fortress oldFortress;
            _BHB_Base oldBase;
			if(_active_fortress.TryGetValue(oldPos, out oldFortress))
			{
				oldFortress.RemoveFleet(fleetId);
			}
            else if (_active_base.TryGetValue(oldPos, out oldBase)) {
                oldBase.RemoveFleet(fleetId);
            }
            
			_BHB_Fortress newFortress;
			if(_active_fortress.TryGetValue(newPos, out newFortress))
			{
				newFortress.AddFleet(fleet);
				return;
			}
            
            _BHB_Base newBase;
            if (_active_base.TryGetValue(newPos, out newBase)) {
                newBase.AddFleet(fleet);
                return;
            }
            
			fleet.SetPosition(_disableAnchor);
		}


	}

    /// <summary>
    /// Routes push events by id. Fortress events refresh the matching fortress, and the status
    /// event also refreshes _BHB_STATUS first.
    /// </summary>
    void InitEvent()
    {
        EventCenter.Instance.Push.AddListener((id, data) =>
        {
            switch (id)
            {
                case 2071://黑洞单个fleet更新
                    UpdateFleet(data);
                    break;
					
                case 2073://黑洞要塞位置信息更新
					UpdateFortress(data);
                    break;

                case 2074://某个要塞status更新
					_BHB_STATUS.Inst.Refresh();
					UpdateFortress(data);
                    break;
                case 2072://回家
                case 2075://建造
                case 2076://升级
                    break;
                case 2077://突击
                    FleetPullOut(data);
                    break;

            }
        });

    }


    void FleetPullOut(string data)
    {
    }

	void UpdateFleet(string data)
	{
        var info = JsonMapper.ToObject<P_BHB_Fleet>(data);
	}

    /// <summary>
    /// After the fortress at the parsed pos is updated, any current fleet selection is cleared and
    /// clicked again so the command buttons reflect the new status. QuitClickFleet resets _clickId
    /// first, so ClickFleet does not treat the re-click as a toggle-off. Pushes for points without
    /// an active fortress are ignored.
    /// </summary>
    void UpdateFortress(string data)
    {
		var info = StringToStatus(data);
		_BHB_Fortress fortress;
        if (_active_fortress.TryGetValue(info.pos, out fortress))
        {
			fortress.HideBtns();
			fortress.SetStatus(info);
			if(_clickId > 0 && _active_fleet.TryGetValue(_clickId, out _paramFleet))
			{
				QuitClickFleet();
				ClickFleet(_paramFleet.GetID(), _paramFleet.GetPos());
			}
        }
    }

	/// <summary>
	/// Parses a pos|league_id|def|atk string; for example 3|12|500|200 gives pos 3, league 12, def
	/// 500 and atk 200. With fewer than four fields every value keeps its default. Non-numeric
	/// fields make int.Parse throw, and extra fields are ignored.
	/// </summary>
	public static P_BHB_FortressStatus StringToStatus(string info)
	{
		P_BHB_FortressStatus status = new P_BHB_FortressStatus();
		string[] s = info.Split('|');
		if (s.Length >= 4)
		{
			status.pos = int.Parse(s[0]);
			status.league_id = int.Parse(s[1]);
			status.def = int.Parse(s[2]);
			status.atk = int.Parse(s[3]);

		}
		return status;
	}

	/// <summary>
	/// Free lists of pooled views parked at the disabled anchor. The Add methods pop from them,
	/// while Clean and RemoveFleet push views back.
	/// </summary>
	Stack<_BHB_Fortress> _fortressList;
	Stack<_BHB_Fleet> _fleetList;
	Stack<_BHB_Base> _baseList;

	/// <summary>
	/// Reuses a pooled fortress view or instantiates one from the template, then registers it under
	/// info.point. Dictionary.Add throws if that point is already active, so the map must be
	/// cleaned before it is rebuilt. The view moves to its anchor only if the point has one;
	/// otherwise it stays where it was parked.
	/// </summary>
	void AddFortress(P_BHB_Fortress info, P_BHB_FortressStatus status)
	{
		//get or create
		if (_fortressList.Count == 0)
		{
			var fortress = new _BHB_Fortress();
			fortress.Init((ObjectGroup)GameObject.Instantiate(_fortress0));
            fortress.SetPosition(_disableAnchor);
			_fortressList.Push(fortress);

		}
		_active_fortress.Add(info.point, _fortressList.Pop());

		_active_fortress[info.point].SetInfo(info, status);
		int key = info.point;
		if (_fortressAnchor.TryGetValue(key, out _anchor))
		{
			_active_fortress[info.point].SetPosition(_anchor);
		}
	}
	
    /// <summary>
    /// Same pooling pattern as AddFortress, applied to base views keyed by info.point.
    /// </summary>
    void AddBase(P_BHB_Fortress info)
    {
        
		//get or create
		if (_baseList.Count == 0)
		{
			var baseItem = new _BHB_Base();
			baseItem.Init((ObjectGroup)GameObject.Instantiate(_base0));
            baseItem.SetPosition(_disableAnchor);
			_baseList.Push(baseItem);

		}
        int key = info.point;
		_active_base.Add(key, _baseList.Pop());

		_active_base[key].SetInfo(info);
		key = info.point;
		if (_fortressAnchor.TryGetValue(key, out _anchor))
		{
			_active_base[key].SetPosition(_anchor);
		}
	}

	/// <summary>
	/// Gets a pooled fleet view and registers it by team_id; a duplicate id throws, which
	/// RefreshFleetItems avoids by checking first. MoveFleet then places the fleet on the holder at
	/// info.pos.
	/// </summary>
	void AddFleet(P_BHB_Fleet info)
	{
         
		//get or create
		if (_fleetList.Count == 0)
		{
			var fleet = new _BHB_Fleet();
			fleet.Init((ObjectGroup)GameObject.Instantiate(_fleet0));
            fleet.SetPosition(_disableAnchor);
			_fleetList.Push(fleet);
		}
		int key = info.team_id;
		_active_fleet.Add(key, _fleetList.Pop());

		_active_fleet[key].SetInfo(info);
		MoveFleet(info.team_id, info.pos);
	}

	/// <summary>
	/// Detaches the fleet from the fortress or base at its current position, resets it, parks it
	/// and returns it to the pool; unknown ids are ignored.
	/// </summary>
	void RemoveFleet(int teamid)
	{
		_BHB_Fleet fleet;
		if(_active_fleet.TryGetValue(teamid, out fleet))
		{
			if(_active_fortress.TryGetValue(fleet.GetPos(), out _paramFortress))
			{
				_paramFortress.RemoveFleet(fleet.GetID());
			}
			else if(_active_base.TryGetValue(fleet.GetPos(), out _paramBase))
			{
				_paramBase.RemoveFleet(fleet.GetID());
			}
			fleet.Clean();
            fleet.SetPosition(_disableAnchor);
			_fleetList.Push(fleet);
			_active_fleet.Remove(teamid);
		}
	}

	/// <summary>
	/// Returns every active fortress and base to its pool and then clears fleets. Show relies on
	/// this before rebuilding, so the Add methods do not hit duplicate keys.
	/// </summary>
	void Clean()
	{
		foreach (var item in _active_fortress)
		{
			item.Value.Clean();
            item.Value.SetPosition(_disableAnchor);
			_fortressList.Push(item.Value);
		}
		_active_fortress.Clear();

        foreach (var item in _active_base) {
            item.Value.Clean();
            item.Value.SetPosition(_disableAnchor);
            _baseList.Push(item.Value);
        }
        _active_base.Clear();
        
        CleanFleetItems();
    }

    /// <summary>
    /// Clears any selection first so no highlighted fleet goes back to the pool. It then empties
    /// the fleet lists of the remaining holders and returns every active fleet view to its pool.
    /// </summary>
    private void CleanFleetItems()
    {
        QuitClickFleet();
		foreach (var item in _active_fortress)
		{
			item.Value.ClearFleets();
		}
        
		foreach (var item in _active_base)
		{
			item.Value.ClearFleets();
		}

		foreach (var item in _active_fleet)
		{
			item.Value.Clean();
            item.Value.SetPosition(_disableAnchor);
			_fleetList.Push(item.Value);
		}

		_active_fleet.Clear();

	}


	/// <summary>
	/// With soldiers available, asks the player to confirm a rescue priced by the fleet's rescue
	/// count. Confirming sends command 7 with that cost only when enough of item 10 is held, and
	/// the dialog closes either way. With no soldiers, a jump dialog opens whose callback refreshes
	/// soldier info and then the ship info for this fleet id.
	/// </summary>
	public void RescueFleet(int fleetID, int fleetPos, int fleetRcout)
	{
		if (Singleton<SoldierInfo>.Instance.GetAllSoldierNum() > 0)
		{
			int rescueCost = GET_RESCUE_COST(fleetRcout);
			_AlertYesNo alert = Alert.YesNo(string.Format(Lang.Get("救援当前舰队，使其立即投入战斗。\n花费{0}{1}"), rescueCost, Cfg.Item.GetItemName(10)), null);
			alert.SetYesButonText(Lang.Get("救援"));
			alert.SetYesCallback(
				delegate()
				{
					if (ItemHelper.IsCountEnough(10, rescueCost))
					{
						DoFleetCommand_send(fleetID, fleetPos, 7, rescueCost);
					}
					alert.Close();
				});
			return;
		}
		DialogManager.Show<_D_JumpConfirm>().OnShow(JumpType.Soldier, 0, 
			delegate { 
				Uinfo.Instance.Soldier.Refresh(delegate(){
					Singleton<ShipYardInfo>.Instance.RefreshShipInfoList(fleetID.ToString(), null, false);    
				}); 
			},
			_selectedBaseType, "" );
    }

	/// <summary>
	/// Hides light paths, the mask and the fleet highlight, and clears every fortress's buttons. It
	/// then sets _clickId to -1, which ClickFleet and DoFleetCommand treat as no selection.
	/// </summary>
	public void QuitClickFleet()
	{
		ClearLightPath();
		_blackMask.SetActive(false);
		if(_active_fleet.TryGetValue(_clickId, out _clickFleet))
		{
			_clickFleet.HideClick();
		}

		_clickId = -1;
		
		foreach (var item in _active_fortress)
		{
			item.Value.HideBtns();
		}
		
	}

	void ClearLightPath()
	{
		for(int i = 0; i < _lightPathList.Count; ++i)
		{
			_lightPathList[i].gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Draws with the first inactive pooled path; when all five are active the request is dropped.
	/// </summary>
	void SetLightPath(Vector3 startPos, Vector3 endPos)
	{
		for(int i = 0; i < _lightPathList.Count; ++i)
		{
			if(_lightPathList[i].gameObject.activeSelf == false)
			{
				_lightPathList[i].SetPath(startPos, endPos);
				_lightPathList[i].gameObject.SetActive(true);
				return;
			}
		}
	}

	/// <summary>
	/// Clicking the selected fleet again deselects it, and clicking another replaces the selection.
	/// Ownership comes from the fortress status league when the point is a fortress, otherwise from
	/// the base info, so fortressid must be an active fortress or base with an anchor. Every active
	/// fortress in the point's path list gets buttons, and each one other than the start gets a
	/// light path. Example: path {2,1,3,5} with all four active fortresses shows four button sets
	/// and draws paths to 1, 3 and 5.
	/// </summary>
	public void ClickFleet(int fleetid, int fortressid)
    {
		if (_clickId == fleetid)
		{
			QuitClickFleet();
            return;
		}
		if(_clickId > 0)
		{
            QuitClickFleet();
		}
		_blackMask.SetActive(true);
		_clickId = fleetid;
		if(_active_fleet.TryGetValue(_clickId, out _clickFleet))
		{
			_clickFleet.ShowClick();
		}

        bool isMine; //所属联
		if (_active_fortress.ContainsKey(fortressid))
		{
            isMine = Singleton<PlayerInfo>.Instance.IsMyLeague( _active_fortress[fortressid].GetStatus().league_id );
		}
        else
        {
            isMine = Singleton<PlayerInfo>.Instance.IsMyLeague( _active_base[fortressid].GetInfo().league_id );
        }

		JDDebug.Dump(_fortressAnchor, fortressid.ToString());
		Vector3 startPos = _fortressAnchor[fortressid].localPosition;

		List<int> path;
		if(_pathList.TryGetValue(fortressid, out path))
		{
			
			for (int i = 0; i < path.Count; ++i)
			{
				if(_active_fortress.TryGetValue(path[i], out _fortress))
                {
					_fortress.ShowBtns(fortressid, fleetid, isMine);
					if(fortressid != path[i])
					{
						var endPos = _fortressAnchor[path[i]].localPosition;
						SetLightPath(startPos, endPos);
					}
				}
			}
		}

    }

	/// <summary>
	/// Applies a fortress button's command to the selected fleet and then clears the selection;
	/// without a selection it does nothing.
	/// </summary>
	public void DoFleetCommand(int fortressID, int command, int price)
	{
		if(_clickId > 0)
		{
			DoFleetCommand(_clickId, fortressID, command, price);
			QuitClickFleet();
		}
	}

    /// <summary>
    /// While true, every paid command is confirmed; once false, commands costing 10 or less are
    /// sent without asking.
    /// </summary>
    private bool _showAlert = true;

	/// <summary>
	/// Commands 4, 5 and 6 get a label naming the target fortress, which must be active; other
	/// commands keep an empty label. Free commands go straight out. Example: a cost of 8 is sent at
	/// once after the prompt turned alerts off, while a cost of 15 always opens the confirmation.
	/// </summary>
	public void DoFleetCommand(int fleetID, int fortressID, int command, int _costKp = 0)
	{
		string message = "";
		switch (command)
		{
			case 6:
				message = string.Format(Lang.Get("突击 [{0}]"), _active_fortress[fortressID].FortressName);
				break;

			case 5:
                message = string.Format(Lang.Get("偷袭 [{0}]"), _active_fortress[fortressID].FortressName);
				break;

			case 4:
                message = string.Format(Lang.Get("回防 [{0}]"), _active_fortress[fortressID].FortressName);
				break;
		}

        if (_costKp == 0)
        {
            DoFleetCommand_send(fleetID, fortressID, command, _costKp);
        }
        else
        {
            if (_costKp <= 10 && !_showAlert)
            {
                DoFleetCommand_send(fleetID, fortressID, command, _costKp);
            }
            else
            {
                DofleetCommand_alert(message, _costKp,
                    delegate ()
                    {
                        DoFleetCommand_send(fleetID, fortressID, command, _costKp);
                    }
                );
            }
        }
    }

    /// <summary>
    /// On yes, proceeds only if enough of item 10 is held, storing the alert's prompt setting into
    /// _showAlert before sending. The dialog closes whether or not the command went out.
    /// </summary>
    void DofleetCommand_alert(string desc, int costKp, System.Action callback)
    {
        string tips = string.Format(Lang.Get("{2}\n花费 {0}x{1}"), Cfg.Item.GetItemName(10), costKp, desc);
        _AlertYesNoWithPrompt alert = _AlertWithPrompt.YesNo(tips, costKp, true);
        alert.SetYesCallbackWithPrompt(
                delegate ()
                {
                    if (ItemHelper.IsCountEnough(10, costKp))
					{
                        _showAlert = alert.setPrompt;
                        callback();
                    }
                    alert.Close();
                }
            );

    }

    /// <summary>
    /// Command 6 goes through the assault call, which also takes the cost; every other command uses
    /// the general call without a cost.
    /// </summary>
    void DoFleetCommand_send(int fleetID, int fortressID, int command, int _costKp = 0)
    {
        if (command == 6)
        {
            WorldWar.DoBlackHoleBattleAssault(fleetID, fortressID, _costKp);
        }
        else
        {
            WorldWar.DoBlackHoleBattleCommand(fleetID, fortressID, command);
        }
    }



    /// <summary>
    /// Maps each point to reachable points for ClickFleet. Show clears this table and
    /// PlanetLinkString refills it from the server graph, so these starting entries apply only
    /// before the first Show.
    /// </summary>
    static Dictionary<int, List<int>> _pathList = new Dictionary<int, List<int>>
    {
        { 4, new List<int>{1} },
        { 5, new List<int>{2} },
        { 6, new List<int>{3} },
        { 0, new List<int>{0, 1, 2, 3} },
        { 1, new List<int>{0, 1, 2, 3} },
        { 2, new List<int>{0, 1, 2, 3} },
        { 3, new List<int>{0, 1, 2, 3} },
    };

	/// <summary>
	/// Active views keyed by point for fortresses and bases and by team id for fleets. Wherever
	/// both point dictionaries are tried, fortresses are checked first.
	/// </summary>
	private Dictionary<int, _BHB_Fortress> _active_fortress;
    private Dictionary<int, _BHB_Base> _active_base;
	private Dictionary<int, _BHB_Fleet> _active_fleet;

	Transform _anchor;

	_BHB_Fleet _clickFleet;
	List<int> _fortressPath;
	_BHB_Fortress _fortress;
	/// <summary>
	/// Selected fleet id, or -1 when none.
	/// </summary>
	int _clickId = -1;


	/// <summary>
	/// Clamps the count to the last entry, so counts beyond the table reuse the highest cost. With
	/// three entries, a count of 5 reads index 2. The count must not be negative.
	/// </summary>
	public static int GET_RESCUE_COST(int rescueTime)
	{
		return RESCUE_COST[Mathf.Min(rescueTime, RESCUE_COST.Length - 1)];
	}

    /// <summary>
    /// Unique undirected links, each stored with the smaller point first.
    /// </summary>
    private List<PlanetLink> _planetLink = new List<PlanetLink>();
    List<Image> _linkItems;

    /// <summary>
    /// Parses a comma-separated reach list for one point. Points 0 to 3 first list themselves, so
    /// their own fortress also gets buttons in ClickFleet. Each target is appended to the path
    /// list, and each link is stored once as (min, max). Example: point 2 with reach 1,3,5 yields
    /// path {2,1,3,5} and links (1,2), (2,3) and (2,5). Reading point 1 with reach 2 afterwards
    /// appends 2 to its path but adds no link. An empty entry makes int.Parse throw.
    /// </summary>
    public void PlanetLinkString(int startPoint, string linkStr)
    {
        var linkInfo = linkStr.Split(',');

        if (startPoint <= 3) {
            if (_pathList.ContainsKey(startPoint)) {
                _pathList[startPoint].Add(startPoint);
            } else {
                _pathList.Add(startPoint, new List<int>{startPoint});
            }
        }

        for (int i=0; i<linkInfo.Length; i++)
        {
            int endPoint = int.Parse(linkInfo[i]);
            if (_pathList.ContainsKey(startPoint)) {
                _pathList[startPoint].Add(endPoint);
            } else {
                _pathList.Add(startPoint, new List<int>{endPoint});
            }

            int p1 = Mathf.Min(startPoint, endPoint);
            int p2 = Mathf.Max(startPoint, endPoint);
            
            bool isNewLink = true;
            foreach ( var pl in _planetLink ) {
                if ( pl.p1 == p1 && pl.p2 == p2 ) {
                    isNewLink = false;
                    break;
                }
            }
            if ( isNewLink ) {
                _planetLink.Add( new PlanetLink(p1, p2) );
            }
        }
    }
    
    PlanetLink _linkParam;

    /// <summary>
    /// Hides all link images, then reuses or clones one per link whose two points both have
    /// anchors, growing the list as needed. The sprite depends on whether the larger point is above
    /// 3, that is, whether at least one end lies outside 0 to 3.
    /// </summary>
    public void ShowPlanetLink()
    {
        for (int i = 0; i < _linkItems.Count; i++)
        {
            _linkItems[i].gameObject.SetActive(false);
        }
        
        JDDebug.Dump( _planetLink, "ShowPlanetLink");

        Transform p1Pos, p2Pos;
        int linkIdx = 0;
        for (int i = 0; i < _planetLink.Count; i++) {
            _linkParam = _planetLink[i];
            if ( _fortressAnchor.TryGetValue(_linkParam.p1, out p1Pos) 
            &&   _fortressAnchor.TryGetValue(_linkParam.p2, out p2Pos) 
            ){
                if ( linkIdx == _linkItems.Count ) {
                    _linkItems.Add( GameObject.Instantiate(_link0) );
                    _linkItems[linkIdx].transform.SetParent(_link0.transform.parent, false);
                }
                if ( _linkParam.p2 > 3 ) {
                    _linkItems[linkIdx].sprite = JDResources.Load<Sprite>("Image/img_823");
                } else {
                    _linkItems[linkIdx].sprite = JDResources.Load<Sprite>("Image/img_822");
                }
                SetLink(p1Pos.localPosition, p2Pos.localPosition, _linkItems[linkIdx].transform);
                _linkItems[linkIdx].gameObject.SetActive(true);
                linkIdx++;
            }
        }
    }

    Vector3 _paramVector3 = Vector3.zero;
    Vector3 DEFAULT_SCALE = Vector3.one;

    /// <summary>
    /// Centers the image at the midpoint, rotates it about z by the line angle and scales it in x
    /// to the distance minus 50. Example: from (0,0,0) to (200,0,0) gives position (100,0,0) and an
    /// x scale of 150. Rotation is set through eulerAngles, a world-space value, while position is
    /// local.
    /// </summary>
    public void SetLink(Vector3 startV3, Vector3 endV3, Transform link)
    {
        float distance = Vector3.Distance(startV3, endV3);

        link.localPosition = new Vector3(
            endV3.x + (startV3.x - endV3.x) * 0.5f,
            endV3.y + (startV3.y - endV3.y) * 0.5f,
            endV3.z + (startV3.z - endV3.z) * 0.5f
        );

        _paramVector3.z = WorldPosition.CalLineAngle_XY(startV3, endV3);
        link.eulerAngles = _paramVector3;
        
        distance -= 50;
        link.localScale = new Vector3(distance, DEFAULT_SCALE.y, DEFAULT_SCALE.z);
    }

    /// <summary>
    /// Fleet data per existing base, recreated with empty lists in RefreshBaseFleetSelect and read
    /// by the selected base in SelectBaseFleets and RefreshFleetItems.
    /// </summary>
    private Dictionary<BaseType, List<P_BHB_Fleet>> _fleetDict = new Dictionary<BaseType, List<P_BHB_Fleet>>();
    //每次显示重置
    public void Show()
    {
        // Clean runs first so the Add methods meet empty dictionaries. The static path table and
        // links are then cleared and the selector refreshed at once, while the map is filled later
        // by the asynchronous reply.
        Clean();
        _pathList.Clear();
        _planetLink.Clear();
        RefreshBaseFleetSelect();
        RefreshBattleBaseInfo();
    }

    //要塞更新：要塞信息,要塞坐标;
    private void RefreshBattleBaseInfo()
    {
        // On reply, the rescue costs are replaced and statuses are keyed by pos; a repeated pos
        // makes Add throw. A graph point becomes a fortress when it is not a birth point and has a
        // status, otherwise a base. Links are collected per point and drawn once all points are
        // added.
        Rpc.Send<P_BattleBaseInfo>("battleBaseInfo",null,
            delegate (P_BattleBaseInfo data)
			{
                RESCUE_COST = data.rescue_cost;
				_resultStatusDict.Clear();
				for (int i = 0; i < data.castle_info.Length; i++)
				{
					var status = StringToStatus(data.castle_info[i]);
					_resultStatusDict.Add(status.pos, status);
				}
                foreach (var point in data.cfg_graph)
                {
                    if (point.is_birth == 0 && _resultStatusDict.ContainsKey(point.point))
                    {
                        AddFortress(point, _resultStatusDict[point.point]);
                    }
                    else
                    {
                        AddBase(point);
                    }
					PlanetLinkString(point.point, point.reach);
                }
                ShowPlanetLink();

                GetUserBlackHoleTeamInfo();
            },null, true, false, 0
        );
        return;

    }

    void GetUserBlackHoleTeamInfo()
    {
    }

    /// <summary>
    /// Highlights bases of the player's own league and unhighlights the rest.
    /// </summary>
    private void ShowBaseGuide()
    {
        foreach (var fb in _active_base) {
            if (Singleton<PlayerInfo>.Instance.IsMyLeague( fb.Value.GetInfo().league_id )) {
                fb.Value.SetEffect(true);
            } else {
                fb.Value.SetEffect(false);
            }
        }
    }

    /// <summary>
    /// Rebuilds fleet views for the selected base only. All current fleets go back to the pool
    /// first, and selector counts are refreshed afterwards.
    /// </summary>
    private void RefreshFleetItems()
    {
        CleanFleetItems();
        var finfo = _fleetDict[_selectedBaseType];
        JDDebug.Dump(finfo, "dataFleet");

        for (int i = 0; i < finfo.Count; i++)
        {
            if (!_active_fleet.ContainsKey(finfo[i].team_id)) {
                AddFleet(finfo[i]);
            }
        }
        RefreshFleetStatus();
    }

    /// <summary>
    /// For each base, the matching selector shows its fleet count, or -1 as soon as any fleet has
    /// b_status 2.
    /// </summary>
    private void RefreshFleetStatus()
    {
        foreach (var fleetDict in _fleetDict)
        {
            foreach (var mod in _list_fleetSelectMod)
            {
                if( mod.baseType == fleetDict.Key ){
                    mod.SetNum( fleetDict.Value.Count );

                    foreach (var f in fleetDict.Value) {
                        if ( f.b_status == 2 ) {  //出征中
                            mod.SetNum(-1);
                            break;
                        }
                    }
                    break;
                }
            }
        }
    }
}

/// <summary>
/// Reply of the battleBaseInfo request: status strings in the format StringToStatus reads, the map
/// graph points and the rescue cost table.
/// </summary>
public class P_BattleBaseInfo
{
    public string[] castle_info;
    public P_BHB_Fortress[] cfg_graph;
    public int[] rescue_cost;
}

public class P_KillingCount
{
    public int min_kill_num;
    public int lv;
}

/// <summary>
/// Link between two points; PlanetLinkString always passes the smaller point as p1.
/// </summary>
internal class PlanetLink
{
    public int p1;
    public int p2;
    public PlanetLink(int start, int end)
    {
        p1 = start;
        p2 = end;
    }
}
