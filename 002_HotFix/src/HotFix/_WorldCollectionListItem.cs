/*
 * A row in the world collection (bookmark) list that shows one planet's icon, name, coordinates
 * and a status line, with buttons to jump to it, remove the bookmark or give up a resource mine.
 * OnCreate binds the widgets and must run before SetCollectionInfo, which stores the planet and
 * picks RefreshCollectionUI or RefreshUI. Some branches start async requests whose callbacks fill
 * _npcDetail or _resInfo. The per-frame Update then keeps either the mining progress or the NPC
 * collect countdown current. Actions that change the list call back into the owning
 * _D_World_Collection with OnShow(1) so it reloads.
 */
using UnityEngine;
using UnityEngine.UI;

namespace HotFix
{
    public class _WorldCollectionListItem : ListItem, IUpdate
    {
        /// <summary>
        /// Planet record bound by SetCollectionInfo; every refresh, button handler and Update reads
        /// it.
        /// </summary>
        P_WorldUnitInfo_sim _collection;

        [SerializeField]
        Text _nameText;
        [SerializeField]
        Text _posText;
        [SerializeField]
        Text _reachTimeText;
        [SerializeField]
        Button _btnGoto;
        [SerializeField]
        Button _unDoCollection;
        [SerializeField]
        Image _iconPlanet;
        [SerializeField]
        Button _btnCallResBack;
        ObjectGroup UI;

        [SerializeField]
        _D_World_Collection _main;

        /// <summary>
        /// Player's league id, cached once in OnCreate; RefreshUI compares it with an NPC planet's
        /// league to choose between a collect countdown and an "occupied" message.
        /// </summary>
        int _uleague;

        /// <summary>
        /// Gates the NPC countdown in Update. RefreshUI clears it on each bind, and only the
        /// GetNpcPlanetDetail callback sets it after storing _npcDetail, so Update does not read
        /// _npcDetail before it arrives.
        /// </summary>
        bool _enableUpdate;
        P_NpcPlanetParams _npcDetail;
        /// <summary>
        /// Harvest data for a mine row. It is reset on each bind and in SetResInfo and filled by
        /// the GetMineResInfo callback; non-null plus the player's own occupant name switches
        /// Update to progress display.
        /// </summary>
        P_ResHarvest _resInfo;

        /// <summary>
        /// The recall button is hidden on every bind; only SetResInfo's callback shows it again
        /// when the player occupies the mine.
        /// </summary>
        public void SetCollectionInfo(P_WorldUnitInfo_sim info, _D_World_Collection main, bool isCollection = false)
        {
            _collection = info;
            _main = main;
            _iconPlanet.sprite = WorldUtils.GetPlanetIcon(_collection);
            _iconPlanet.gameObject.SetActive(true);
            _resInfo = null;
            if (_btnCallResBack != null)
            {
                _btnCallResBack.gameObject.SetActive(false);
            }
            if (isCollection)
            {
                RefreshCollectionUI();
            }
            else
            {
                RefreshUI();
            }
        }

        public P_WorldUnitInfo_sim GetCollectionInfo()
        {
            return _collection;
        }

        /// <summary>
        /// The scene switch comes first so the World scene is active before dialogs close and the
        /// owning dialog moves to the planet id.
        /// </summary>
        void GotoPos()
        {
            if (_GameSceneManager.Instance.CurrentScene.Name != "World")
            {
                _GameSceneManager.Instance.SwitchScene("World");
            }
            DialogManager.CloseAllDialog();
            _main.GotoPos(_collection.planet_id);
        }

        /// <summary>
        /// The undo and recall buttons are missing from some row layouts, hence the null checks
        /// before wiring them. The timer ties Update to this game object.
        /// </summary>
        public override void OnCreate()
        {
            UI = ObjectGroup.AddOrGet(this.gameObject);
            _nameText         = UI.Text("__TextName");
            _posText          = UI.Text("__TextPos");
            _reachTimeText    = UI.Text("__TextTime");
            _btnGoto          = UI.Button("__BtnGoto");
            _unDoCollection   = UI.Button("__BtnUndo");
            _iconPlanet       = UI.Image("__IconPlanet");
            _btnCallResBack   = UI.Button("__BtnCallResBack");
            _uleague = Uinfo.Instance.Player.Info.league_id;

            _btnGoto.onClick.AddListener(GotoPos);
            if (_unDoCollection != null)
            {
                _unDoCollection.onClick.AddListener(() => {
                    // After the server removes the bookmark, a message names the coordinates and
                    // the owner reloads the list with OnShow(1).
                    Uinfo.Instance.MapSearch.RemoveCollection(_collection.planet_id, () => {
                        MessageManager.Show(Lang.Get("已将{0}取消收藏"), WorldPositionCul.PlanetId_to_WorldPos_String(_collection.planet_id));
                        _main.OnShow(1);
                    });
                });
            }
            if (_btnCallResBack != null)
            {
                _btnCallResBack.onClick.AddListener(CallBackRes);
            }
            ZensaDexObjectTimer.StartNew(this.gameObject, 0, Update);
        }

        /// <summary>
        /// Empty land (Undefined type) gets only a label and coordinates and its icon is hidden;
        /// every other type falls through to RefreshUI.
        /// </summary>
        void RefreshCollectionUI()
        {
            _reachTimeText.text = "";
            if (_collection.land_type == (int)PlanetType.Undefined)
            {
                _nameText.text = Lang.Get("空地");
                _posText.text = string.Format(Lang.Get("{0}: {1}"), Lang.Get("坐标"), WorldPositionCul.PlanetId_to_WorldPos_String(_collection.planet_id));
                _iconPlanet.gameObject.SetActive(false);
                return;
            }
            RefreshUI();
        }

        /// <summary>
        /// Async: Update starts the countdown only once the callback has stored the detail.
        /// </summary>
        void GetNpcPlanetDetail()
        {
            WorldInfo.Inst.GetCastleInfoByPlanetId(_collection.planet_id, (P_NpcPlanetParams data) => { 
                _npcDetail = data;
                _enableUpdate = true;
            });
        }

        /// <summary>
        /// Branches on planet type: pirates show sailing time from the base, NPC planets show a
        /// collect countdown or the occupying league, and others show owner and possibly mine info.
        /// </summary>
        void RefreshUI()
        {
            _enableUpdate = false;
            var land_type = _collection.land_type;
            _reachTimeText.text = "";
            _posText.text = string.Format(Lang.Get("{0}: {1}"), Lang.Get("坐标"), WorldPositionCul.PlanetId_to_WorldPos_String(_collection.planet_id));
            if (PlanetTypeID.GetPlanetType(land_type) == PlanetType.Pirate)
            {
                _nameText.text = string.Format(Lang.Get("Lv.{0} {1}"), _collection.land_lv, Lang.Get("海盗"));
                _reachTimeText.text = string.Format(Lang.Get("航行时间：{0}"), WorldUtils.getLastTime_desc(WorldUtils.Inst.GetReachTimeFromBase(_collection.planet_id, PlanetTypeID.GetPlanetType(_collection.land_type))));
            }
            else if (PlanetTypeID.GetPlanetType(land_type) == PlanetType.NPC)
            {
                _nameText.text = string.Format(Lang.Get("Lv.{0} {1}"), _collection.land_lv, Cfg.CastleName.GetPlanetName(_collection.planet_id, _collection.land_type, _collection.league_id, 0));
                // Only NPC planets held by the player's own league fetch details; Update then
                // fills the status line.
                if (_uleague == _collection.league_id)
                {
                    _reachTimeText.text = "";
                    GetNpcPlanetDetail();
                }
                else
                {
                    _reachTimeText.text = string.Format(Lang.Get("{0}占领，无法收取"), _collection.League.name);
                }
            }
            else
            {
                _nameText.text = string.Format(Lang.Get("Lv.{0} {1}"), _collection.land_lv, _collection.planet_name);
                _reachTimeText.text = string.Format(Lang.Get("所属: {0}"), _collection.League.name);

                // Land types 301 to 399, or exactly 605, get the mine handling; for example 320
                // qualifies, while 300 and 400 do not.
                if ((land_type > 300 && land_type < 400) || land_type == 605)
                {
                    // Rows without a recall button only rename the planet by resource type and
                    // make no request.
                    if (_btnCallResBack != null)
                    {
                        SetResInfo();
                    }
                    else
                    {
                        _nameText.text = string.Format(Lang.Get("Lv.{0} {1}"), _collection.land_lv, WorldUtils.Inst.GetResPlanetName(_collection.land_type));
                    }
                }
            }
        }

        /// <summary>
        /// Texts are blanked and the button hidden first so nothing from the previous bind shows
        /// while the request is pending. The callback then handles three cases: player occupies it,
        /// someone else does, or no one does.
        /// </summary>
        void SetResInfo()
        {
            _nameText.text = string.Format(Lang.Get("Lv.{0} {1}"), _collection.land_lv, WorldUtils.Inst.GetResPlanetName(_collection.land_type));
            _posText.text = "";
            _reachTimeText.text = "";
            _btnCallResBack.gameObject.SetActive(false);
            _resInfo = null;
            Singleton<ExploreShipsInfo>.Instance.GetMineResInfo(_collection.planet_id, (P_ResHarvest resInfo) => { 
                _resInfo = resInfo;
                if (_collection.col_name != null && !string.IsNullOrEmpty(_collection.col_name))
                {
                    // Matching the player's uname enables recall and progress. Update uses the
                    // same test to keep refreshing the progress.
                    if (_collection.col_name == Uinfo.Instance.Player.Info.uname)
                    {
                        _btnCallResBack.gameObject.SetActive(true);
                        SetResDinfo();
                    }
                    else
                    {
                        _posText.text = string.Format(Lang.Get("{0}: {1}"), Lang.Get("坐标"), WorldPositionCul.PlanetId_to_WorldPos_String(_collection.planet_id));
                        _reachTimeText.text = string.Format("{0}: <{1}>{2}", Lang.Get("占领者"), _collection.League.name, _collection.col_name); 
                    }
                }
                else
                {
                    _posText.text = string.Format(Lang.Get("{0}: {1}"), Lang.Get("坐标"), WorldPositionCul.PlanetId_to_WorldPos_String(_collection.planet_id));
                    _reachTimeText.text = Lang.Get("暂无占领者");
                }
            });
        }

        /// <summary>
        /// The confirm text shows remaining mine slots as max_cqr - cur_cqr, e.g. 5 - 3 = 2. On
        /// yes, the planet id is sent as JSON; success closes the alert, reloads the list and flags
        /// a world update, and failure shows the translated error.
        /// </summary>
        void CallBackRes()
        {
            var alert = Alert.YesNo(Lang.Get("是否放弃该资源矿，放弃后将立刻获得已开采的资源，您还可以占领{0}个资源矿。", _resInfo.max_cqr - _resInfo.cur_cqr));
            alert.SetYesCallback(() => {
                Rpc.SendWithTouchBlocking<P_None>("giveUpResCastle", Json.ToJsonString(_collection.planet_id), (P_None data) => {
                    alert.Close();
                    _main.OnShow(1);
                    WorldTrigger.Inst.SetWorldUpdate(true);
                }, (string errMsg) => {
                    alert.Close();
                    Alert.Ok(Lang.TranslateJsonString(errMsg));
                });
            });
        }

        /// <summary>
        /// d is the time elapsed since ts_start. Mined amount is ceil(max_count * d / max_time);
        /// e.g. max_count 1000, max_time 3600, d 900 gives 250. The status line shows time left
        /// until ts_end.
        /// </summary>
        void SetResDinfo()
        {
            int d = (int)(TimeManager.ServerTimestamp - _resInfo.ts_start);
            _reachTimeText.text = string.Format(Lang.Get("{0}: {1}"), Lang.Get("开采中"), WorldUtils.getLastTime_HMS(_resInfo.ts_end));
            _posText.text = string.Format(Lang.Get("{0}: {1}"), Lang.Get("已开采"), Mathf.Ceil(_resInfo.max_count * ((float)d / _resInfo.max_time)));
        }

        /// <summary>
        /// Own-mine progress takes priority. Otherwise, for NPC planets with details loaded, d =
        /// ready_ts - now: d &lt;= 0 shows the waiting-to-collect text, else a countdown.
        /// </summary>
        public void Update()
        {
            if (_resInfo != null && _collection.col_name == Uinfo.Instance.Player.Info.uname)
            {
                SetResDinfo();
            }
            else
            {
                if (PlanetTypeID.GetPlanetType(_collection.land_type) == PlanetType.NPC && _enableUpdate == true)
                {
                    var d = (int)(_npcDetail.ready_ts - TimeManager.ServerTimestamp);
                    if (d <= 0)
                    {
                        _reachTimeText.text = Lang.Get("收取: 等待收取");
                    }
                    else
                    {
                        _reachTimeText.text = string.Format(Lang.Get("收取: {0}"), WorldUtils.CountTime_HMS(d));
                    }
                }
            }
        }
    }
}
