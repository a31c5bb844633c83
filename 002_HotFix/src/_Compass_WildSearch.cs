/*
 * Drives the wild-target search panel of the world compass for one mtype. The player chooses a
 * base, steps through the land types offered there with the left and right buttons, and sets a
 * level within that type's min and max range. Refresh stores mtype and base, RefreshUiData loads
 * the land-type list and restores the last viewed type from the compass record, and
 * RefreshSearchUI sets the base buttons and then calls RefreshMonster. RefreshMonster reads the
 * land type at _landTypeIndex, lets SetDefailtLv settle the level range and _curLv, and redraws
 * name, level, model and drops. OK searches with that land type and level.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class _Compass_WildSearch : JDBehaviour
{
	private Button _btnBase;

	private Button _btnDeadStar;

	private Button _btnAddLevel;

	private Button _btnMinusLevel;

	private JDText _textSearchLv;

	private JDText _nameText;

	private Button _btnOk;

	private Button _leftBtn;

	private Button _rightBtn;

	/// <summary>
	/// Preview models keyed by prefab name, so land types or levels that share a prefab share one
	/// instance.
	/// </summary>
	private Dictionary<string, GameObject> _dicPirateModel;

	private Transform _rebelModelRoot;

	private _PlnItemMod _itemMod;

	private int _landType;

	private int _maxLv;

	private int _minLv;

	private BaseType _curSelectBase;

	/// <summary>
	/// Level shown and searched, kept between _minLv and _maxLv by the plus and minus buttons.
	/// </summary>
	private int _curLv;

	/// <summary>
	/// While set, SetDefailtLv reloads the level range for the current land type and picks a
	/// starting level.
	/// </summary>
	private bool _setDefaultSearchPirateLv;

	private _D_Top_WorldCompass _dialog;

	/// <summary>
	/// Compass category passed to Refresh. It selects the land-type list and the compass record,
	/// and the value 5 gives models a fixed billboard rotation.
	/// </summary>
	private int _mtype = 1;

	/// <summary>
	/// Index into _landTypeList, the land types offered for the current base and mtype.
	/// </summary>
	private int _landTypeIndex;

	private List<int> _landTypeList;

	public override void Awake()
	{
		_btnBase = transform.Find<Button>("Main_01/01/Inf_01/TopBtn/BtnMainBase");
		_btnDeadStar = transform.Find<Button>("Main_01/01/Inf_01/TopBtn/BtnDeadStar");
		_btnAddLevel = transform.Find<Button>("Main_01/01/Inf_01/Input/ButtonAdd");
		_btnMinusLevel = transform.Find<Button>("Main_01/01/Inf_01/Input/ButtonDe");
		_textSearchLv = transform.Find<JDText>("Main_01/01/Inf_01/Input/TextLv");
		_nameText = transform.Find<JDText>("Main_01/01/Inf_01/TextName");
		_btnOk = transform.Find<Button>("Main_01/01/Inf_01/BtnOk");
		_rebelModelRoot = transform.Find("Main_01/01/Inf_01/RebelRoot");
		_itemMod = transform.Find<GameObject>("Main_01/01/Inf_01/Icon/_itemMod").AddBehaviour<_PlnItemMod>();
		_itemMod.Init(5);
		_leftBtn = transform.Find<Button>("Main_01/01/Inf_01/Button0");
		_rightBtn = transform.Find<Button>("Main_01/01/Inf_01/Button1");
		_btnBase.onClick.AddListener(delegate
		{
			if (WreckageInfo.Instance.IsReformed(3))
			{
				_curSelectBase = BaseType.DeadStar;
				EventCenter.Instance.CompassBaseChange.Broadcast(_curSelectBase, _mtype);
			}
		});
		_btnDeadStar.onClick.AddListener(delegate
		{
			_curSelectBase = BaseType.MainBase;
			EventCenter.Instance.CompassBaseChange.Broadcast(_curSelectBase, _mtype);
		});
		// Steps one level within the range, stores it under the current land type with
		// SetLandLvRecord, then redraws.
		_btnAddLevel.onClick.AddListener(delegate
		{
			if (_curLv < _maxLv)
			{
				_curLv++;
				WorldInfo.Inst.SetLandLvRecord(_landType, _curLv);
				RefreshMonster();
			}
		});
		_btnMinusLevel.onClick.AddListener(delegate
		{
			if (_curLv > _minLv)
			{
				_curLv--;
				WorldInfo.Inst.SetLandLvRecord(_landType, _curLv);
				RefreshMonster();
			}
		});
		_btnOk.onClick.AddListener(delegate
		{
			Singleton<WorldCompassInfo>.Instance.SearchPirate(_curSelectBase, _landType, _curLv, delegate(int planet_id)
			{
				_dialog.Close();
				EventCenter.Instance.ClickGuideBtn.Broadcast(1071);
				WorldConfig.WorldController.RemovePlanetId(planet_id);
				WorldConfig.WorldController.JumpTo(planet_id);
			});
		});
		// Moving to another land type sets the flag, so that type's own level range and starting
		// level are loaded.
		_leftBtn.onClick.AddListener(delegate
		{
			if (_landTypeIndex != 0)
			{
				_landTypeIndex = Mathf.Max(0, _landTypeIndex - 1);
				_setDefaultSearchPirateLv = true;
				RefreshMonster();
			}
		});
		_rightBtn.onClick.AddListener(delegate
		{
			if (_landTypeIndex < _landTypeList.Count)
			{
				_landTypeIndex = Mathf.Min(_landTypeList.Count - 1, _landTypeIndex + 1);
				_setDefaultSearchPirateLv = true;
				RefreshMonster();
			}
		});
		_dicPirateModel = new Dictionary<string, GameObject>();
		EventCenter.Instance.CompassEffectUpdate.AddListener(delegate
		{
			ExposedUI.Expose(new S_GuideButtonByTagId(_btnOk, 1071));
		});
	}

	/// <summary>
	/// RefreshUiData must run before RefreshSearchUI, because RefreshMonster indexes _landTypeList.
	/// </summary>
	public void Refresh(int mtype, BaseType baseType)
	{
		if (_dialog == null)
		{
			_dialog = DialogManager.GetInstanceOfDialog<_D_Top_WorldCompass>();
		}
		_mtype = mtype;
		_curSelectBase = baseType;
		RefreshUiData();
		RefreshSearchUI();
		ExposedUI.Expose(new S_GuideButtonByTagId(_btnOk, 1071));
	}

	private void RefreshUiData()
	{
		_setDefaultSearchPirateLv = true;
		_landTypeList = WorldInfo.Inst.GetAreaLandTypeList(_curSelectBase, _mtype);
		P_WorldUnitInfo compassRecord = WorldInfo.Inst.GetCompassRecord(_mtype);
		_landTypeIndex = 0;
		// Restores the land type last written by ShowWildModel for this mtype; when the record is
		// absent or its type isn't in the list, the first type is used.
		if (compassRecord != null)
		{
			for (int i = 0; i < _landTypeList.Count; i++)
			{
				if (_landTypeList[i] == compassRecord.land_type)
				{
					_landTypeIndex = i;
					break;
				}
			}
		}
	}

	private void RefreshSearchUI()
	{
		ResetBaseBtnState();
		RefreshMonster();
	}

	private void ResetBaseBtnState()
	{
		// Before IsReformed(3) holds, the base is forced to MainBase. The check below then still
		// shows the main base button, whose click does nothing until the condition holds.
		if (!WreckageInfo.Instance.IsReformed(3))
		{
			_btnBase.gameObject.SetActive(false);
			_btnDeadStar.gameObject.SetActive(false);
			_curSelectBase = BaseType.MainBase;
		}
		else
		{
			_btnBase.gameObject.SetActive(true);
			_btnDeadStar.gameObject.SetActive(true);
		}
		// Only the button of the current base stays visible; clicking it switches base through the
		// broadcast.
		if (_curSelectBase == BaseType.MainBase)
		{
			_btnBase.gameObject.SetActive(true);
			_btnDeadStar.gameObject.SetActive(false);
			WorldPosition.GetAreaIndex(WorldPosition.GetPlayerCastlePosition());
		}
		else
		{
			_btnDeadStar.gameObject.SetActive(true);
			_btnBase.gameObject.SetActive(false);
			WorldPosition.GetAreaIndex(Singleton<MoonsInSpace>.Instance.GetMoonDetailInfo(BaseType.DeadStar).getPos());
		}
	}

	private void RefreshMonster()
	{
		// SetDefailtLv reads _landType, so it is assigned first.
		_landType = _landTypeList[_landTypeIndex];
		SetDefailtLv(_landType);
		_nameText.text = Lang.Get("{0}等级设置", Cfg.Compass.GetName(_landType));
		_textSearchLv.text = Lang.Get("LV.{0}", _curLv);
		_btnAddLevel.interactable = _curLv < _maxLv;
		_btnMinusLevel.interactable = _curLv > _minLv;
		ShowWildModel(_landType, _curLv);
		// Drops are applied only if the panel object still exists when the asynchronous reply
		// arrives.
		WorldNetwork.Inst.GetDrop(_landType, _curLv, delegate(string reward)
		{
			if (!(gameObject == null))
			{
				_itemMod.ShowProduction(reward);
			}
		});
		// The arrows hide at the ends of the list: with three types, index 0 hides left and index
		// 2 hides right.
		_leftBtn.gameObject.SetActive(_landTypeIndex > 0);
		_rightBtn.gameObject.SetActive(_landTypeIndex < _landTypeList.Count - 1);
	}

	private void ShowWildModel(int type, int lv)
	{
		P_WorldUnitInfo pBuildData = (new P_WorldUnitInfo
		{
			land_type = type,
			land_lv = lv
		});
		// Each shown model is saved as this mtype's compass record, which RefreshUiData later uses
		// to restore the land type.
		WorldInfo.Inst.SetCompassRecord(_mtype, pBuildData);
		string planetTypeName = WorldObjPool.Inst.GetPlanetType_name(pBuildData);
		if (!_dicPirateModel.ContainsKey(planetTypeName))
		{
			GameObject pirateModel = UnityEngine.Object.Instantiate(JDResources.Load<GameObject>("Planets/" + planetTypeName), _rebelModelRoot);
			pirateModel.AddComponent<EffectOrderUtil>();
			pirateModel.GetComponent<EffectOrderUtil>().MeshType = MeshTypeFliter.Normal;
			// For mtype 5 the billboard child is pinned before the common rotation and the scale
			// of 12 are applied.
			if (_mtype == 5)
			{
				ResetResRotation(pirateModel);
			}
			pirateModel.transform.localRotation = Quaternion.Euler(-45f, 0f, 0f);
			pirateModel.transform.localScale = Vector3.one * 12f;
			pirateModel.SetLayerToChildren(12);
			pirateModel.SetActive(true);
			_dicPirateModel.Add(planetTypeName, pirateModel);
		}
		foreach (KeyValuePair<string, GameObject> dicPirateModel in _dicPirateModel)
		{
			dicPirateModel.Value.SetActive(dicPirateModel.Key.Equals(planetTypeName));
		}
	}

	/// <summary>
	/// Disables the first _BillBoard in the model's hierarchy and sets its local rotation to (-45,
	/// 180, 0); a model without one is left unchanged.
	/// </summary>
	private void ResetResRotation(GameObject go)
	{
		_BillBoard componentInChildren = go.GetComponentInChildren<_BillBoard>();
		if (componentInChildren != null)
		{
			componentInChildren.enabled = false;
			componentInChildren.transform.localRotation = Quaternion.Euler(-45f, 180f, 0f);
		}
	}

	public void OnClose()
	{
		foreach (KeyValuePair<string, GameObject> item in _dicPirateModel)
		{
			item.Value.SetActive(false);
		}
	}

	/// <summary>
	/// Does nothing unless the flag is set. It also does nothing if GetLandInfo returns null; in
	/// that case the flag stays set and the old range and level remain.
	/// </summary>
	private void SetDefailtLv(int landType)
	{
		if (_setDefaultSearchPirateLv)
		{
			P_CompassLandTypeData landInfo = WorldInfo.Inst.GetLandInfo(_curSelectBase, landType);
			if (landInfo != null)
			{
				_minLv = landInfo.min_lv;
				_maxLv = landInfo.max_lv;
				int lvByLandType = WorldInfo.Inst.GetLvByLandType(landType);
				// A recorded level inside the range is used as is. This path returns without
				// clearing the flag, so every later RefreshMonster reloads the range and re-reads
				// the record, which the plus and minus buttons write just before redrawing.
				if (lvByLandType >= _minLv && lvByLandType <= _maxLv)
				{
					_curLv = lvByLandType;
					return;
				}
				// Otherwise land type 201 starts at MaxWinPirateLv + 1, clamped to the range (a
				// range of 1 to 10 with 12 wins gives 10), and other types start at _minLv. The
				// flag is then cleared.
				if (_landType == 201)
				{
					_curLv = Singleton<WorldCompassInfo>.Instance.MaxWinPirateLv + 1;
					if (_curLv > _maxLv)
					{
						_curLv = _maxLv;
					}
					else if (_curLv < _minLv)
					{
						_curLv = _minLv;
					}
				}
				else
				{
					_curLv = _minLv;
				}
				_setDefaultSearchPirateLv = false;
			}
		}
	}
}
