/*
 * Shows the player's Star Travel fleets as tabs and lists the ships of the selected fleet with
 * their total combat power. Refresh rebuilds the tabs from the fleet ids, and a tab switch calls
 * SwitchTeam, which refills the ship list. Each ship row shows a captain and radar, preferring
 * equipment from the Star Travel store over the ship's own. A store-update event refreshes the
 * dialog while it is showing, and each row's exchange button opens the store for that ship.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class _D_StarTravelTeam : Dialog
{
    private Text _power;

    private ListView _shipList;

    private TabBtnHelper _tabBtns;
    private ObjectGroup _og;
    private Sprite _select;
    private Sprite _unSelect;

    private Button _btnOk;

    /// <summary>
    /// Tab buttons get their selected and unselected sprites from the open team dialog; if no
    /// instance is found, the sprite is left unchanged.
    /// </summary>
    public class TabBtnItem : TabBtnBase
    {
        private Text _tag;
        private Image _bg;

        public override void Create()
        {
            base.Create();
            _tag = transform.Find<Text>("Text");
            _bg = transform.GetComponent<Image>();
        }

        /// <summary>
        /// The tab label is the team's custom name from the shipyard data.
        /// </summary>
        public void Refresh(int teamId)
        {
            _tag.text = Singleton<ShipYardInfo>.Instance.GetTeamCustomName(teamId);
        }

        public override void Select()
        {
            var dialog = DialogManager.GetInstanceOfDialog<_D_StarTravelTeam>();
            if (dialog != null)
            {
                _bg.sprite = dialog.GetSelectSprite();
            }
        }

        public override void Unselect()
        {
            var dialog = DialogManager.GetInstanceOfDialog<_D_StarTravelTeam>();
            if (dialog != null)
            {
                _bg.sprite = dialog.GetUnSelectSprite();
            }
        }
    }

    public class ShipItem : ListItem
    {
        private Image _imageIcon;
        private Image _imageIconBg;
        private Image _imgShipType;
        private Text _textName;
        private Text _textRobotNum;
        private Text _txtScore;

        private GameObject _captObj;
        private GameObject _radarObj;
        private Image _captain;
        private Image _captQua;
        private Image _radar;
        private Image _radarQua;

        private Button _exchange;

        private P_ST_ShipInfo _shipInfo;

        public override void OnCreate()
        {
            _imageIcon = transform.Find<Image>("Busy/Icon/Img_icon");
            _imageIconBg = transform.Find<Image>("Busy/Icon/Img_bg");
            _imgShipType = transform.Find<Image>("Busy/ImagesIcon/ImagesIcon");
            _txtScore = transform.Find<JDText>("Busy/Icon/Text_lv");
            _textName = transform.Find<Text>("Busy/Text_name");
            _textRobotNum = transform.Find<Text>("Busy/Text_soldier");
            _captObj = transform.Find<GameObject>("Busy/Hero");
            _radarObj = transform.Find<GameObject>("Busy/Radar");
            _captain = transform.Find<Image>("Busy/Hero/Hero");
            _captQua = transform.Find<Image>("Busy/Hero/Qua");
            _radar = transform.Find<Image>("Busy/Radar/Radar");
            _radarQua = transform.Find<Image>("Busy/Radar/Qua");
            _exchange = transform.Find<Button>("Busy/Btn_exchange");
            // Reads _shipInfo when clicked, so it opens the store for whichever ship the row last
            // showed.
            _exchange.onClick.AddListener(() =>
            {
                DialogManager.Show<_D_StarTravel_Store>().OnShowByShip(_shipInfo.ship_id);
            });
        }

        /// <summary>
        /// 刷新
        /// </summary>
        public void Refresh(P_ST_ShipInfo shipInfo)
        {
            _shipInfo = shipInfo;
            RefreshShipInfo(shipInfo);
            RefreshCaptInfo(shipInfo);
            RefreshRadarInfo(shipInfo);
        }

        private void RefreshShipInfo(P_ST_ShipInfo shipInfo)
        {
            //名字文本
            _textName.text = string.Format(Lang.Get("<Color={0}>Lv.{3}  {1} {2}</Color>"), _ColorConfig.GetQuaColorText(Uinfo.Instance.ShipYard.GetShipQua(shipInfo.ship_id)), Cfg.Ship.GetShipName(shipInfo.ship_id), Constans.ReformNum[shipInfo.star_lv], shipInfo.ship_lv);  //名字
            //类型背景
            _imgShipType.sprite = Cfg.Ship.GetShipTypeNewIcon(shipInfo.type);
            _imageIcon.sprite = Cfg.Ship.GetShipIcon(shipInfo.ship_id);
            _imageIconBg.color = _ColorConfig.GetQuaColorHSV(shipInfo.qua);
            _txtScore.text = Lang.Get("评分 " + Cfg.Ship.GetShipScore(shipInfo.ship_id));    //评分
            _textRobotNum.text = shipInfo.hp_max.ToString();
        }

        private void RefreshCaptInfo(P_ST_ShipInfo shipInfo)
        {
            // Captain equipment placed on this ship in the Star Travel store overrides the ship's
            // own captain id and quality.
            var storeItem = Singleton<StarTravelShopInfo>.Instance.GetCaptainByShipId(shipInfo.ship_id);
            int captId, captQua;
            if (storeItem == null)
            {
                captId = shipInfo.captain_id;
                captQua = shipInfo.captain_qua;
            }
            else
            {
                var cfg = Cfg.StarTravel.GetEquipInfo(storeItem.itemid);
                captId = cfg.captain_id;
                captQua = cfg.captain_qua;
            }
            // A captain id of 0 means no captain, so the whole captain block is hidden.
            if (captId == 0)
            {
                _captObj.SetActive(false);
                return;
            }
            _captObj.SetActive(true);
            _captain.sprite = Cfg.Captain.GetCaptainPhoto(captId);
            _captQua.color = _ColorConfig.GetQuaColorHSV(captQua);
        }

        private void RefreshRadarInfo(P_ST_ShipInfo shipInfo)
        {
            int radarId;
            // Same override rule as the captain: a store radar replaces the ship's own radar id,
            // and id 0 hides the radar block.
            var storeItem = Singleton<StarTravelShopInfo>.Instance.GetRadarByShipId(shipInfo.ship_id);
            if (storeItem == null)
            {
                radarId = shipInfo.radar_id;
            }
            else
            {
                var cfg = Cfg.StarTravel.GetEquipInfo(storeItem.itemid);
                radarId = cfg.radar_id;
            }
            if (radarId == 0)
            {
                _radarObj.SetActive(false);
                return;
            }
            _radarObj.SetActive(true);
            _radar.sprite = Cfg.Radar.GetIcon(radarId);
            // Radar quality comes from the radar config, not from the ship record.
            var qua = Cfg.Radar.GetQuailty(radarId);
            _radarQua.color = _ColorConfig.GetQuaColorHSV(qua);
        }
    }

    protected override void InitRef()
    {
        _og = GetComponent<ObjectGroup>();
        _power = Find<Text>("Main/Image/Text_power");
        _btnOk = Find<Button>("Main/Btn_ok");
        _select = _og.Sprite("TabSelect");
        _unSelect = _og.Sprite("TabUnSelect");
        var tabRoot = Find<RectTransform>("Main/Menu");
        // The first child of the menu root is passed as the tab template.
        _tabBtns = new TabBtnHelper(tabRoot, tabRoot.GetChild(0).gameObject);
        var listRoot = Find<RectTransform>("Main/List");
        _shipList = ListView.Create<ShipItem>(listRoot);
    }

    protected override void OnCreate()
    {
        _tabBtns.OnTabSwitch += SwitchTeam;
        _btnOk.onClick.AddListener(Close);
        // Store changes can alter the captains and radars shown, so the dialog rebuilds while
        // visible; when hidden, OnShow rebuilds it next time.
        AddEvent(EventCenter.Instance.StarTravelStoreUpdate, delegate()
        {
            if (IsShowing)
            {
                Refresh();
            }
        });
    }

    public override bool IsFullScreen()
    {
        return false;
    }

    public void OnShow()
    {
        Refresh();
    }

    /// <summary>
    /// Clears and re-adds one tab per fleet id, with the team id as the tab key, then finishes the
    /// tab helper.
    /// </summary>
    private void Refresh()
    {
        _tabBtns.Clear();
        var list = Singleton<StarTravelInfo>.Instance.FleetIds;
        for (var i = 0; i < list.Count; i++)
        {
            var teamId = list[i];
            var item = _tabBtns.AddTab<TabBtnItem>(teamId);
            item.Refresh(teamId);
        }
        _tabBtns.Finish();
    }

    public override void Close()
    {
        // Clears the tab helper's current id after closing, via ClearCurrentSpId.
        base.Close();
        _tabBtns.ClearCurrentSpId();
    }

    /// <summary>
    /// Replaces the ship rows with the new team's ships and sets the header to the team name plus
    /// the summed power.
    /// </summary>
    private void SwitchTeam(int oldTeamId, int teamId)
    {
        _shipList.Clear();
        var list = Singleton<StarTravelInfo>.Instance.GetShipInfoByTeamId(teamId);
        var power1 = GetTeamTotalPower(list);
        var teamName = Singleton<ShipYardInfo>.Instance.GetTeamCustomName(teamId);
        _power.text = Lang.Get("{0}总战斗力：{1}", teamName, power1);
        for (var i = 0; i < list.Count; i++)
        {
            var item = _shipList.AddItem<ShipItem>();
            item.Refresh(list[i]);
        }
    }

    /// <summary>
    /// Sums each ship's fight value, e.g. ships with 1200, 800 and 500 give 2500; an empty list
    /// gives 0.
    /// </summary>
    public int GetTeamTotalPower(List<P_ST_ShipInfo> ships)
    {
        var power = 0;
        for (var i = 0; i < ships.Count; i++)
        {
            power += ships[i].fight;
        }

        return power;
    }

    public Sprite GetSelectSprite()
    {
        return _select;
    }

    public Sprite GetUnSelectSprite()
    {
        return _unSelect;
    }
}
