/*
 * Runs the full-screen black hole battle screen. OnCreate looks up the widgets, builds two hidden
 * effects and subscribes to status, chat, soldier and push events. OnShow then tells the server
 * the screen is open, raises the Main group's canvas above this one and requests the kill levels.
 * RefreshTitle is the shared redraw path: status changes, push 2076 and the kill-level reply all
 * end in it. It compares the end timestamp and the level with the values it saw last to decide
 * whether to replay an effect. Close sends the matching closed notice, and Update redraws the
 * countdown each frame.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using LitJson;
using DG.Tweening;

public class _D_BlackHoleBattle : Dialog
{
	Text _txtTime;
	Text _txtChat;
	Text _txtBattleReport;
	Text _txtTitle;
	Text _txtMySoldier;

	Button _btnManual;
	Button _btnChat;

	/// <summary>
	/// Refresh-time effect under the time text; RefreshTitle replays it by deactivating and then
	/// reactivating it when the end timestamp changes.
	/// </summary>
	Transform _effectTime;

	/// <summary>
	/// Sweep effect under the title, replayed the same way when the level changes.
	/// </summary>
	Transform _effectLevel;
	
	Canvas _myCanvas;
	
	protected override void InitRef () {
		
	}

	public override bool IsFullScreen()
	{
		return true;
	}

	protected override void OnCreate ()
	{
		
		var parent_ui = cuh.Get<ObjectGroup> ("Main");
		// Passes SetBaseType as a callback, so the main module can push a base type back and
		// trigger a soldier recount.
		_BHB_MainMod.Inst.Init(parent_ui,cuh.Get<ObjectGroup> ("_fleetSelectMod"),SetBaseType);

		_myCanvas = cuh.gameObject.GetComponent<Canvas>();

		_txtTime = cuh.Get<Text> ("_Time");
		_txtChat = cuh.Get<Text> ("_Chat");
		
		_txtBattleReport = cuh.Get<Text> ("_Report");
		_txtBattleReport.text = "";
		_txtTitle = cuh.Get<Text> ("_Title");
		_txtMySoldier = cuh.Get<Text> ("_SolderCount");
		_btnManual = cuh.Get<Button> ("_Help");
		_btnChat = cuh.Get<Button> ("_BtnChat");

		_effectTime = Instantiate(JDResources.Load<Transform>("PFB_Blackhole_Refresh_Time"));
		_effectTime.SetParent(this._txtTime.transform,false);
		// Parented without keeping its world position, then offset 18 units up inside the time
		// text and put on layer 12 with its children; it stays hidden until a timestamp change.
		_effectTime.localPosition = new Vector3 (0,18,0);
		_effectTime.gameObject.AddComponent<EffectOrderUtil>();
		_effectTime.gameObject.SetLayerToChildren(12);
		_effectTime.gameObject.SetActive(false);
		
		_effectLevel = Instantiate(JDResources.Load<Transform>("PFB_Blackhole_sweep"));
		_effectLevel.SetParent(this._txtTitle.transform,false);
		_effectLevel.gameObject.AddComponent<EffectOrderUtil>();
		_effectLevel.gameObject.SetLayerToChildren(12);
		_effectLevel.gameObject.SetActive(false);

		// -1 marks no level seen yet, so the first RefreshTitle records the level without playing
		// the sweep.
		_currentLevel = -1;
		
		_btnManual.onClick.AddListener (()=>{
			DialogManager.Show<_D_Top_HelpDesc>().OnShow(HelpType.BlackHoleBattle,null);
		});
		
		cuh.Get<Button> ("__BtnRank").onClick.AddListener (()=>{
			_D_BlackHoleBattle_Rank inst = DialogManager.Show<_D_BlackHoleBattle_Rank> ();
			inst.OnShow ();
		});

		cuh.Get<Button> ("_BtnReport").onClick.AddListener (()=>{
		});
		
		_btnChat.onClick.AddListener (()=>{
			_D_Talk inst = DialogManager.Show<_D_Talk>();
			inst.OnShow();
		});

		EventCenter.Instance.BHBattleStatusChange.AddListener(()=>{
			// Any step other than BattleTime closes the screen, but the title is still redrawn
			// afterwards.
			if(_BHB_STATUS.Inst.GetStep() != BHB_STATUS.Step.BattleTime)
			{
				Close();
			}
			RefreshTitle();
		});
		
		EventCenter.Instance.NewChatMsg.AddListener ((msg)=>{
			_txtChat.text = msg;
		});
		
		EventCenter.Instance.UpdateSoldierNum.AddListener(RefreshSoldierCount);
		
		EventCenter.Instance.Push.AddListener ((id, data)=>{
			switch (id) {
			case 2072:
				P_BHB_BattleReportString temp = JsonMapper.ToObject<P_BHB_BattleReportString>(data);
				JDDebug.Dump(temp,"BH_BATTLE_REPORT : "+data);
				// is_win above 0 means the attacker won; the winner's side is left uncoloured and
				// the loser's is greyed, and both losses show in red as negatives.
				if(temp.is_win > 0)
				{
					_txtBattleReport.text = string.Format(Lang.Get("<Color=#ff3333ff>-{0}</Color>  {1}[{2}]  <Color=#00ff66ff>[{3}]</Color>  <Color=#b3b3b3>{4}[{5}]</Color>  <Color=#ff3333ff>-{6}</Color>"),temp.atk_loss,temp.atk_team_name,temp.atk_name,GetServTime(),temp.def_team_name,Lang.Get(temp.def_name),temp.def_loss);
				}else
				{
					_txtBattleReport.text = string.Format(Lang.Get("<Color=#ff3333ff>-{0}</Color>  <Color=#b3b3b3>{1}[{2}]</Color>  <Color=#00ff66ff>[{3}]</Color>  {4}[{5}]  <Color=#ff3333ff>-{6}</Color>"),temp.atk_loss,temp.atk_team_name,temp.atk_name,GetServTime(),temp.def_team_name,Lang.Get(temp.def_name),temp.def_loss);
				}
				break;
			case 2076:
				// Push 2076 data is '|'-separated and its second field is the new kill total;
				// fewer than two fields or a non-numeric value throws here.
				cur_kill_sum = long.Parse(data.Split('|')[1]);
				RefreshTitle();
				break;
			}
		});
	}

	static string GetServTime()
	{
		DateTime time = TimeManager.ServerDateTime;
		// D2 pads each part to two digits, so 9:05:03 renders as 09:05:03.
		return string.Format ("{0:D2}:{1:D2}:{2:D2}", time.Hour, time.Minute, time.Second);
	}
	
	public void RefreshTitle()
	{
		JDDebug.Dump(cfg_lv,"cfg_lv");
		// The _endTs above 0 check skips the first call after OnShow, which set it to -1, so the
		// effect plays only when a known end time changes.
		if(_endTs > 0 && _endTs != _BHB_STATUS.Inst.GetEndTs())
		{
			_effectTime.gameObject.SetActive(false);
			_effectTime.gameObject.SetActive(true);
		}
		_endTs = _BHB_STATUS.Inst.GetEndTs();
		int lv = _BHB_STATUS.Inst.GetLv();

		// cfg_lv maps a level to the kill total needed to reach it; with no entry for the next
		// level the title shows MAX. Example: level 3 with cfg_lv[4] = 5000 and 1200 kills shows
		// 1200/5000. Until the RefreshKillLv reply arrives cfg_lv is empty, so MAX is shown.
		if (!cfg_lv.ContainsKey (lv + 1))
		{
			this._txtTitle.text = string.Format(Lang.Get("Lv.{0} {1}(MAX)"),_BHB_STATUS.Inst.GetLv(),Lang.Get("黑洞争夺战"));
		}else
		{
			this._txtTitle.text = string.Format (Lang.Get("Lv.{0} {1}(<Color=#00ff00ff>{2}</Color>/{3})"), _BHB_STATUS.Inst.GetLv (), Lang.Get ("黑洞争夺战"),GLobal.NumFormat(this.cur_kill_sum),GLobal.NumFormat(cfg_lv [lv + 1]));
		}
		
		if(_currentLevel >= 0 && _currentLevel != _BHB_STATUS.Inst.GetLv())
		{
			_effectLevel.gameObject.SetActive(false);
			_effectLevel.gameObject.SetActive(true);
		}
		_currentLevel = _BHB_STATUS.Inst.GetLv();
		// Calls Update directly so the countdown uses the new end timestamp at once.
		Update();
	}

	public void RefreshSoldierCount()
	{
		this._txtMySoldier.text = string.Format (Lang.Get("兵力:{0}"),GLobal.NumFormat(Singleton<SoldierInfo>.Instance.GetAllSoldierNum()));
	}

	public void SetBaseType(BaseType type)
	{
		_baseType = type;
		RefreshSoldierCount ();
	}

	public void RefreshKillLv()
	{
		Rpc.Send<P_BHB_getBlackHoleBattleKillCount>("getBlackHoleBattleKillCount",null,(data)=> {
			cur_kill_sum = data.cur_kill_sum;
			// The reply replaces the whole table; a repeated lv in it would make Add throw.
			cfg_lv.Clear();
			foreach(P_KillingCount temp in data.cfg_lv)
			{
				cfg_lv.Add(temp.lv,temp.min_kill_num);
			}
			RefreshTitle();
		});
	}

	private int _currentLevel = -1;
	
	BaseType _baseType;
	int _endTs;
	public void OnShow()
	{
		_effectTime.gameObject.SetActive(false);
		_effectLevel.gameObject.SetActive(false);
		
		AudioManager.Instace.PlaySound(AudioType.UI, 126, 1, 0, 0, 1, true);
		// Keeps the Main group's canvas one sorting step above this dialog's canvas so it draws on
		// top.
		cuh.Get<ObjectGroup> ("Main").Get<Canvas>("Canvas").sortingOrder = _myCanvas.sortingOrder + 1;
		
		_endTs = -1;
		// Argument 1 reports the screen open; Close sends 0.
		Rpc.Send<P_None>("openBlackHole",Json.ToJsonString(new object[]{1}),(data)=>{
		});
		RefreshTitle();
		RefreshKillLv();
		RefreshSoldierCount();
		_txtChat.text = _ChatInput.GetLastChat ();
		
		_BHB_MainMod.Inst.Show ();
	}

	public override void Close ()
	{
		base.Close ();
		Rpc.Send<P_None>("openBlackHole",Json.ToJsonString(new object[]{0}),(data)=>{
		});
		AudioManager.Instace.PlaySound(AudioType.UI, 125, 1, 0, 0, 1, true);
	}
	
	public override void Update ()
	{
		this._txtTime.text = WorldUtils.getLastTime (_endTs);
	}

	
	
	/// <summary>
	/// Shape of the getBlackHoleBattleKillCount reply read by RefreshKillLv.
	/// </summary>
	private class P_BHB_getBlackHoleBattleKillCount
	{
		public long cur_kill_sum;
		public P_KillingCount[] cfg_lv;
	}
	
	public long cur_kill_sum;
	
	public Dictionary<int,int> cfg_lv = new Dictionary<int, int> ();
}

public class P_BHB_BattleReportString{
	public int atk_loss;		// 攻击方损失兵力
	public int def_loss;		// 防守方损失兵力
	public int atk_state;		// 攻击方联盟id
	public int def_state;		// 防守方联盟id
	public string atk_name;			// 攻击方玩家名字
	public string def_name;			// 防守方玩家名字
	public int atk_team_id;		// 攻击方舰队id
	public int def_team_id;		// 防守方舰队id
	public int is_win;			// 0防守胜利 1攻击胜利

	public int atk_pos;		// 攻击阵营
	public int atk_seq;		// 攻击舰队位序
	public int def_pos;		// 防守阵营
	public int def_seq;		// 防守舰队位序

	public string atk_team_name {
		// A position and sequence that are both 0 give a fixed localized fleet name instead of a
		// GameText lookup; def_team_name follows the same rule.
		get {
			if (0 == atk_pos && 0 == atk_seq) {
				return Lang.Get("海盗舰队");
			}
			return GameText.GetFleetNameOfPos(atk_pos,atk_seq,0);
		}
	}

	public string def_team_name {
		get {
			if (0 == def_pos && 0 == def_seq) {
				return Lang.Get("海盗舰队");
			}
			return GameText.GetFleetNameOfPos(def_pos,def_seq,0);
		}
	}
}
