/*
 * Base class for the planet pages of the star dialog. Init binds the shared widgets. On first use,
 * OnShow picks an info module by planet type; it then stores the planet, refreshes the module and
 * lets the subclass set its buttons through SetFunction before activating the page. OnClose clears
 * the module's state and hides the page, while Close asks the owning dialog to close. Subclasses
 * add widgets in Init, handlers in SetButtonClick (reached through OnCreate) and per-planet setup
 * in SetFunction.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public abstract class _PlanetPage : JDBehaviour {
	//BUTTON POSTION
	public readonly static Vector3[] BUTTON_POSITION_SINGLE = { Vector3.zero };
	public readonly static Vector3[] BUTTON_POSITION_DOUBLE = { new Vector3(-84, 0, 0), new Vector3(84, 0, 0) };
	public readonly static Vector3[] BUTTON_POSITION_TRIPLE = { new Vector3(-142f, 0, 0), Vector3.zero, new Vector3(142, 0, 0) };
	protected ObjectGroup		UI;

	//窗口变量
	private _D_Top_Star 	_mainDialog;

	//加入收藏按钮
	public Button				_btnCollection;

	//根据类型不同获取不同的星球信息刷新ui
	private _PlanetInfoMod_base _infoMod;

	private Button			_btn_ShowDetail;
	private GameObject		_mod_Default;
	private GameObject		_mod_Detail;

	//星球信息
	P_WorldUnitInfo			_planetInfo;
	
	//on create (扫描后要刷新的东西)
	public abstract void SetFunction ();

	#region ControlFunction
	//
	//	~~ Control Function ~~
	//
	//风格基本一致的函数集合

	//初始化窗口元素
	public virtual void Init(GameObject obj, _D_Top_Star a) {
		JDDebug.Dump(obj.name, "");
		_mainDialog = a;
		gameObject = obj;
		UI = ObjectGroup.AddOrGet(obj);

		_btnCollection = UI.Get<Button>("_btnCollection");
		_btn_ShowDetail = UI.Get<Button>("_btn_ShowDetail");
		_mod_Default = UI.Get<Transform>("_mod_Default").gameObject;
		_mod_Detail = UI.Get<Transform>("_mod_Detail").gameObject;
	}

	public _D_Top_Star GetMainPage() {
		return _mainDialog;
	}

	public virtual void RefreshInfoUI () {
		_infoMod.RefreshInfoUI(GetPlanetInfo());
	}

	public void ShowDetail(bool x = true) {
		_mod_Default.SetActive(!x);
		_mod_Detail.SetActive(x);
	}

	//刷新页面信息
	public void OnShow(P_WorldUnitInfo planetInfo)
	{
		//init mod
		if (_infoMod == null) {
			//根据类型重建mod
			switch (PlanetTypeID.GetPlanetType(planetInfo.land_type)) {
				case PlanetType.Player: 
				case PlanetType.Asteroid: 
				case PlanetType.DeadStar: 
				case PlanetType.Moon: 
				case PlanetType.Act2108CopyBase:
					// Among these types, ai_npc_type 5 gets the pirate module and every other
					// value gets the player module.
					if (planetInfo.ai_npc_type == 5) {
						_infoMod = new _PlanetInfoMod_pirate();
					} else {
						_infoMod = new _PlanetInfoMod_player();
					}
					break;

				case PlanetType.NPC:
				case PlanetType.Act2108StarGate:
				case PlanetType.CircularRuins:
					_infoMod = new _PlanetInfoMod_npc();
					break;

				case PlanetType.UrgentTaskMonster:
					_infoMod = new _PlanetInfoMod_urgentTask();
					break;

				// Any type not listed above falls back to the pirate module.
				default:
					_infoMod = new _PlanetInfoMod_pirate();
					break;
			}
			// The module is built only once per page, so the first planet shown decides the module
			// type used for later calls.
			_infoMod.InitUI(UI.Get<ObjectGroup>("_infoMod"));
		}
		
		// Resets to the default view; SetFunction may switch it back to the detail view.
		ShowDetail(false);

		// Stored before RefreshInfoUI runs, because both it and SetFunction read the planet
		// through GetPlanetInfo.
		_planetInfo = planetInfo;
		//信息
		RefreshInfoUI();
		//功能按钮 = FunctionUI
		SetFunction();
		gameObject.SetActive(true);
		if (_btnCollection != null) {
			_mainDialog.InitCollectButton(_btnCollection);
		}
	}

	//关闭页面
	public void OnClose() {
		CleanInfo();
		gameObject.SetActive(false);
	}

	public P_WorldUnitInfo GetPlanetInfo() {
		return _planetInfo;
	}
	#endregion

	#region ButtonClick
	//
	//	~~ ButtonClick ~~
	//
	//可能会做交互动作

	public void Close() {
		// Does nothing if no owning dialog was set by Init.
		if (_mainDialog) {
			_mainDialog.DoClose();
		}
	}

	public virtual void SetButtonClick () {
		
	}

	public virtual void OnCreate(){
		SetButtonClick();
	}

	protected virtual void CleanInfo() {
		if (_infoMod != null) {
			_infoMod.CleanInfo();
		}
	}

	#endregion
}
