/*
 * Runs a full-screen radar dialog with three parts: a horizontal list of ships, a four-per-row bag
 * of radars that are not on any ship, and a detail panel for the selected radar. A second panel
 * can show the radar the selected ship already carries, for comparison. OnShow rebuilds both
 * lists, works out MemberRadarId and then calls ShowInfo, which fills the main panel and sets
 * which buttons show. Radar events go through DelayRefresh, which redraws at once if this dialog
 * is on top, or sets _dirty so that Reshow redraws it later. RadarPlaneInfo wraps one panel's
 * widgets and stacks up to two skill buttons taken from the radar's extra attributes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class _D_Radar : Dialog
{
    private Button _btnFroward;
    private Button _btnBackward;
    private Button _btnUnload;
    private Button _btnReform;
    private Button _equipButton;
    private Button _btnGoStage;
    private GameObject _equipFlag;

    private Button _contrastButton;
    private Button _returnContrastButton;
    /// <summary>
    /// Index 0 is the main panel under Mid/RadarInfo. Index 1 is the Tips panel, which is visible
    /// only while comparing with the ship's equipped radar.
    /// </summary>
    private RadarPlaneInfo[] _radarPlane;

    private Button _btnBuyRadar;
    private Button _btnResolveRadar;

    private GameObject _txtSub;
    private GameObject _locked;
    private GameObject _bagList;

    private ListReuse3<_RadarShipItem> _listShip;    // 舰船
    private ListReuse3<_RadarItem4> _listRadar;    // 雷达

    private Transform _root1;
    private Transform _root2;

    /// <summary>
    /// Holds the ships in display order. A ship list item's index is used directly as the index
    /// into this list in RefreshIndexInfo.
    /// </summary>
    private List<P_ShipInfo> _shipCardsInfo = new List<P_ShipInfo>(10);         // 卡片信息
    /// <summary>
    /// Holds only radars whose ship_id is 0, in the current sortType order. Every bag row item
    /// reads from this same list.
    /// </summary>
    private List<P_RadarInfo> _radarInfoList = new List<P_RadarInfo>(20);

    private Button _btnCloseDetail;
    private Text _txtTianxian;

    /// <summary>
    /// This is the selected ship. When it is 0, AddShipList picks the first ship in the rebuilt
    /// list.
    /// </summary>
    public int MemberShipId;
    /// <summary>
    /// This is the radar shown in the main panel. 0 means no radar is chosen, and
    /// RefreshContrastButtons then hides the contrast button.
    /// </summary>
    public int MemberRadarId = 0;
    /// <summary>
    /// The RadarUpgrade handler sets this after its refresh request. While it is true, AddRadarList
    /// keeps MemberRadarId and RefreshContrastButtons leaves the comparison panel as it is. OnShow
    /// clears it as its last step.
    /// </summary>
    private bool _updateRadar = false;
    public static _D_Radar Instance;

    /// <summary>
    /// This is the radar on MemberShipId. ShowInfo re-reads it, and EquipRadar hands it to
    /// PutRadarOnShip together with _currentRadar.
    /// </summary>
    public P_RadarInfo _equiped;
    public P_RadarInfo _currentRadar;
    /// <summary>
    /// This is the position of MemberShipId in _shipCardsInfo. If that ship is not in the list, it
    /// stays 0.
    /// </summary>
    private int _index;
    private int sortType; //0强化排序, 1按种类排列

    private GameObject _sortObj;
    private Button _sortBtn;
    private Text _sortText;

    /// <summary>
    /// Sort controls appear from this player level upward (see RefreshSortBtn).
    /// </summary>
    private const int SortBtnShowLv = 100;

    public override DialogDestroyPattern DestroyPattern
    {
        get
        {
            return DialogDestroyPattern.DelayGroup;
        }
    }

    /// <summary>
    /// Finds widgets by fixed hierarchy paths, so these strings must match the prefab. The
    /// close-detail button is the bag's viewport, so a tap on the bag area closes the detail popup.
    /// </summary>
    protected override void InitRef()
    {
        _btnFroward = transform.Find<Button>("Menu/ButtonForward");
        _btnBackward = transform.Find<Button>("Menu/Buttonbackward");
        _btnUnload = transform.Find<Button>("Mid/RadarInfo/ButtonUnload");
        _btnReform = transform.Find<Button>("Mid/RadarInfo/ButtonReform");
        _btnGoStage = transform.Find<Button>("Bag/Lock/Button");
        _btnBuyRadar = transform.Find<Button>("CloseBtn/ButtonBuy");
        _btnResolveRadar = transform.Find<Button>("CloseBtn/ButtonResolve");
        _btnCloseDetail = transform.Find<Button>("Bag/Scroll View/Viewport");
        _txtTianxian = transform.Find<Text>("Title_Main/TianXian/Text");
        _equipButton = transform.Find<Button>("Mid/RadarInfo/ButtonEquip");
        _txtSub = transform.Find("Mid/TextSubmit").gameObject;
        _locked = transform.Find("Bag/Lock").gameObject;
        _bagList = transform.Find("Bag/Scroll View").gameObject;
        _sortObj = transform.Find<GameObject>("Bag/Obj_sort");
        _sortBtn = transform.Find<Button>("Bag/Obj_sort/Btn_sort");
        _sortText = transform.Find<Text>("Bag/Obj_sort/Btn_sort/Text");

        _root1 = transform.Find("Menu/Scroll View");
        _root2 = transform.Find("Bag/Scroll View");

        // Both panels share the same child layout, so one RadarPlaneInfo type serves both. The
        // comparison panel starts hidden.
        _radarPlane = new RadarPlaneInfo[2];
        _radarPlane[0] = new RadarPlaneInfo(transform.Find("Mid/RadarInfo"));
        _radarPlane[1] = new RadarPlaneInfo(transform.Find("Tips"));
        _radarPlane[1].Transform.gameObject.SetActive(false);

        _contrastButton = transform.Find<Button>("Mid/Button");
        _returnContrastButton = transform.Find<Button>("Tips/Button");
    }

    public override bool IsFullScreen()
    {
        return true;
    }

    /// <summary>
    /// Registers every listener once, and sets the static Instance to this dialog.
    /// </summary>
    protected override void OnCreate()
    {
        helpType = HelpType.Radar;
        Instance = this;
        _updateRadar = false;

        // This button and the next two each close the _D_RadarDetail popup before they open
        // another dialog.
        _btnGoStage.onClick.AddListener(delegate
        {
            if (DialogManager.IsDialogShown("_D_RadarDetail"))
            {
                DialogManager.CloseDialog<_D_RadarDetail>();
            }
            DialogManager.Show<_D_Stages>().OnShow();
        });

        _btnBuyRadar.onClick.AddListener(() =>
        {
            if (DialogManager.IsDialogShown("_D_RadarDetail"))
            {
                DialogManager.CloseDialog<_D_RadarDetail>();
            }
            DialogManager.Show<_D_RadarShop>().OnShow();
        });

        _btnResolveRadar.onClick.AddListener(() =>
        {
            if (DialogManager.IsDialogShown("_D_RadarDetail"))
            {
                DialogManager.CloseDialog<_D_RadarDetail>();
            }
            DialogManager.Show<_D_RadarResolve>().OnShow();
        });

        _btnCloseDetail.onClick.AddListener(() =>
        {
            if (DialogManager.IsDialogShown("_D_RadarDetail"))
            {
                DialogManager.CloseDialog<_D_RadarDetail>();
            }
        });

        // After TakeRadarFromShip reports back, both lists are rebuilt and the detail popup is
        // closed.
        _btnUnload.onClick.AddListener(delegate
        {
            AudioManager.Instace.PlaySound(AudioType.Sound, 111);
            Uinfo.Instance.Radar.TakeRadarFromShip(_currentRadar, delegate
            {
                OnShow(true, true);
            });
        });

        // If the selected radar is already on some ship, the player must confirm the replacement
        // before EquipRadar runs.
        _equipButton.onClick.AddListener(delegate
        {
            if (GLobal.IsShip(_currentRadar.ship_id))
            {
                var alert = Alert.YesNo(Lang.Get("该雷达已经装备在{0}上，是否替换？", Cfg.Ship.GetShipName(_currentRadar.ship_id)));
                alert.SetYesCallback(delegate
                {
                    alert.Close();
                    EquipRadar();
                });
            }
            else
            {
                EquipRadar();
            }
        });

        // sortType cycles 0 → 1 → 0. SortAndShow re-sorts the list already loaded instead of
        // fetching the data again.
        this._sortBtn.onClick.AddListener(() =>
        {
            sortType++;
            sortType %= 2;
            SortAndShow();
        });

        _btnFroward.onClick.AddListener(LeftArrowClick);
        _btnBackward.onClick.AddListener(RightArrowClick);

        _contrastButton.onClick.AddListener(delegate
        {
            ContrastRadar();
        });

        _returnContrastButton.onClick.AddListener(delegate
        {
            ReturnContrastRadar();
        });

        // These four radar events all refresh through DelayRefresh. The upgrade handler also sets
        // _updateRadar after it asks for the refresh.
        AddEvent(EventCenter.Instance.RadarOnOffShip, delegate
        {
            DelayRefresh();
        });

        AddEvent(EventCenter.Instance.RadarUpgrade, delegate
        {
            DelayRefresh();
            _updateRadar = true;
        });

        AddEvent(EventCenter.Instance.BuyRadar, delegate
        {
            DelayRefresh();
        });

        AddEvent(EventCenter.Instance.RadarNumChange, delegate
        {
            DelayRefresh();
        });

        // When the detail popup closes, the selection is cleared and only the bag rows are
        // redrawn. The main panel is left as it was.
        this.AddEvent(EventCenter.Instance.DialogClose, delegate(Dialog dialog)
        {
            if (dialog.Name == "_D_RadarDetail")
            {
                MemberRadarId = 0;
                RefreshRadarInfo();
            }
        });
    }

    /// <summary>
    /// Gets the ship's type from config. If GetSuitTypeDesc returns a non-empty hint for this radar
    /// and type, the player must press continue before PutRadarOnShip runs. An empty hint equips at
    /// once.
    /// </summary>
    private void EquipRadar()
    {
        int type = Cfg.Ship.GetShipType(MemberShipId);
        string suitHint = Cfg.RadarAttribute.GetSuitTypeDesc(_currentRadar, type);
        if (!string.IsNullOrEmpty(suitHint))
        {
            var dialog = Alert.YesNo(suitHint);
            dialog.SetYesButonText(Lang.Get("继续装备"));
            dialog.SetNoButonText(Lang.Get("取消装备"));
            dialog.SetYesCallback(delegate
            {
                Singleton<RadarInfo>.Instance.PutRadarOnShip(_equiped, _currentRadar, MemberShipId);
                dialog.Close();
            });
        }
        else
        {
            Singleton<RadarInfo>.Instance.PutRadarOnShip(_equiped, _currentRadar, MemberShipId);
        }
    }

    /// <summary>
    /// Does nothing when no dialog is on top. If this dialog is on top, it rebuilds everything now.
    /// If it is showing but covered, it only sets _dirty. If it is not showing at all, it does
    /// nothing, because the next OnShow rebuilds anyway.
    /// </summary>
    private void DelayRefresh()
    {
        Dialog dialog = DialogManager.GetTopDialog();
        if (dialog == null)
        {
            return;
        }
        if (dialog.Name == Name)
        {
            OnShow(true, true);
        }
        else
        {
            if (IsShowing)
            {
                _dirty = true;
            }
        }
    }

    bool _dirty;
    /// <summary>
    /// When the dialog comes back to the top, a pending _dirty causes one full rebuild, and OnShow
    /// clears the flag again.
    /// </summary>
    public override void Reshow()
    {
        base.Reshow();
        if (_dirty)
        {
            OnShow(true, true);
        }
    }

    /// <summary>
    /// Preselects a ship, then does a full rebuild with the default arguments.
    /// </summary>
    public void OnShow(int shipId)
    {
        MemberShipId = shipId;
        OnShow();
    }

    /// <summary>
    /// Creates both reusable lists on the first show, because they need the roots found in InitRef.
    /// With needRef set, the ship and radar data are reloaded. Otherwise only MemberRadarId is
    /// worked out again. ShowInfo runs last because it depends on the final MemberRadarId.
    /// </summary>
    public void OnShow(bool needRef = true, bool closeDig = true)
    {
        _dirty = false;
        if (_listShip == null)
        {
            _listShip = ListReuse3<_RadarShipItem>.Create(_root1, RefreshIndexInfo, ScrollDirectionEnum.Horizontal);
        }
        if (_listRadar == null)
        {
            _listRadar = ListReuse3<_RadarItem4>.Create(_root2, RefreshRadarIndexInfo);
        }

        ShowTianXian();
        RefreshSortBtn();

        if (DialogManager.IsDialogShown("_D_RadarDetail") && closeDig)
        {
            DialogManager.CloseDialog<_D_RadarDetail>();
        }

        if (needRef)
        {
            AddShipList();
            AddRadarList();
        }
        else
        {
            RefreshRadarId();
        }

        ShowInfo();
        _updateRadar = false;
    }

    /// <summary>
    /// Prefers the radar already on the ship. Otherwise it takes the first bag radar in the current
    /// sort order, and otherwise 0. Example: the ship has none and the bag sorted by upgrade has a
    /// +5 radar first, so that one is selected.
    /// </summary>
    private void RefreshRadarId()
    {
        if (Singleton<RadarInfo>.Instance.GetShipRadarInfo(MemberShipId) != null)
        {
            MemberRadarId = Singleton<RadarInfo>.Instance.GetShipRadarInfo(MemberShipId).id;
        }
        else
        {
            if (_radarInfoList != null && _radarInfoList.Count > 0)
            {
                MemberRadarId = _radarInfoList[0].id;
            }
            else
            {
                MemberRadarId = 0;
            }
        }
    }

    /// <summary>
    /// Builds the ship order in groups: first the ships of each team at each base position in
    /// BasePosOrder order, then the ships that FillMineOrShieldShipsFromPos adds, then idle ships
    /// from all bases. One pooled list is filled, sorted, appended and cleared for each group, and
    /// it is released at the end.
    /// </summary>
    private void AddShipList()
    {
        _shipCardsInfo.Clear();
        var datas = ListPool<P_ShipInfo>.Get();
        //出站船
        for (int i = 0; i < ShipYardInfo.BasePosOrder.Length; i++)
        {
            int pos = ShipYardInfo.BasePosOrder[i];
            var teamList = Singleton<ShipYardInfo>.Instance.GetTeamInfosByPos(pos);

            for (int j = 0; j < teamList.Count; j++)
            {
                int teamId = teamList[j].team_id;
                Singleton<ShipYardInfo>.Instance.FillShipsFromTeam(teamId, datas);
                if (datas.Count > 0)
                {
                    // Inside a team, the order comes from MainShipSortCompare. The later groups
                    // use ShipSortCompare.
                    datas.Sort(MainShipSortCompare);
                    _shipCardsInfo.AddRange(datas);
                    datas.Clear();
                }
            }
        }
        //战斗 救护船
        Singleton<ShipYardInfo>.Instance.FillMineOrShieldShipsFromPos(SortBtnShowLv, datas);
        if (datas.Count > 0)
        {
            datas.Sort(ShipSortCompare);
            _shipCardsInfo.AddRange(datas);
            datas.Clear();
        }
        //基地船
        Singleton<ShipYardInfo>.Instance.FillIdleShipsFromAllBase(datas);
        if (datas.Count > 0)
        {
            datas.Sort(ShipSortCompare);
            _shipCardsInfo.AddRange(datas);
            datas.Clear();
        }


        ListPool<P_ShipInfo>.Release(datas);
        int total = _shipCardsInfo.Count;

        // When MemberShipId is 0, this line needs at least one ship in the list.
        MemberShipId = MemberShipId == 0 ? _shipCardsInfo[0].ship_id : MemberShipId;

        // If the current MemberShipId is not found, the list jumps to index 0 but MemberShipId
        // keeps its value.
        _index = 0;
        for (int i = 0; i < _shipCardsInfo.Count; i++)
        {
            if (_shipCardsInfo[i].ship_id == MemberShipId)
            {
                _index = i;
                break;
            }
        }

        _listShip.RefreshAndJumpTo(total, _index, true, false);
    }

    /// <summary>
    /// Sorts by team_id ascending, then ships that carry a radar, then type ascending, quality
    /// descending, ship score descending and ship_id descending. Example: same team, A has a radar
    /// and B does not, so aInt=1 and bInt=0, and it returns -1, which puts A first.
    /// </summary>
    int ShipSortCompare(P_ShipInfo a, P_ShipInfo b)
    {
        if (a.team_id != b.team_id)
        {
            return a.team_id - b.team_id;
        }
        int aInt = Singleton<RadarInfo>.Instance.RadarOnShipDict.ContainsKey(a.ship_id) ? 1 : 0;
        int bInt = Singleton<RadarInfo>.Instance.RadarOnShipDict.ContainsKey(b.ship_id) ? 1 : 0;

        if (aInt != bInt)
        {
            return bInt - aInt;
        }

        if (a.type != b.type)
        {
            return a.type - b.type;
        }

        if (a.qua != b.qua)
        {
            return b.qua - a.qua;
        }

        int hcA = Cfg.Ship.GetShipScore(a.ship_id);
        int hcB = Cfg.Ship.GetShipScore(b.ship_id);
        if (hcA != hcB)
        {
            return hcB - hcA;
        }
        return b.ship_id - a.ship_id;
    }

    /// <summary>
    /// Maps seq_battle values below 3 to 3 - seq and leaves the rest unchanged, then sorts
    /// ascending. Example: seq 2→1, 1→2, 0→3, 3→3, 4→4, so seq 2 comes first and 0 and 3 tie.
    /// </summary>
    int MainShipSortCompare(P_ShipInfo a, P_ShipInfo b)
    {
        int sa = a.seq_battle < 3 ? 3 - a.seq_battle : a.seq_battle;
        int sb = b.seq_battle < 3 ? 3 - b.seq_battle : b.seq_battle;
        return sa - sb;
    }

    /// <summary>
    /// The lock panel with its stage button appears only when the player owns no radars at all. If
    /// every radar is equipped, the bag still shows, but it is empty.
    /// </summary>
    void AddRadarList()
    {
        var radarList = Singleton<RadarInfo>.Instance.GetRadarList();
        if (radarList.Count == 0)
        {
            _locked.SetActive(true);
            _bagList.SetActive(false);
            _sortBtn.gameObject.SetActive(false);
        }
        else
        {
            _locked.SetActive(false);
            _bagList.SetActive(true);
            _sortBtn.gameObject.SetActive(true);
        }

        // Radars that are on a ship are left out of the bag.
        _radarInfoList.Clear();
        for (int j = 0, len = radarList.Count; j < len; j++)
        {
            if (radarList[j].ship_id == 0)
            {
                _radarInfoList.Add(radarList[j]);
            }
        }
        SortRadarList();
        // During an upgrade refresh the selection is kept, so the upgraded radar stays in the
        // panel.
        if(_updateRadar == false)
            RefreshRadarId();
        RefreshRadarList();
    }

    /// <summary>
    /// Also sets the sort button's label to the active mode.
    /// </summary>
    void SortRadarList()
    {
        if (sortType == 0)
        {
            _sortText.text = Lang.Get("强化排序");
            SortByUpgradeLv(_radarInfoList);
        }
        else
        {
            _sortText.text = Lang.Get("种类排序");
            SortByRadarId(_radarInfoList);
        }
    }

    /// <summary>
    /// Rows are count/4 rounded up, with at least three. Example: 9 radars → (9+3)/4 = 3 rows, 13 →
    /// 4, and 0 → 0, raised to 3.
    /// </summary>
    void RefreshRadarList()
    {
        int row = (_radarInfoList.Count + 3) / 4;
        this._listRadar.Refresh(Mathf.Max(row, 3));
    }

    void SortAndShow()
    {
        SortRadarList();
        RefreshRadarList();
    }

    /// <summary>
    /// Sorts by ship_id descending first, which changes nothing for bag entries since all are 0.
    /// Then locked radars come first, then upgrade level descending, quality descending and
    /// radar_id descending.
    /// </summary>
    void SortByUpgradeLv(List<P_RadarInfo> list)
    {
        list.Sort(delegate(P_RadarInfo a, P_RadarInfo b)
        {
            if (a.ship_id != b.ship_id)
            {
                return b.ship_id - a.ship_id;
            }
            int la = LockOrderRef(a);
            int lb = LockOrderRef(b);
            if (la != lb)
            {
                return lb - la;
            }
            if (a.upgrade_lv != b.upgrade_lv)
            {
                return b.upgrade_lv - a.upgrade_lv;
            }

            int qA = Cfg.Radar.GetQuailty(a.radar_id);
            int qB = Cfg.Radar.GetQuailty(b.radar_id);
            if (qA != qB)
            {
                return qB - qA;
            }

            return b.radar_id - a.radar_id;
        });
    }

    /// <summary>
    /// Uses the same ship and lock prefix as SortByUpgradeLv, then groups by base id descending.
    /// Inside a group it sorts by quality, then upgrade level, then radar_id, all descending.
    /// </summary>
    void SortByRadarId(List<P_RadarInfo> list)
    {
        list.Sort(delegate(P_RadarInfo a, P_RadarInfo b)
        {
            if (a.ship_id != b.ship_id)
            {
                return b.ship_id - a.ship_id;
            }
            int la = LockOrderRef(a);
            int lb = LockOrderRef(b);
            if (la != lb)
            {
                return lb - la;
            }

            int baseIda = Cfg.Radar.GetBaseId(a.radar_id);
            int baseIdb = Cfg.Radar.GetBaseId(b.radar_id);
            if (baseIda != baseIdb)
            {
                return baseIdb - baseIda;
            }

            int qA = Cfg.Radar.GetQuailty(a.radar_id);
            int qB = Cfg.Radar.GetQuailty(b.radar_id);
            if (qA != qB)
            {
                return qB - qA;
            }

            if (a.upgrade_lv != b.upgrade_lv)
            {
                return b.upgrade_lv - a.upgrade_lv;
            }

            return b.radar_id - a.radar_id;
        });
    }

    /// <summary>
    /// Locked is 1 and unlocked is 0. The comparators return lb - la, so locked radars sort ahead.
    /// </summary>
    private int LockOrderRef(P_RadarInfo r)
    {
        if (r.islock)
        {
            return 1;
        }
        return 0;
    }

    void RefreshIndexInfo(ListItem item, int index)
    {
        _RadarShipItem card = ((_RadarShipItem)item);
        card.Refresh(_shipCardsInfo[index]);
    }

    /// <summary>
    /// Each row item gets its row index and the whole sorted bag list.
    /// </summary>
    void RefreshRadarIndexInfo(ListItem item, int rowIndex)
    {
        _RadarItem4 card = ((_RadarItem4)item);
        card.Refresh(rowIndex, _radarInfoList);
    }

    /// <summary>
    /// ShowInfo must run before ContrastRadar, because ShowInfo can hide the comparison panel
    /// through RefreshContrastButtons.
    /// </summary>
    public void ShowContrastInfo()
    {
        ShowInfo();
        ContrastRadar();
    }

    /// <summary>
    /// Looks up both radars again from RadarInfo each time, so the panel reflects the latest data.
    /// </summary>
    public void ShowInfo()
    {
        _currentRadar = Singleton<RadarInfo>.Instance.GetRadarInfoById(MemberRadarId);
        _equiped = Singleton<RadarInfo>.Instance.GetShipRadarInfo(MemberShipId);

        if (_currentRadar == null)
        {
            _txtSub.SetActive(true);
            _radarPlane[0].Transform.gameObject.SetActive(false);
        }
        else
        {
            _txtSub.SetActive(false);
            _radarPlane[0].Transform.gameObject.SetActive(true);

            _radarPlane[0].SetInfo(_currentRadar);
            // A radar not on this ship offers Reform and Equip. The radar already on this ship
            // offers Reform and Unload.
            if (Singleton<RadarInfo>.Instance.GetShipRadarInfo(MemberShipId) == null || Singleton<RadarInfo>.Instance.GetShipRadarInfo(MemberShipId).id != MemberRadarId)
            {
                _btnReform.gameObject.SetActive(true);
                _btnUnload.gameObject.SetActive(false);
                _equipButton.gameObject.SetActive(true);
            }
            else
            {
                _btnReform.gameObject.SetActive(true);
                _btnUnload.gameObject.SetActive(true);
                _equipButton.gameObject.SetActive(false);
            }
            // The equipped flag shows only when the displayed radar is the one this ship carries.
            _radarPlane[0].SetLogoActive(_equiped != null && MemberRadarId == _equiped.id);


            // Rebinds the reform button to the radar shown now.
            SetRadarInfo(_currentRadar);
        }

        RefreshContrastButtons();
    }

    /// <summary>
    /// At level 100 or higher the sort row shows, and the bag list is moved down to y -99. Below
    /// that level it sits at -45.
    /// </summary>
    void RefreshSortBtn()
    {
        if (Singleton<PlayerInfo>.Instance.Info.ulevel >= SortBtnShowLv)
        {
            _sortObj.SetActive(true);
            _root2.GetComponent<RectTransform>().localPosition = new Vector3(0, -99, 0);
        }
        else
        {
            _sortObj.SetActive(false);
            _root2.GetComponent<RectTransform>().localPosition = new Vector3(0, -45, 0);
        }
    }

    /// <summary>
    /// Shows the formatted count of one bag item in the title bar.
    /// </summary>
    public void ShowTianXian()
    {
        _txtTianxian.text = GLobal.NumFormat(Singleton<BagInfo>.Instance.GetItemCount(50002));
    }

    public void SetRadarInfo(P_RadarInfo info)
    {
        _btnReform.onClick.SetListener(delegate
        {
            AudioManager.Instace.PlaySound(AudioType.Sound, 108);
            DialogManager.Show<_D_RadarReform>().OnShow(info);
        });
    }

    /// <summary>
    /// Redraws the ship items with the data already built, without re-sorting.
    /// </summary>
    public void RefreshShipInfo()
    {
        _listShip.Refresh(_shipCardsInfo.Count);
    }

    /// <summary>
    /// Uses the same row formula as RefreshRadarList, with at least three rows.
    /// </summary>
    public void RefreshRadarInfo()
    {
        int row = (_radarInfoList.Count + 3) / 4;
        this._listRadar.Refresh(Mathf.Max(row, 3));
    }

    /// <summary>
    /// On close, it marks all radars as read, hides the comparison panel and closes the detail
    /// popup.
    /// </summary>
    protected override void OnClose()
    {
        Uinfo.Instance.Radar.SetAllRadarRead();
        ReturnContrastRadar();

        if (DialogManager.IsDialogShown("_D_RadarDetail"))
        {
            DialogManager.CloseDialog<_D_RadarDetail>();
        }
    }

    #region 画面滑动

    /// <summary>
    /// The forward arrow moves the ship view by +1 and the backward arrow by -1.
    /// </summary>
    void LeftArrowClick()
    {
        _listShip.MoveView(1);
    }

    void RightArrowClick()
    {
        _listShip.MoveView(-1);
    }

    #endregion

    #region 功能区

    /// <summary>
    /// Unless an upgrade refresh is in progress, the comparison panel is closed first. The contrast
    /// button then stays only if a radar is selected and found, the ship has a radar, and that
    /// radar is a different one.
    /// </summary>
    private void RefreshContrastButtons()
    {
        if (_updateRadar == false)
            ReturnContrastRadar();
        if (MemberRadarId == 0 || Singleton<RadarInfo>.Instance.GetRadarInfoById(MemberRadarId) == null || Singleton<RadarInfo>.Instance.GetShipRadarInfo(MemberShipId) == null || Singleton<RadarInfo>.Instance.GetShipRadarInfo(MemberShipId).id == MemberRadarId)
        {
            _contrastButton.gameObject.SetActive(false);
        }
        else
        {
            _contrastButton.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// If the ship has no radar, only panel 1 is hidden and the buttons stay as they are. Otherwise
    /// panel 1 shows the equipped radar with its flag, and the contrast button gives way to the
    /// return button.
    /// </summary>
    private void ContrastRadar()
    {
        if (Singleton<RadarInfo>.Instance.GetShipRadarInfo(MemberShipId) == null)
        {
            _radarPlane[1].Transform.gameObject.SetActive(false);
        }
        else
        {
            _radarPlane[1].SetInfo(Singleton<RadarInfo>.Instance.GetShipRadarInfo(MemberShipId));
            _radarPlane[1].SetLogoActive(true);
            _radarPlane[1].Transform.gameObject.SetActive(true);

            _contrastButton.gameObject.SetActive(false);
            _returnContrastButton.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// The return button sits inside Tips, so hiding the panel hides it too. This turns the
    /// contrast button on, and RefreshContrastButtons may turn it off again afterwards.
    /// </summary>
    private void ReturnContrastRadar()
    {
        _radarPlane[1].Transform.gameObject.SetActive(false);

        _contrastButton.gameObject.SetActive(true);
    }
    #endregion 功能区
}
/// <summary>
/// Wraps one radar panel's widgets and fills them from a P_RadarInfo. It can be reused for any
/// panel with the same child paths.
/// </summary>
public class RadarPlaneInfo
{
    public Transform Transform { get; private set; }

    private Image _imgRadarIcon;
    private Image _imgRadarQua;
    private Text _txtRadarName;
    private Text _txtProperty;
    private Image _imgLock;
    private Button _mainSkillButton;
    private Button _auxiliarySkillButton;

    private Image _radarTipLock;
    private Button _btnLockTip;
    private Sprite _sptLock;
    private Sprite _sptUnLock;

    private GameObject _equipFlag;

    /// <summary>
    /// The main skill button's start position and the vertical gap between the two buttons are read
    /// once. RefreshButtonLocation uses them, so repeated layouts do not drift.
    /// </summary>
    private Vector3 _firstPosition;
    private float _length;

    public RadarPlaneInfo(Transform transform)
    {
        Transform = transform;

        _imgRadarIcon = transform.Find<Image>("Icon/ImageIcon");
        _imgRadarQua = transform.Find<Image>("Icon/ImageQua");
        _txtRadarName = transform.Find<Text>("TextName");
        _txtProperty = transform.Find<Text>("TextProperty");
        _imgLock = transform.Find<Image>("Lock/Image");
        _sptLock = JDResources.Load<Sprite>("Icon/icon_271");
        _sptUnLock = JDResources.Load<Sprite>("Icon/icon_272");
        _radarTipLock = transform.Find<Image>("LockBtn/Lock");
        _btnLockTip = transform.Find<Button>("LockBtn");
        // This flag may be null, and SetLogoActive checks for that.
        _equipFlag = transform.Find<GameObject>("FlagImage", false);
        _mainSkillButton = transform.Find<Button>("Button1");
        _auxiliarySkillButton = transform.Find<Button>("Button2");

        _firstPosition = _mainSkillButton.transform.localPosition;
        _length = _firstPosition.y - _auxiliarySkillButton.transform.localPosition.y;
    }

    /// <summary>
    /// Shows the name with " +N" once upgraded, e.g. upgrade_lv 3 gives "Name +3". The property
    /// text is the main attribute in yellow on its own line, then the extra attributes. These use
    /// the carrying ship's quality, or 0 if the radar is on no ship.
    /// </summary>
    public void SetInfo(P_RadarInfo info)
    {
        _btnLockTip.gameObject.SetActive(true);
        string a = info.upgrade_lv > 0 ? " +" + info.upgrade_lv.ToString() : "";
        _txtRadarName.text = Cfg.Radar.GetName(info.radar_id) + a;

        _txtRadarName.color = _ColorConfig.GetQuaColor(Cfg.Radar.GetQuailty(info.radar_id));

        _txtProperty.text = "<Color=#ffff66>" + Cfg.RadarAttribute.GetMainDescByLv(info.main_attr, info.upgrade_lv, false) + "</Color>\n";
        _radarTipLock.sprite = info.islock ? _sptLock : _sptUnLock;
        int aqua = 0;
        if (GLobal.IsShip(info.ship_id))
        {
            aqua = Uinfo.Instance.ShipYard.FindShip(info.ship_id).qua;
        }
        _txtProperty.text += Cfg.RadarAttribute.GetAttrsDesc(info._extraAttr, true, aqua, false);

        _imgRadarQua.color = _ColorConfig.GetQuaColorHSV(Cfg.Radar.GetQuailty(info.radar_id));
        _imgRadarIcon.sprite = Cfg.Radar.GetIcon(info.radar_id);
        _imgLock.sprite = info.islock ? _sptLock : _sptUnLock;

        // Toggling the lock calls SetRaderLock, then refills this panel from the same info object.
        _btnLockTip.onClick.SetListener(delegate
        {
            Singleton<RadarInfo>.Instance.SetRaderLock(info, delegate
            {
                SetInfo(info);
            });
        });

        int mainAttrId = -1;
        int mainAttrQua = -1;
        int auxiliaryId = -1;
        int auxiliaryQua = -1;
        int numMain = -1;
        int numAuxiliary = -1;
        // Extra attribute keys are attribute ids stored as strings, and the values are qualities.
        // Type 3 feeds the main skill button and type 4 the auxiliary one. If several match, the
        // last one seen wins. A key that is not numeric makes int.Parse throw.
        foreach (var bufid in info._extraAttr)
        {
            int iid = int.Parse(bufid.Key);
            cfg_radar_attribute att = Cfg.RadarAttribute.GetDataById(iid);
            if (att.type == 3)
            {
                mainAttrId = iid;
                mainAttrQua = bufid.Value;
                numMain = 1;
            }
            if (att.type == 4)
            {
                auxiliaryId = iid;
                auxiliaryQua = bufid.Value;
                numAuxiliary = 1;
            }
        }

        InitSkillButton(mainAttrId, mainAttrQua, _mainSkillButton);
        InitSkillButton(auxiliaryId, auxiliaryQua, _auxiliarySkillButton);
        RefreshButtonLocation(numMain, numAuxiliary);
    }

    /// <summary>
    /// An id above 0 shows the button, whose tooltip opens at the button's position. The -1 default
    /// hides it.
    /// </summary>
    private void InitSkillButton(int id, int qua, Button button)
    {
        if (id > 0)
        {
            button.gameObject.SetActive(true);
            button.onClick.SetListener(
            delegate
            {
                string str = Cfg.RadarAttribute.GetTips(id, qua);
                cfg_radar_attribute bufConfig = Cfg.RadarAttribute.GetDataById(id);
                DialogManager.Show<_D_ItemTip>().OnShow(bufConfig.name, qua, str, button.transform.position);
            });
        }
        else
        {
            button.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Calls SetActive only when the state actually changes.
    /// </summary>
    public void SetLogoActive(bool show)
    {
        if (_equipFlag != null && _equipFlag.gameObject.activeSelf != show)
        {
            _equipFlag.gameObject.SetActive(show);
        }
    }

    /// <summary>
    /// The arguments are 1 when a skill was found and -1 otherwise. Example: start y=0 and gap 40.
    /// With both skills, main goes to -40 and auxiliary to -80. With just one, that button goes to
    /// -40. With neither, nothing moves.
    /// </summary>
    private void RefreshButtonLocation(int numMain, int numAuxiliary)
    {
        if (numMain >= 0 && numAuxiliary >= 0)
        {
            _mainSkillButton.transform.localPosition = new Vector3(_mainSkillButton.transform.localPosition.x, _firstPosition.y - _length, _mainSkillButton.transform.localPosition.z);
            _auxiliarySkillButton.transform.localPosition = new Vector3(_auxiliarySkillButton.transform.localPosition.x, _firstPosition.y - 2f * _length, _auxiliarySkillButton.transform.localPosition.z);
        }
        else if (numMain >= 0 && numAuxiliary < 0)
        {
            _mainSkillButton.transform.localPosition = new Vector3(_mainSkillButton.transform.localPosition.x, _firstPosition.y - _length, _mainSkillButton.transform.localPosition.z);
        }
        else if (numMain < 0 && numAuxiliary >= 0)
        {
            _auxiliarySkillButton.transform.localPosition = new Vector3(_auxiliarySkillButton.transform.localPosition.x, _firstPosition.y - _length, _auxiliarySkillButton.transform.localPosition.z);
        }
    }
}
