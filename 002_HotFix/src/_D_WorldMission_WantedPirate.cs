/*
 * Shows a world mission's details and a small 3D preview. Title, advice, description or progress,
 * and rewards all come from config keyed by the mission's tid. The preview shows a planet picked
 * by mission id and the player's highest-type ship at the current base. InitRef creates the stage
 * prefab once, keeps it across scene loads and leaves it hidden. OnShow swaps the planet and ship
 * models and shows the stage, and Close hides it again. The confirm button runs the callback
 * passed to the latest OnShow and then closes the dialog.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class _D_WorldMission_WantedPirate : Dialog
{
  /// <summary>
  /// Starts as an empty delegate, so confirming before any OnShow does nothing. OnShow replaces it
  /// with the caller's action, which may be null, so the click uses a null-conditional invoke.
  /// </summary>
  private Action callback = () => { };
  private Button _BtnConfirm;
  private Text _txtDoMission;
  private Text _TextTitle;
  private Text _TextDesc1;
  private Text _TextDesc2;
  private _RewardItemMod _itemMod;


  private Transform _3Droot;
  private Text _TargetName;
  private Transform _PlanetRoot;
  private Transform _ShipRoot;
  private ObjectGroup _stage;

  protected override void InitRef()
  {
    // The stage is its own root object, not part of the dialog's hierarchy. It stays inactive
    // until OnShow has filled it.
    _stage = GameObject.Instantiate(JDResources.Load<ObjectGroup>("PFB_SpaceStage_1"));
    UnityEngine.Object.DontDestroyOnLoad(_stage.gameObject);
    _stage.gameObject.SetActive(false);

    _BtnConfirm = cuh.Get<Button>("_BtnConfirm");
    _txtDoMission = cuh.Get<Text>("_txtDoMission");
    _TextTitle = cuh.Get<Text>("_TextTitle");
    _TextDesc1 = cuh.Get<Text>("_TextDesc1");
    _TextDesc2 = cuh.Get<Text>("_TextDesc2");
    _itemMod = cuh.Get<GameObject>("ItemMod").AddBehaviour<_RewardItemMod>();
    _itemMod.Init(new Vector2(4f, 1f), new Vector2(120f, 0));

    // The stage's transform switches the whole preview on and off. The name text and the two model
    // roots below are found inside the stage, not inside the dialog.
    _3Droot = _stage.transform;
    _TargetName = _stage.Get<Text>("_TextPlanetName");
    _PlanetRoot = _stage.Get<Transform>("PlanetRoot");
    _ShipRoot = _stage.Get<Transform>("ShipRoot");
  }


  public override bool IsFullScreen()
  {
    return false;
  }

  protected override void OnCreate()
  {
    _BtnConfirm.onClick.AddListener(() =>
    {
      callback?.Invoke();
      this.Close();
    });
  }

  /// <summary>
  /// A non-null doDesc sets the button label directly. When it is null, a finished mission
  /// (finished == 1) whose reward is not yet taken (get_reward == 0) gets the claim-reward text,
  /// and every other case gets the confirm text.
  /// </summary>
  public void OnShow(P_Mission mission, Action Callback, string doDesc = null)
  {
    if (doDesc == null)
    {
      if (mission.get_reward == 0 && mission.finished == 1)
      {
        doDesc = Lang.Get("领取奖励");
      }
      else
      {
        doDesc = Lang.Get("确定");
      }
    }

    _txtDoMission.text = doDesc;
    var data = Cfg.WorldMissionDetail.GetWMissionDetail(mission.tid);
    var missionTemp = Cfg.Mission.GetData(mission.tid);
    callback = Callback;
    _TextTitle.text = missionTemp.name;
    _TextDesc1.text = data.mission_advise;
    // With no second description, only mission_desc is shown. Otherwise the format puts
    // mission_desc ({2}) first, then progress in green, then mission_desc2. For example, do_number
    // 3 and need_count 10 gives "3/10".
    if (string.IsNullOrEmpty(data.mission_desc2))
    {
      _TextDesc2.text = data.mission_desc;
    }
    else
    {
      _TextDesc2.text = string.Format(Lang.Get("{2}\n当前进度 : <Color=#00ff33ff>{0}</Color>/{1} \n{3}\n"),
        mission.do_number, missionTemp.need_count, data.mission_desc,
        data.mission_desc2);
    }

    _itemMod.SetItemInfo(missionTemp.reward);
    // Only level, land type and label are set here. They feed WorldResourceNameHelper to pick the
    // planet prefab. Any tid not listed falls to the default case with its own land type and
    // label.
    P_WorldUnitInfo p_WorldUnitInfo = new P_WorldUnitInfo();
    switch (mission.tid)
    {
      case 20030:
        p_WorldUnitInfo.land_lv = 1;
        p_WorldUnitInfo.land_type = 1001;
        p_WorldUnitInfo.planet_name2 = string.Format(Lang.Get("Lv{0}.星球"), 1);
        break;
      case 20060:
        p_WorldUnitInfo.land_lv = 6;
        p_WorldUnitInfo.land_type = 1001;
        p_WorldUnitInfo.planet_name2 = string.Format(Lang.Get("Lv{0}.星球"), 6);
        break;
      case 20090:
        p_WorldUnitInfo.land_lv = 9;
        p_WorldUnitInfo.land_type = 1001;
        p_WorldUnitInfo.planet_name2 = string.Format(Lang.Get("Lv{0}.星球"), 9);
        break;
      case 20140:
        p_WorldUnitInfo.land_lv = 11;
        p_WorldUnitInfo.land_type = 1001;
        p_WorldUnitInfo.planet_name2 = string.Format(Lang.Get("Lv{0}.星球"), 11);
        break;
      case 20160:
        p_WorldUnitInfo.land_lv = 16;
        p_WorldUnitInfo.land_type = 1001;
        p_WorldUnitInfo.planet_name2 = string.Format(Lang.Get("Lv{0}.星球"), 16);
        break;
      case 20190:
        p_WorldUnitInfo.land_lv = 19;
        p_WorldUnitInfo.land_type = 1001;
        p_WorldUnitInfo.planet_name2 = string.Format(Lang.Get("Lv{0}.星球"), 19);
        break;
      case 20270:
        p_WorldUnitInfo.land_lv = 21;
        p_WorldUnitInfo.land_type = 1101;
        p_WorldUnitInfo.planet_name2 = string.Format(Lang.Get("Lv{0}.星球"), 21);
        break;
      case 20300:
        p_WorldUnitInfo.land_lv = 25;
        p_WorldUnitInfo.land_type = 1301;
        p_WorldUnitInfo.planet_name2 = string.Format(Lang.Get("Lv{0}.星球"), 25);
        break;
      case 20330:
        p_WorldUnitInfo.land_lv = 29;
        p_WorldUnitInfo.land_type = 1201;
        p_WorldUnitInfo.planet_name2 = string.Format(Lang.Get("Lv{0}.星球"), 29);
        break;
      default:
        p_WorldUnitInfo.land_lv = 1;
        p_WorldUnitInfo.land_type = 201;
        p_WorldUnitInfo.planet_name2 = Lang.Get("海盗");
        break;
    }

    _TargetName.text = p_WorldUnitInfo.planet_name2;
    // Each show replaces the previous model and destroys only the first child, so the root should
    // hold at most one. Destroy is deferred to the end of the frame, so the old child still counts
    // in childCount during this call.
    if (_PlanetRoot.childCount > 0)
    {
      GameObject.Destroy(_PlanetRoot.GetChild(0).gameObject);
    }

    // The prefab path is "Planets/" plus the type name built from p_WorldUnitInfo.
    GameObject gameObject =
      UnityEngine.Object.Instantiate(
        JDResources.Load<GameObject>("Planets/" + WorldResourceNameHelper.GetPlanetTypeName(p_WorldUnitInfo)));
    gameObject.transform.SetParent(_PlanetRoot, false);
    gameObject.SetActive(true);
    // Scans the ships at the current base and keeps the first one with the strictly highest type.
    // Ties keep the earlier ship. With no ships, or no type above 0, the default ship_id stays.
    int currentBasePos = _GameSceneManager.Instance.GetCurrentBasePos();
    List<P_ShipInfo> shipsByPos = Singleton<ShipYardInfo>.Instance.GetShipsByPos(currentBasePos);
    int ship_id = 10101000;
    int maxType = 0;
    for (int j = 0; j < shipsByPos.Count; j++)
    {
      P_ShipInfo p_ShipInfo = shipsByPos[j];
      if (p_ShipInfo.type > maxType)
      {
        maxType = p_ShipInfo.type;
        ship_id = p_ShipInfo.ship_id;
      }
    }

    if (_ShipRoot.childCount > 0)
    {
      GameObject.Destroy(_ShipRoot.GetChild(0).gameObject);
    }

    GameObject shipObject4Show = Cfg.Ship.GetShipObject4Show(ship_id, true);
    shipObject4Show.transform.SetParent(_ShipRoot, false);
    // The stage is shown only after both the planet and the ship are parented.
    _3Droot.gameObject.SetActive(true);
  }

  public override void Close()
  {
    // Hides the stage before the base close so the preview does not stay on screen after the
    // dialog goes away.
    _3Droot.gameObject.SetActive(false);
    base.Close();
  }
}
