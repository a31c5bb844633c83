/*
 * Runs a full-screen dialog with a horizontal strip of ship cards and a vertical bag of unequipped
 * particle matrices. Two TabHelper instances drive it: switching the ship tab redraws the
 * equipped-matrix panel, and switching the matrix tab opens a detail panel that compares the
 * ship's matrix with the chosen one. OnShow selects the ship before building the lists, so
 * AddShipList can find that ship and scroll to it. Equip, attribute and refresh events rebuild the
 * view while it is showing, or else set _dirty for Reshow, and a per-second tick updates
 * countdowns on both panels.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class _D_ParticleM : Dialog
{
    public override DialogDestroyPattern DestroyPattern
    {
        get { return DialogDestroyPattern.Immediately; }
    }

    private Button _btnFroward;

    private Button _btnBackward;

    private GameObject _locked;

    private GameObject _bagList;


    /// <summary>
    /// Recycling list of ship cards; RefreshIndexInfo binds each visible item to _shipCardsInfo by
    /// data index.
    /// </summary>
    private ListReuse3<_ParticleMShipItem> _listShip;
    private TabHelper _shipTabs;
    private _ParticleMItem _particleM;

    /// <summary>
    /// Recycling list counted in rows, not matrices; each row is drawn from _particleMInfoList by
    /// its row index.
    /// </summary>
    private ListReuse3<_ParticleMItemRow> _listParticleM;
    private TabHelper _parMTabs;
    private _ParticleMDetail _detail;
    private Button _closeDetail;
    private Button _closeDetail2;
    private RectTransform _content;
    /// <summary>
    /// Position of the current ship in _shipCardsInfo, used as the scroll target; stays 0 when that
    /// ship is not in the list.
    /// </summary>
    private int _index;
    /// <summary>
    /// Set by events that arrive while hidden and cleared by Reshow, so any number of missed events
    /// costs one rebuild.
    /// </summary>
    private bool _dirty;
    /// <summary>
    /// Ship cards in display order: team ships by base position, then the position-100 group, then
    /// idle ships.
    /// </summary>
    private List<P_ShipInfo> _shipCardsInfo = new List<P_ShipInfo>(10);

    /// <summary>
    /// Matrices with ship_id 0 only, in bag order.
    /// </summary>
    private List<P_ParticleM> _particleMInfoList = new List<P_ParticleM>(20);

    protected override void InitRef()
    {
        helpType = HelpType.ParticleM;
        _btnFroward = transform.Find<Button>("Menu/ButtonForward");
        _btnBackward = transform.Find<Button>("Menu/Buttonbackward");
        _detail = Find("Main").AddBehaviour<_ParticleMDetail>();
        _closeDetail = this.Find<Button>("Btn_closeDetail");
        // This Button sits on the bag viewport, so a click on the bag area also closes the detail
        // panel.
        _closeDetail2 = this.Find<Button>("Bag/Scroll View/Viewport");
        _locked = transform.Find("Lock").gameObject;
        _bagList = transform.Find("Bag/Scroll View").gameObject;


        var shipScroll = transform.Find("Menu/Scroll View");


        _listShip = ListReuse3<_ParticleMShipItem>.Create(shipScroll, RefreshIndexInfo,
            ScrollDirectionEnum.Horizontal);
        _shipTabs = new TabHelper();
        _parMTabs = new TabHelper();
        // Ship selection changes only the equipped panel; matrix selection only opens the detail
        // panel.
        _shipTabs.OnTabSwitch += RefreshParticleM;
        _parMTabs.OnTabSwitch += ChooseParticle;
        _particleM = Find("Inf").AddBehaviour<_ParticleMItem>();

        var bagScroll = transform.Find("Bag/Scroll View");
        _listParticleM = ListReuse3<_ParticleMItemRow>.Create(bagScroll, RefreshParticleMIndexInfo,
            ScrollDirectionEnum.Vertical);
        _content = transform.Find<RectTransform>("Menu/Scroll View/Viewport/Content");
    }

    public override bool IsFullScreen()
    {
        return true;
    }

    protected override void OnCreate()
    {
        helpType = HelpType.ParticleM;
        _closeDetail.onClick.AddListener(() => { ClearDetail(); });
        _closeDetail2.onClick.AddListener(() => { ClearDetail(); });
        _btnFroward.onClick.AddListener(LeftArrowClick);
        _btnBackward.onClick.AddListener(RightArrowClick);

        // These events can fire while the dialog is hidden; they mark the dialog dirty then.
        AddEvent(EventCenter.Instance.ParticleMEquiped, () =>
        {
            if (!IsShowing)
            {
                _dirty = true;
                return;
            }

            Refresh();
        });
        AddEvent<P_ParticleM>(EventCenter.Instance.ParticleMAttrChange, p =>
        {
            if (!IsShowing)
            {
                _dirty = true;
                return;
            }

            Refresh();
        });
        AddEvent(EventCenter.Instance.ParticleMRefresh, () =>
        {
            if (!IsShowing)
            {
                _dirty = true;
                return;
            }

            Refresh();
        });
        // Unlike the events above, this does not set _dirty, so ticks missed while hidden are
        // simply dropped.
        AddTimePassSecondEvent(ts =>
        {
            if (!IsShowing)
            {
                return;
            }

            _particleM.RefreshTs(ts);
            _detail.RefreshTs(ts);
        });
    }

    public override void Reshow()
    {
        base.Reshow();
        if (_dirty)
        {
            _dirty = false;
            Refresh();
        }
    }


    /// <summary>
    /// ForceClick runs first so GetCurrentSpId already returns shipId when AddShipList searches for
    /// the scroll index, and ClearDetail runs last so the dialog opens with the detail panel
    /// hidden.
    /// </summary>
    public void OnShow(int shipId)
    {
        _shipTabs.ForceClick(shipId);
        ShowTianXian();
        AddShipList();
        AddParticleMList();
        ClearDetail();
    }

    /// <summary>
    /// Redraws the existing ship cards without rebuilding or re-sorting _shipCardsInfo, re-selects
    /// the current ship id so its equipped panel is redrawn, then rebuilds and re-sorts the bag.
    /// </summary>
    void Refresh()
    {
        ClearDetail();
        _listShip.Refresh(_shipCardsInfo.Count);
        _shipTabs.ForceClick(_shipTabs.GetCurrentSpId());
        AddParticleMList();
    }

    /// <summary>
    /// Clears the matrix selection and hides both the detail panel and its close button; Refresh
    /// and OnShow both call this first.
    /// </summary>
    public void ClearDetail()
    {
        _parMTabs.ClearCurrentSpId();
        _detail.gameObject.SetActive(false);
        _closeDetail.gameObject.SetActive(false);
    }


    /// <summary>
    /// Rebuilds the ship order in three groups, each sorted on its own: team ships, walked per base
    /// position and team in BasePosOrder order with MainShipSortCompare, then the position-100
    /// ships, then idle ships, both with ShipSortCompare. One pooled list is reused for every batch
    /// and is cleared after each append, so the batches do not mix.
    /// </summary>
    void AddShipList()
    {
        _shipCardsInfo.Clear();
        var tmpList = ListPool<P_ShipInfo>.Get();
        for (int i = 0; i < ShipYardInfo.BasePosOrder.Length; i++)
        {
            var posId = ShipYardInfo.BasePosOrder[i];
            var teamInfos = Singleton<ShipYardInfo>.Instance.GetTeamInfosByPos(posId);
            for (int j = 0; j < teamInfos.Count; j++)
            {
                var teamId = teamInfos[j].team_id;
                Singleton<ShipYardInfo>.Instance.FillShipsFromTeam(teamId, tmpList);
                if (tmpList.Count > 0)
                {
                    tmpList.Sort(MainShipSortCompare);
                    _shipCardsInfo.AddRange(tmpList);
                    tmpList.Clear();
                }
            }
        }

        Singleton<ShipYardInfo>.Instance.FillMineOrShieldShipsFromPos(100, tmpList);
        if (tmpList.Count > 0)
        {
            tmpList.Sort(ShipSortCompare);
            _shipCardsInfo.AddRange(tmpList);
            tmpList.Clear();
        }

        Singleton<ShipYardInfo>.Instance.FillIdleShipsFromAllBase(tmpList);
        if (tmpList.Count > 0)
        {
            tmpList.Sort(ShipSortCompare);
            _shipCardsInfo.AddRange(tmpList);
            tmpList.Clear();
        }
        ListPool<P_ShipInfo>.Release(tmpList);

        // Looks up the selected ship; break keeps the first match, and _index stays 0 when the
        // ship is in none of the groups.
        var currentShipId = _shipTabs.GetCurrentSpId();
        _index = 0;
        for (int i = 0; i < _shipCardsInfo.Count; i++)
        {
            if (_shipCardsInfo[i].ship_id == currentShipId)
            {
                _index = i;
                break;
            }
        }

        _listShip.RefreshAndJumpTo(_shipCardsInfo.Count, _index, true, false);
    }

    /// <summary>
    /// Sort keys in order: team_id ascending, then matrix presence, type ascending, qua descending,
    /// ship score descending, and ship_id descending as the last key.
    /// </summary>
    int ShipSortCompare(P_ShipInfo a, P_ShipInfo b)
    {
        if (a.team_id != b.team_id)
        {
            return a.team_id - b.team_id;
        }

        // aNoMatrix and bNoMatrix are 0 for a ship with a matrix and 1 without one.
        var aNoMatrix = Singleton<ParticleMInfo>.Instance.GetParticleMByShipId(a.ship_id, true) != null ? 0 : 1;
        var bNoMatrix = Singleton<ParticleMInfo>.Instance.GetParticleMByShipId(b.ship_id, true) != null ? 0 : 1;
        if (aNoMatrix != bNoMatrix)
        {
            // bNoMatrix - aNoMatrix returns a positive value when only a has a matrix, so a sorts after b. The
            // result follows this line as it stands.
            return bNoMatrix - aNoMatrix;
        }

        if (a.type != b.type)
        {
            return a.type - b.type;
        }

        if (a.qua != b.qua)
        {
            return b.qua - a.qua;
        }

        var eqScoreA = Cfg.Ship.GetShipScore(a.ship_id);
        var eqScoreB = Cfg.Ship.GetShipScore(b.ship_id);
        if (eqScoreA != eqScoreB)
        {
            return eqScoreB - eqScoreA;
        }

        return b.ship_id - a.ship_id;
    }

    /// <summary>
    /// Values below 3 are mirrored to 3 - seq_battle and larger values are kept, then sorted
    /// ascending. Seq 2 maps to 1 and seq 1 maps to 2, so they come first; 0 and 3 both map to 3
    /// and tie; 4 comes after them.
    /// </summary>
    int MainShipSortCompare(P_ShipInfo a, P_ShipInfo b)
    {
        int seq_batt_a = a.seq_battle < 3 ? (3 - a.seq_battle) : a.seq_battle;
        int seq_batt_b = b.seq_battle < 3 ? (3 - b.seq_battle) : b.seq_battle;
        return seq_batt_a - seq_batt_b;
    }

    /// <summary>
    /// The lock overlay depends on all matrices, equipped ones included, while the bag list keeps
    /// only those with ship_id 0.
    /// </summary>
    void AddParticleMList()
    {
        var _particles = Singleton<ParticleMInfo>.Instance.GetParticleList();
        if (_particles.Count == 0)
        {
            _locked.SetActive(true);
        }
        else
        {
            _locked.SetActive(false);
        }


        _particleMInfoList.Clear();
        for (int i = 0, len = _particles.Count; i < len; i++)
        {
            if (_particles[i].ship_id == 0)
            {
                _particleMInfoList.Add(_particles[i]);
            }
        }


        // Bag order: more HighLvAttrCount first, then higher MainAttrId, then higher quality, with
        // id ascending as the last key.
        _particleMInfoList.Sort((a, b) =>
        {
            int aLv = a.HighLvAttrCount;
            int bLv = b.HighLvAttrCount;
            if (aLv != bLv)
            {
                return bLv - aLv;
            }

            if (a.MainAttrId != b.MainAttrId)
            {
                return b.MainAttrId - a.MainAttrId;
            }

            int aQua = Singleton<ParticleMInfo>.Instance.GetQuaMById(a.itemid);
            int bQua = Singleton<ParticleMInfo>.Instance.GetQuaMById(b.itemid);
            if (aQua != bQua)
            {
                return bQua - aQua;
            }

            return a.id - b.id;
        });


        // Ceiling division by four columns: 9 matrices give (9+3)/4 = 3 rows and 13 give 4.
        // Mathf.Max keeps at least 3 rows, so an empty bag still shows three rows of empty slots.
        var row = (_particleMInfoList.Count + 3) / 4;
        _listParticleM.Refresh(Mathf.Max(row, 3));
    }

    /// <summary>
    /// Gets the matrix on the current ship, which can be null when the ship has none, and the
    /// chosen bag matrix by newPid, then shows both in the detail panel.
    /// </summary>
    void ChooseParticle(int oldPid, int newPid)
    {
        var sp = _shipTabs.GetCurrentSpId();
        var sPm = Singleton<ParticleMInfo>.Instance.GetParticleMByShipId(sp, true);
        var mPm = Singleton<ParticleMInfo>.Instance.GetParticleMById(newPid, false);
        _detail.gameObject.SetActive(true);
        _closeDetail.gameObject.SetActive(true);
        _detail.OnShow(sPm, mPm, sp);
    }

    /// <summary>
    /// The particleM lookup returns null for a ship with no matrix; that null goes straight to the
    /// panel.
    /// </summary>
    void RefreshParticleM(int oldShipId, int newShipId)
    {
        P_ParticleM particleM = Singleton<ParticleMInfo>.Instance.GetParticleMByShipId(newShipId, true);
        _particleM.Refresh(particleM);
    }

    /// <summary>
    /// Items are recycled while scrolling. An item that is already a registered tab is re-pointed
    /// at the new ship id, and only new items are added, so the tab count follows the item count.
    /// </summary>
    void RefreshIndexInfo(ListItem item, int index)
    {
        var info = _shipCardsInfo[index];
        var tabList = _shipTabs.GetTabList();
        ITab tab = item as ITab;
        if (tabList.Contains(tab))
        {
            tab.SpId = info.ship_id;
            _shipTabs.RefreshTab(tab);
        }
        else
        {
            _shipTabs.AddTab(tab, info.ship_id);
        }

        (item as _ParticleMShipItem).Refresh(info, _shipTabs);
    }

    /// <summary>
    /// The row gets the whole sorted list and its row index, and shares _parMTabs so a click on a
    /// matrix raises ChooseParticle.
    /// </summary>
    void RefreshParticleMIndexInfo(ListItem item, int rowIndex)
    {
        (item as _ParticleMItemRow).Refresh(rowIndex, _particleMInfoList, _parMTabs);
    }

    public void ShowTianXian()
    {
    }

    /// <summary>
    /// Redraws the visible ship items from the current list without rebuilding it.
    /// </summary>
    public void RefreshShipInfo()
    {
        _listShip.Refresh(_shipCardsInfo.Count);
    }

    /// <summary>
    /// Same row count rule as AddParticleMList, but the bag list is not re-filtered or re-sorted.
    /// </summary>
    public void RefreshParticleMInfo()
    {
        var row = (_particleMInfoList.Count + 3) / 4;
        _listParticleM.Refresh(Mathf.Max(row, 3));
    }

    protected override void OnClose()
    {
        Singleton<ParticleMInfo>.Instance.SetNoneNew();
    }

    /// <summary>
    /// Wired to _btnFroward; this moves the ship view by +1, and the backward button moves it by
    /// -1.
    /// </summary>
    private void LeftArrowClick()
    {
        _listShip.MoveView(1);
    }

    private void RightArrowClick()
    {
        _listShip.MoveView(-1);
    }
}
