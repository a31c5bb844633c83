/*
 * Drives the pirate-search panel of the world compass. It picks which base to search from and lets
 * the player step through a configured list of pirate levels for land type 201. It previews a
 * model and the drops for the chosen level, and on confirm asks WorldCompassInfo for a matching
 * planet and jumps the world view there. Refresh is the entry point: it seeds a default level and
 * calls RefreshSearchUI, which loads the level list through SetLvMap and then redraws text,
 * buttons, model and drops. _curLvIndex indexes _listLv and is the state the level buttons,
 * SetLvMap and the OK handler all share.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class _Compass_PirateSearch : JDBehaviour
{
	private Button _btnBase;

	private Button _btnDeadStar;

	private Button _btnAddLevel;

	private Button _btnMinusLevel;

	private JDText _textSearchLv;

	private Button _btnOk;

	/// <summary>
	/// Preview models keyed by level bucket 0 to 4 from ShowPirateModel; each is built once and
	/// afterwards only toggled active.
	/// </summary>
	private Dictionary<int, GameObject> _dicPirateModel;

	private Transform _rebelModelRoot;

	private _PlnItemMod _itemMod;

	private int _maxLv;

	private int _minLv;

	/// <summary>
	/// Allowed search levels for the current area level, read from config; _minLv and _maxLv are
	/// its first and last entries.
	/// </summary>
	private List<int> _listLv;

	private BaseType _curSelectBase;

	/// <summary>
	/// Position in _listLv of the level shown and searched; SetLvMap keeps it inside the list.
	/// </summary>
	private int _curLvIndex;

	/// <summary>
	/// Level the index snaps to on the next SetLvMap while _setDefaultSearchPirateLv is set; zero
	/// means it has not been seeded yet.
	/// </summary>
	private int _defaultSearchPirateLv;

	private bool _setDefaultSearchPirateLv;

	/// <summary>
	/// Looked up in Refresh rather than Awake, so the OK callback relies on Refresh having run
	/// first.
	/// </summary>
	private _D_Top_WorldCompass _dialog;

	public override void Awake()
	{
		_btnBase = transform.Find<Button>("Main_01/02/Inf_01/TopBtn/BtnMainBase");
		_btnDeadStar = transform.Find<Button>("Main_01/02/Inf_01/TopBtn/BtnDeadStar");
		_btnAddLevel = transform.Find<Button>("Main_01/02/Inf_01/Input/ButtonAdd");
		_btnMinusLevel = transform.Find<Button>("Main_01/02/Inf_01/Input/ButtonDe");
		_textSearchLv = transform.Find<JDText>("Main_01/02/Inf_01/Input/TextLv");
		_btnOk = transform.Find<Button>("Main_01/02/Inf_01/BtnOk");
		_rebelModelRoot = transform.Find("Main_01/02/Inf_01/RebelRoot");
		_itemMod = transform.Find<GameObject>("Main_01/02/Inf_01/Icon/_itemMod").AddBehaviour<_PlnItemMod>();
		_itemMod.Init(5);
		// The visible base button shows the current base, so clicking it switches to the other
		// one, and only once IsReformed(3) holds. Neither base button redraws this panel; each
		// only broadcasts CompassBaseChange.
		_btnBase.onClick.AddListener(delegate
		{
			if (WreckageInfo.Instance.IsReformed(3))
			{
				_curSelectBase = BaseType.DeadStar;
				EventCenter.Instance.CompassBaseChange.Broadcast(_curSelectBase, 1);
			}
		});
		_btnDeadStar.onClick.AddListener(delegate
		{
			_curSelectBase = BaseType.MainBase;
			EventCenter.Instance.CompassBaseChange.Broadcast(_curSelectBase, 1);
		});
		// Steps one entry up the level list, stores the new level with SetLandLvRecord under land
		// type 201, then redraws.
		_btnAddLevel.onClick.AddListener(delegate
		{
			int curIndex = _curLvIndex;
			if (curIndex < _listLv.Count && _listLv[curIndex + 1] <= _maxLv)
			{
				_curLvIndex++;
				WorldInfo.Inst.SetLandLvRecord(201, _listLv[_curLvIndex]);
				RefreshSearchUI();
			}
		});
		_btnMinusLevel.onClick.AddListener(delegate
		{
			if (_curLvIndex > 0)
			{
				_curLvIndex--;
				WorldInfo.Inst.SetLandLvRecord(201, _listLv[_curLvIndex]);
				RefreshSearchUI();
			}
		});
		_btnOk.onClick.AddListener(delegate
		{
			// The callback receives the found planet id: it closes the compass dialog, reports the
			// guide click for tag 1071, then removes the id and jumps the world view to it.
			Singleton<WorldCompassInfo>.Instance.SearchPirate(_curSelectBase, 201, _listLv[_curLvIndex], delegate(int planet_id)
			{
				_dialog.Close();
				EventCenter.Instance.ClickGuideBtn.Broadcast(1071);
				WorldConfig.WorldController.RemovePlanetId(planet_id);
				WorldConfig.WorldController.JumpTo(planet_id);
			});
		});
		_dicPirateModel = new Dictionary<int, GameObject>();
		EventCenter.Instance.CompassEffectUpdate.AddListener(delegate
		{
			ExposedUI.Expose(new S_GuideButtonByTagId(_btnOk, 1071));
		});
		// Redraws when the pirate win level changes, re-reading the level list and drops for the
		// current index.
		WorldInfo.Inst.PirateWinLvUpdatedEvent.AddListener(delegate
		{
			RefreshSearchUI();
		});
	}

	/// <summary>
	/// Seeds the default level. With setLv 0, the first call uses MaxWinPirateLv + 1 (7 wins gives
	/// 8), and later calls keep the level last shown; a nonzero setLv always overrides. Setting
	/// _setDefaultSearchPirateLv makes the SetLvMap call inside RefreshSearchUI snap the index to
	/// that level.
	/// </summary>
	public void Refresh(BaseType baseType, int setLv = 0)
	{
		if (_dialog == null)
		{
			_dialog = DialogManager.GetInstanceOfDialog<_D_Top_WorldCompass>();
		}
		if (setLv == 0 && _defaultSearchPirateLv == 0)
		{
			_defaultSearchPirateLv = Singleton<WorldCompassInfo>.Instance.MaxWinPirateLv + 1;
		}
		else if (setLv != 0)
		{
			_defaultSearchPirateLv = setLv;
		}
		_setDefaultSearchPirateLv = true;
		_curSelectBase = baseType;
		RefreshSearchUI();
		ExposedUI.Expose(new S_GuideButtonByTagId(_btnOk, 1071));
	}

	/// <summary>
	/// Hides the cached models without destroying them, so a later Refresh can reuse them.
	/// </summary>
	public void OnClose()
	{
		foreach (KeyValuePair<int, GameObject> item in _dicPirateModel)
		{
			item.Value.SetActive(false);
		}
	}

	private void RefreshSearchUI()
	{
		int searchLv;
		// Before IsReformed(3) holds, both base buttons are hidden and the level list comes from
		// the area around the player's castle.
		if (!WreckageInfo.Instance.IsReformed(3))
		{
			_btnBase.gameObject.SetActive(false);
			_btnDeadStar.gameObject.SetActive(false);
			int areaIndex = WorldPosition.GetAreaIndex(WorldPosition.GetPlayerCastlePosition());
			int areaLevel = WorldConfig.GetAreaLevel(areaIndex);
			SetLvMap(areaLevel);
		}
		else
		{
			_btnBase.gameObject.SetActive(true);
			_btnDeadStar.gameObject.SetActive(true);
			int areaIndex;
			// Only the button of the current base stays visible, and the area is taken from that
			// base's position.
			if (_curSelectBase == BaseType.MainBase)
			{
				_btnBase.gameObject.SetActive(true);
				_btnDeadStar.gameObject.SetActive(false);
				areaIndex = WorldPosition.GetAreaIndex(WorldPosition.GetPlayerCastlePosition());
			}
			else
			{
				_btnDeadStar.gameObject.SetActive(true);
				_btnBase.gameObject.SetActive(false);
				areaIndex = WorldPosition.GetAreaIndex(Singleton<MoonsInSpace>.Instance.GetMoonDetailInfo(BaseType.DeadStar).getPos());
			}
			int areaLevel = WorldConfig.GetAreaLevel(areaIndex);
			SetLvMap(areaLevel);
		}
		searchLv = _listLv[_curLvIndex];
		_textSearchLv.text = Lang.Get("LV.{0}", searchLv);
		// Plus needs a next entry no higher than _maxLv; minus needs a previous entry.
		_btnAddLevel.interactable = _curLvIndex < _listLv.Count - 1 && _listLv[_curLvIndex + 1] <= _maxLv;
		_btnMinusLevel.interactable = _curLvIndex > 0;
		ShowPirateModel(searchLv);
		// Drops arrive asynchronously; the null check skips the update if the panel object was
		// destroyed meanwhile.
		WorldNetwork.Inst.GetDrop(201, searchLv, delegate(string reward)
		{
			if (!(gameObject == null))
			{
				_itemMod.ShowProduction(reward);
			}
		});
	}

	private void ShowPirateModel(int lv)
	{
		// Levels are grouped in fours: level 9 gives bucket 2, while levels below 4 or of 20 and
		// above fall outside 1 to 4 and share bucket 0.
		int bucket = lv / 4;
		if (bucket > 4 || bucket < 1)
		{
			bucket = 0;
		}
		// The prefab is chosen from the first level seen in a bucket; later levels in the same
		// bucket reuse that instance.
		if (!_dicPirateModel.ContainsKey(bucket))
		{
			P_WorldUnitInfo build_data = new P_WorldUnitInfo
			{
				land_type = 201,
				land_lv = lv
			};
			GameObject pirateModel = UnityEngine.Object.Instantiate(JDResources.Load<GameObject>("Planets/" + WorldObjPool.Inst.GetPlanetType_name(build_data)), _rebelModelRoot);
			pirateModel.AddComponent<EffectOrderUtil>();
			pirateModel.GetComponent<EffectOrderUtil>().MeshType = MeshTypeFliter.Normal;
			pirateModel.transform.localScale = Vector3.one * 16f;
			pirateModel.transform.localRotation = Quaternion.Euler(-45f, 0f, 0f);
			pirateModel.SetLayerToChildren(12);
			pirateModel.SetActive(true);
			_dicPirateModel.Add(bucket, pirateModel);
		}
		// Shows the bucket's model and hides every other cached one.
		for (int i = 0; i < 5; i++)
		{
			if (_dicPirateModel.ContainsKey(i))
			{
				_dicPirateModel[i].SetActive(i == bucket);
			}
		}
	}

	/// <summary>
	/// Loads the level list for land type 201 at areaLevel; the list must hold at least one entry,
	/// since its first and last are read directly.
	/// </summary>
	private void SetLvMap(int areaLevel)
	{
		_listLv = Cfg.Compass.GetPirateLvMap(201, areaLevel);
		_minLv = _listLv[0];
		_maxLv = _listLv[_listLv.Count - 1];
		// A pending default selects its exact entry, or the first or last entry when it lies below
		// or above the list. A level between entries, such as 12 in [5, 10, 15], leaves the index
		// where it was.
		if (_setDefaultSearchPirateLv)
		{
			_setDefaultSearchPirateLv = false;
			int lvIndex = _listLv.IndexOf(_defaultSearchPirateLv);
			if (lvIndex >= 0)
			{
				_curLvIndex = lvIndex;
			}
			else if (_defaultSearchPirateLv < _listLv[0])
			{
				_curLvIndex = 0;
			}
			else if (_defaultSearchPirateLv > _listLv[_listLv.Count - 1])
			{
				_curLvIndex = _listLv.Count - 1;
			}
		}
		else if (_curLvIndex >= _listLv.Count)
		{
			_curLvIndex = _listLv.Count - 1;
		}
		else if (_curLvIndex < 0)
		{
			_curLvIndex = 0;
		}
		// Remembering the shown level makes a later Refresh with setLv 0 keep it.
		_defaultSearchPirateLv = _listLv[_curLvIndex];
	}
}
