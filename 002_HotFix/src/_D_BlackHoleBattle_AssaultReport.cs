/*
 * Shows a list of battle reports from the local player's side, with casualty totals for each side.
 * OnShow clears every pooled row and grows the pool with AddItem only when there are more reports
 * than rows. It flips each row when the attacker's league is not the player's league, and adds
 * that side's losses to the running totals. Rows left over from a longer earlier list stay hidden
 * by Clear.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using DG.Tweening;

public class _D_BlackHoleBattle_AssaultReport : Dialog
{
	Text _txtMyCasualty;
	Text _txtEnemyCasualty;

	Transform _listRoot;
	ObjectGroup _listItem0;

	/// <summary>
	/// Row pool, kept across shows and never shrunk.
	/// </summary>
	List<_BHB_AssaultReportListItem> _listItems;
	
	int _myCasualty;
	int _enemyCasualty;

	bool against;

	protected override void InitRef () {
		_txtMyCasualty = cuh.Get<Text> ("_txtMyCasualty");
		_txtEnemyCasualty = cuh.Get<Text> ("_txtEnemyCasualty");
		_listRoot = cuh.Get<Transform> ("Content");
		_listItem0 = cuh.Get<ObjectGroup> ("ListItemModel");
		_listItem0.gameObject.SetActive (false);
	}
	
	public override bool IsFullScreen ()
	{
		return false;
	}

	protected override void OnCreate ()
	{
		_listItems = new List<_BHB_AssaultReportListItem>();
	}

	public void AddItem()
	{
		_BHB_AssaultReportListItem inst = new _BHB_AssaultReportListItem();
		// Each row is a copy of the hidden model, parented under Content and hidden until SetInfo.
		inst.InitUI(Instantiate(_listItem0),_listRoot);
		inst.Clear();
		_listItems.Add(inst);
	}
	
	public void Clear()
	{
		_myCasualty = 0;
		_enemyCasualty = 0;
		
		_txtMyCasualty.text = string.Format(Lang.Get("总损兵力:{0}"),0);
		_txtEnemyCasualty.text = string.Format(Lang.Get("总损兵力:{0}"),0);

		for(int i = 0;i < _listItems.Count;i++)
		{
			_listItems[i].Clear();
		}
	}

	public void OnShow(List<P_BHB_BattleReportString> reports)
	{
		Clear ();
		against = false;
		int myLeagueId = Uinfo.Instance.Player.Info.league_id;
		for(int i = 0;i < reports.Count;i++)
		{
			if(i >= _listItems.Count)
			{
				AddItem();
			}
			// against is true when the attacker's league differs from the player's, so the
			// defender is shown as the player's own side.
			against = !(reports[i].atk_state == myLeagueId);
			
			_listItems[i].SetInfo(reports[i], against);
			
			if(!against)
			{
				// Example: with atk_state equal to the player's league, atk_loss 100 and def_loss
				// 40 add 100 to the player's total and 40 to the enemy's.
				_myCasualty += reports[i].atk_loss;
				_enemyCasualty += reports[i].def_loss;
			}else
			{
				_myCasualty += reports[i].def_loss;
				_enemyCasualty += reports[i].atk_loss;
			}
		}
		

		_txtMyCasualty.text = string.Format(Lang.Get("总损兵力:{0}"),GLobal.NumFormat(_myCasualty));
		_txtEnemyCasualty.text = string.Format(Lang.Get("总损兵力:{0}"),GLobal.NumFormat(_enemyCasualty));
	}
}

class _BHB_AssaultReportListItem
{
	ObjectGroup UI;
	Text _name;
	Text _fleet;
	Text _casualty;

	Text _name_enemy;
	Text _fleet_enemy;
	Text _casualty_enemy;

	public void InitUI(ObjectGroup ui,Transform anchor)
	{
		this.UI = ui;
		
		this.UI.transform.SetParent (anchor,false);
		
		this._name = UI.Get<Text> ("_name");
		this._fleet = UI.Get<Text> ("_fleet");
		this._casualty = UI.Get<Text> ("_casualty");
		
		this._name_enemy = UI.Get<Text> ("_name_enemy");
		this._fleet_enemy = UI.Get<Text> ("_fleet_enemy");
		this._casualty_enemy = UI.Get<Text> ("_casualty_enemy");
	}

	/// <summary>
	/// When against is set the defender fills the left-hand fields; defender names go through
	/// Lang.Get, while attacker names are shown as sent.
	/// </summary>
	public void SetInfo(P_BHB_BattleReportString info, bool against = false)
	{
		if (!against) {
			this._name.text = info.atk_name;
			this._fleet.text = info.atk_team_name;
			this._casualty.text = info.atk_loss.ToString ();
			
			this._name_enemy.text = Lang.Get(info.def_name);
			this._fleet_enemy.text = info.def_team_name;
			this._casualty_enemy.text = info.def_loss.ToString ();
		}else
		{
			this._name.text = Lang.Get(info.def_name);
			this._fleet.text = info.def_team_name;
			this._casualty.text = info.def_loss.ToString ();
			
			this._name_enemy.text = info.atk_name;
			this._fleet_enemy.text = info.atk_team_name;
			this._casualty_enemy.text = info.atk_loss.ToString ();
		}

		UI.gameObject.SetActive (true);
	}

	public void Clear()
	{
		UI.gameObject.SetActive (false);
	}
}
