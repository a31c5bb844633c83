/*
 * Draws a minimap of the current galaxy area. Player and NPC planets become icon copies parented
 * under a root transform and placed by converting planet ids to scene coordinates around the
 * area's center, and the root is shifted against the camera position. Init must run first to build
 * the icon template pool; Start then registers event listeners and does a full refresh. Area
 * changes refresh everything, planet moves refresh only players, NPC updates recolor one icon, and
 * logout destroys all icons. Each network callback clears its matching list before rebuilding it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class _WorldMiniMap : HelperBase
{
    /// <summary>
    /// Tracks one spawned icon by castle id so it can be destroyed or recolored later. _stateColor
    /// stays null for icons set up by InitMe alone, so SetColor does nothing for them.
    /// </summary>
    private class MiniMapItem
    {
        public int castle_id;
        public GameObject gameObject
        {
            get;
            private set;
        }
        public Transform transform
        {
            get;
            private set;
        }

        Image _stateColor;

        public void Init(GameObject gameObject, int castle_id, int leagueId)
        {
            InitMe(gameObject, castle_id);
            _stateColor = gameObject.GetComponent<Image>();

            SetColor(leagueId);
        }

        public void InitMe(GameObject gameObject, int castle_id)
        {
            this.gameObject = gameObject;
            this.transform = gameObject.transform;
            this.castle_id = castle_id;
        }

        public void SetColor(int leagueId)
        {
            if (_stateColor != null)
            {
                _stateColor.color = _ColorConfig.GetLeagueColor_clr(leagueId);
            }
        }
    }

    const string CITYICON_NAME_NPC = "cityicon_103";
    const string CITYICON_NAME_FORMAT_PLAYER = "cityicon_{0}";
    const string PLANET_NAME_FORMAT_PLAYER = "player_{0}_{1}";
    const string PLANET_NAME_FORMAT_NPC = "npc_{0}_{1}";

    private readonly float UNIT_SIZE = 6.0f;
    private readonly float COS = 0.866f;
    private readonly float SIN = 0.5f;

    // 星球图标直径
    private readonly float _unitSize = 6.0f;

    ObjectGroup UI;
    Transform _root;
    GameObject _item_me;
    /// <summary>
    /// Holds scene templates keyed by icon name, cityicon_41 to cityicon_46 plus the NPC icon.
    /// NewItem clones them, and the clear methods never destroy them.
    /// </summary>
    Dictionary<string, GameObject> ITEM_POOL; // 星球图标池
    /// <summary>
    /// Ids of the local player's planets. AddPlanet draws these with the Image_me template instead
    /// of a level icon.
    /// </summary>
    List<int> _myBaseId = new List<int>();
    List<MiniMapItem> _itemPlayerList;
    List<MiniMapItem> _itemNPCList;
    Vector3 _localScaleNpc = new Vector3(0.55f, 0.55f, 0.55f);
    /// <summary>
    /// World position of the area's center planet plus half a unit, used as the origin for every
    /// icon and root placement.
    /// </summary>
    Vector2 _center;

    public void Init(ObjectGroup _ui)
    {
        UI = _ui;

        _itemPlayerList = new List<MiniMapItem>();
        _itemNPCList = new List<MiniMapItem>();

        var item = JDResources.Load<GameObject>("pfb_img_866_sweep");
        GameObject.Instantiate(item).transform.SetParent(UI.Get<Transform>("Mask"), false);

        _root = UI.Get<Transform>("Root");
        _item_me = UI.Get<GameObject>("Image_me");

        ITEM_POOL = new Dictionary<string, GameObject>();

        // Registers icons 41 through 46, the full range GetPlanetIconName_player can produce.
        for (int i = 41; i < 47; i++)
        {
            var tmpName = string.Format(CITYICON_NAME_FORMAT_PLAYER, i);
            ITEM_POOL.Add(tmpName, UI.Get<GameObject>(tmpName));
        }

        ITEM_POOL.Add(CITYICON_NAME_NPC, UI.Get<GameObject>(CITYICON_NAME_NPC));
        JDDebug.Dump(ITEM_POOL, "MiniMap ItemPool: ");
        UI.Get<Button>("BG").onClick.AddListener(() =>
        {
            _GameSceneManager.Instance.SwitchScene("Galaxy");
        });
    }

    public override void Start()
    {
        RegisterEvent();
        Refresh();
    }

    private void RegisterEvent()
    {
        EventCenter.Instance.EntryGalaxyArea.AddListener((int data) =>
        {
            Refresh();
        });

        EventCenter.Instance.WorldCameraMove.AddListener(MoveRoot);

        EventCenter.Instance.Logout.AddListener(ClearAll);

        EventCenter.Instance.MovePlanet.AddListener((fromPos, moveInfo) =>
        {
            RefreshPlayers();
        });

        WorldInfo.Inst.MiniMapNPCUpateEvent.AddListener(OnNPCUpdated);
    }

    private void MoveRoot()
    {
        // The root moves by the negated scene position of the current world position. The viewed
        // spot lands at the minimap's origin, while icons keep their places relative to the root.
        var pos = WorldPosition.WorldPosToScenePosBase(WorldPosition.Inst.PositionV2(), _center, UNIT_SIZE, COS, SIN);
        _root.localPosition = new Vector3(-pos.x, -pos.z, 0);
    }

    private void AddPlanet(int id, int league, int land_lv)
    {
        // 添加到星球
        GameObject item;
        var miniMapItem = new MiniMapItem();

        // Own planets skip league color and scale. If the level icon is missing from the pool,
        // item stays null, SetItemPosition ignores it, and nothing is added.
        if (_myBaseId.Contains(id))
        {
            item = GameObject.Instantiate(_item_me);
            miniMapItem.InitMe(item, id);
            _itemPlayerList.Add(miniMapItem);
        }
        else if (NewItem(GetPlanetIconName_player(land_lv), out item))
        {
            item.name = string.Format(PLANET_NAME_FORMAT_PLAYER, id, league);
            // Example: land_lv 15 uses cityicon_42 with scale 0.8 * 0.8 = 0.64.
            var scale = GetPlanetIconScale(land_lv) * 0.8f;
            item.transform.localScale = Vector3.one * scale;

            // 设置星球状态颜色
            item.GetComponent<Image>().color = _ColorConfig.GetLeagueColor_clr(league);
            miniMapItem.Init(item, id, league);
            _itemPlayerList.Add(miniMapItem);
        }
        SetItemPosition(item, id);
    }

    private void AddPlanetNPC(int id, int league)
    {
        // 添加到星球
        GameObject item;
        if (NewItem(CITYICON_NAME_NPC, out item))
        {
            item.name = string.Format(PLANET_NAME_FORMAT_NPC, id, league);
            item.transform.localScale = _localScaleNpc;
            MiniMapItem miniMapItem = new MiniMapItem();
            miniMapItem.Init(item, id, league);
            _itemNPCList.Add(miniMapItem);
            SetItemPosition(item, id);
            // 设置星球状态颜色
            item.GetComponent<Image>().color =  _ColorConfig.GetLeagueColor_clr(league);
        }
    }

    private void SetItemPosition(GameObject item, int id)
    {
        if (item != null)
        {
            // 设置位置
            item.transform.SetParent(_root, false);
            var pos = WorldPosition.WorldPosToScenePosBase(WorldPosition.PlanetId_to_WorldPos_V2(id), _center, UNIT_SIZE, COS, SIN);
            // The scene z coordinate becomes UI y, so the map is laid flat on the canvas.
            item.transform.localPosition = new Vector3(pos.x, pos.z, 0);

            // 显示
            item.gameObject.SetActive(true);
        }
    }

    #region 销毁
    private void ClearAll()
    {
        ClearPlayers();
        ClearNPCs();
    }

    private void ClearPlayers()
    {
        ClearItemList(_itemPlayerList);
    }

    private void ClearNPCs()
    {
        ClearItemList(_itemNPCList);
    }

    /// <summary>
    /// Destroys only the spawned copies and empties the list; pool templates are never in these
    /// lists. Null or empty lists are skipped.
    /// </summary>
    private void ClearItemList(List<MiniMapItem> itemList)
    {
        if (itemList != null && itemList.Count > 0)
        {
            for (int i = 0; i < itemList.Count; i++)
            {
                GameObject.Destroy(itemList[i].gameObject);
            }
            itemList.Clear();
        }
    }
    #endregion

    #region 刷新显示
    private void Refresh()
    {
        // 小地图根据星球中心点计算各天体位置
        _myBaseId.Clear();
        // My-planet ids must be reloaded before the player callback runs, so that AddPlanet can
        // tell own planets apart.
        Singleton<MoonsInSpace>.Instance.GetAllMyPlanetIds(_myBaseId);
        var areaIndex = WorldPosition.Inst.GetNowAreaIndex();
        var centerPlanetId = WorldUtils.GetAreaCenterPlanetId(areaIndex);
        // Must be set before MoveRoot, which reads it. Icons are only drawn later, when the data
        // callbacks fire.
        _center = WorldPosition.PlanetId_to_WorldPos_V2(centerPlanetId) + new Vector2(0.5f, 0.5f);

        // 移动根节点
        MoveRoot();

        // 刷新玩家数据
        WorldNetwork.Inst.GetMiniMapPlayerUnits(areaIndex, UpdatePlayerUnits);

        // 刷新NPC数据
        WorldNetwork.Inst.GetMiniMapNPCUnits(areaIndex, UpdateNPCUnits);
    }

    /// <summary>
    /// Repeats Refresh's setup but requests only player units, leaving NPC icons in place.
    /// </summary>
    private void RefreshPlayers()
    {
        // 小地图根据星球中心点计算各天体位置
        _myBaseId.Clear();
        Singleton<MoonsInSpace>.Instance.GetAllMyPlanetIds(_myBaseId);
        var areaIndex = WorldPosition.Inst.GetNowAreaIndex();
        var centerPlanetId = WorldUtils.GetAreaCenterPlanetId(areaIndex);
        _center = WorldPosition.PlanetId_to_WorldPos_V2(centerPlanetId) + new Vector2(0.5f, 0.5f);

        // 移动根节点
        MoveRoot();

        // 刷新mini地图面板
        WorldNetwork.Inst.GetMiniMapPlayerUnits(areaIndex, UpdatePlayerUnits);
    }

    private void UpdatePlayerUnits()
    {
        ClearPlayers();

        WorldInfo.Inst.GetPlayerMiniMapUnits().List.ForEach(pair =>
        {
            P_MiniMapUnit unit = pair.Value;
            var land_lv = unit.land_lv;
            // Units with land_type 606 have their level multiplied by ten before the icon and
            // scale are picked. Example: level 3 becomes 30, giving cityicon_44 and scale 0.7 *
            // 0.8 = 0.56.
            if (unit.land_type == 606)
            {
                land_lv *= 10;
            }
            AddPlanet(unit.castle_id, unit.league_id, land_lv);
        });
    }

    private void UpdateNPCUnits()
    {
        ClearNPCs();

        WorldInfo.Inst.GetNPCMiniMapUnits().List.ForEach(pair =>
        {
            P_MiniMapUnit unit = pair.Value;
            AddPlanetNPC(unit.castle_id, unit.league_id);
        });
    }

    private void OnNPCUpdated(int castle_id)
    {
        // 刷新mini地图面板
        for (int i = _itemNPCList.Count - 1; i >= 0; i--)
        {
            var itemNPC = _itemNPCList[i];
            if (itemNPC.castle_id == castle_id)
            {
                var unit = WorldInfo.Inst.GetNPCMiniUnit(castle_id);
                if (unit != null)
                {
                    itemNPC.SetColor(unit.league_id);
                }
                return;
            }
            
        }
    }

    #endregion

    #region 星球图标
    private float GetPlanetIconScale(int land_lv)
    {
        // Bands: 0-6 gives 1.1, 7-12 gives 0.9, 13-18 gives 0.8, and anything else, negatives
        // included, gives 0.7.
        if (land_lv >= 0 && land_lv <= 6)
        {
            return 1.1f;
        }
        else if (land_lv > 6 && land_lv <= 12)
        {
            return 0.9f;
        }
        else if (land_lv > 12 && land_lv <= 18)
        {
            return 0.8f;
        }
        else
        {
            return 0.7f;
        }
    }

    private string GetPlanetIconName_player(int land_lv)
    {
        // Each band of ten levels adds one to 40. Levels of 50 and above, and negative levels,
        // fall to 46.
        var n = 40;
        if (land_lv >= 0 && land_lv <= 9)
        {
            n += 1;
        }
        else if (land_lv > 9 && land_lv <= 19)
        {
            n += 2;
        }
        else if (land_lv > 19 && land_lv <= 29)
        {
            n += 3;
        }
        else if (land_lv > 29 && land_lv <= 39)
        {
            n += 4;
        }
        else if (land_lv > 39 && land_lv <= 49)
        {
            n += 5;
        }
        else
        {
            n += 6;
        }
        return string.Format(CITYICON_NAME_FORMAT_PLAYER, n);
    }

    private bool NewItem(string itemname, out GameObject item)
    {
        GameObject tmpObj;
        // Returns false with a null item for unknown names, so callers must check before using the
        // item.
        if (ITEM_POOL.TryGetValue(itemname, out tmpObj))
        {
            item = GameObject.Instantiate(tmpObj);
            return true;
        }

        item = null;
        return false;
    }
    #endregion
}
