/*
 * Runs the four-tab bag dialog over one shared ScrollRect, where each tab has its own content
 * root, ListView and open effect. Lists are rebuilt lazily: events mark tabs dirty in _tabsDirty,
 * and RefreshTab rebuilds a tab only while its flag is set, either at once for the shown tab or
 * when OnTabSwitch reaches another tab. Tabs 0 and 1 list bag items, tab 2 free ship equipment and
 * tab 3 other items, with the last two padded to whole rows of four. A per-second tick refreshes
 * timed items on the shown tab, and the lock and resolve buttons depend on player level and office
 * rank.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class _D_Bag : DialogWithTabs
{
    private ScrollRect _scrollRect;

    private Transform[] _listItemModels;

    private RectTransform[] _listContents;

    private Button[] _tabBtns;

    private ListView[] _list;

    private _OpenlistEffect[] _openlistEffects;

    /// <summary>
    /// One flag per tab index. A set flag means that tab's ListView is stale and RefreshTab may
    /// rebuild it.
    /// </summary>
    private bool[] _tabsDirty;

    private Button _lock;

    private Button _btnResolve;

    private GameObject _redPoint;

    private const int numCol = 4;

    private const int SaveLockOpenLv = 60;

    private _BagItem3 item;

    private GameObject _redMind;

    private bool _hasOpenShipPartsTab;

    private const int UnLockResolveBtn_Lv = 7;

    private const int UnLockResolveFunction_Lv = 9;
    protected override void InitRef()
    {
        this._lock = UguiExtension.Find<Button>(this.transform, "CloseBtn/Btn_Lock", true);
        this._btnResolve = UguiExtension.Find<Button>(this.transform, "CloseBtn/Btn_Resolve", true);
        this._redPoint = this.transform.Find("CloseBtn/Btn_Lock/RedPoint").gameObject;
        this._redMind = UguiExtension.Find<GameObject>(this.transform, "Btn_Tap/Btn_01/Remind", true);
        this._scrollRect = UguiExtension.Find<ScrollRect>(this.transform, "Tap_T1/Scroll_root", true);
        string contentsPath = "Tap_T1/Scroll_root/Viewport/ContentsAll";
        this._tabBtns = new Button[4];
        this._listItemModels = new Transform[4];
        this._listContents = new RectTransform[4];
        this._openlistEffects = new _OpenlistEffect[4];
        // Content roots, item templates and tab buttons are looked up by index, so Content_i and
        // Btn_0i belong to the same tab. Tabs 2 and 3 get an open-effect speed of 0.01, the others
        // 0.04.
        for (int i = 0; i < 4; i++)
        {
            this._listContents[i] = UguiExtension.Find<RectTransform>(this.transform, contentsPath + "/Content_" + i, true);
            this._listItemModels[i] = UguiExtension.Find<Transform>(this.transform, contentsPath + "/Content_" + i + "/List_01", true);
            this._tabBtns[i] = UguiExtension.Find<Button>(this.transform, "Btn_Tap/Btn_0" + i, true);
            float speed;
            if (i == 2 || i == 3)
            {
                speed = 0.01f;
            }
            else
            {
                speed = 0.04f;
            }
            this._openlistEffects[i] = new _OpenlistEffect(this._listContents[i], speed);
        }
        // All tabs start dirty, so the first visit to each one builds its list.
        this._tabsDirty = new bool[]
        {
            true,
            true,
            true,
            true
        };
    }

    protected override void OnCreate()
    {
        this.helpType = HelpType.Bag;
        base.OnCreate();
        // The item type at each index must match what RefreshTab adds for that BagTab value:
        // _BagItem3 for indices 0 and 1, _BagItem2 for 2 and _BagItem1 for 3.
        this._list = new ListView[]
        {
            ListView.Create<_BagItem3>(this._scrollRect, this._listContents[0], this._listItemModels[0].gameObject),
            ListView.Create<_BagItem3>(this._scrollRect, this._listContents[1], this._listItemModels[1].gameObject),
            ListView.Create<_BagItem2>(this._scrollRect, this._listContents[2], this._listItemModels[2].gameObject),
            ListView.Create<_BagItem1>(this._scrollRect, this._listContents[3], this._listItemModels[3].gameObject)
        };
        for (int i = 0; i < this._tabBtns.Length; i++)
        {
            // Tabs are registered in button order, so tab index i pairs button i with content i.
            this.RegisterTab(this._listContents[i].gameObject.AddBehaviour<TabViewBase>(), this._tabBtns[i]);
        }
        this.InitListener();
    }

    protected override void OnTabSwitch(int oldTabIndex, int newTabIndex)
    {
        // The single ScrollRect is pointed at the new tab's content and scrolled to the top before
        // the list is shown.
        this._scrollRect.verticalNormalizedPosition = 1f;
        this._scrollRect.content = this._listContents[newTabIndex];
        this._openlistEffects[newTabIndex].StartEff();
        // A clean tab keeps its existing items; only a stale one is rebuilt.
        if (this._tabsDirty[newTabIndex])
        {
            this.RefreshTab((BagTab)newTabIndex, true);
            this._tabsDirty[newTabIndex] = false;
        }
        this.RefreshResolveButton((BagTab)newTabIndex);
    }

    private void InitListener()
    {
        // Item changes mark tabs 0, 1 and 3 dirty and leave the equipment tab alone. Only the
        // shown tab is rebuilt now, and if that tab was not marked, RefreshTab returns at once.
        EventCenter.Instance.UpdatePlayerItem.AddListener(delegate
        {
            this._tabsDirty[0] = true;
            this._tabsDirty[1] = true;
            this._tabsDirty[3] = true;
            if (this.IsShowing)
            {
                int currentTabIndex = this.TabHelper.CurrentTabIndex;
                this.RefreshTab((BagTab)currentTabIndex, false);
            }
        });
        EventCenter.Instance.FreeEquipChange.AddListener(delegate
        {
            this._tabsDirty[2] = true;
            if (this.IsShowing)
            {
                int currentTabIndex = this.TabHelper.CurrentTabIndex;
                this.RefreshTab((BagTab)currentTabIndex, false);
            }
        });
        this.AddTimePassSecondEvent(new Action<long>(this.RefreshTs));
        EventCenter.Instance.SaveLockChange.AddListener(new Action(this.SetSaveLock));
        this._lock.onClick.AddListener(delegate
        {
            if (Singleton<SaveLockInfo>.Instance.Info.IsResetting())
            {
                DialogManager.Show<_D_SaveLockForceReset>().OnShow();
                return;
            }
            DialogManager.Show<_D_SaveLock>().OnShow();
        });
        this._btnResolve.gameObject.SetActive(false);
        this._btnResolve.onClick.AddListener(delegate
        {
            // Tab 2 opens batch breakdown in mode 0 only at office level 9 or above, and shows an
            // alert below that. Tab 3 opens mode 1 with no level check.
            if (this.TabHelper.CurrentTabIndex == 2)
            {
                if (Singleton<PlayerInfo>.Instance.Info.uoffice_lv < 9)
                {
                    Alert.Ok(Lang.Get("军衔提升至少尉后可以使用批量拆解功能"), null);
                }
                else
                {
                    DialogManager.Show<_D_Top_ItemBreak>().OnShow(0);
                }
            }
            else
            {
                if (this.TabHelper.CurrentTabIndex == 3)
                {
                    DialogManager.Show<_D_Top_ItemBreak>().OnShow(1);
                }
            }
        });
        // Unlike the other handlers, this one rebuilds the parts tab even when the dialog is
        // hidden.
        EventCenter.Instance.ShipStarLvChanged.AddListener(delegate
        {
            this._tabsDirty[1] = true;
            this.RefreshTab(BagTab.Parts, false);
        });
    }

    public void OnShow(int tab = 0)
    {
        this.SwitchTab(tab);
        // This refresh does nothing when the tab is already clean; the effect and scroll reset
        // below run either way.
        this.RefreshTab((BagTab)tab, false);
        this._openlistEffects[tab].StartEff();
        this._scrollRect.verticalNormalizedPosition = 1f;
        this.SetSaveLock();
        this.RefreshShipButtonRedMind();
    }

    private void SetSaveLock()
    {
        // The lock button appears from player level 60 (SaveLockOpenLv), and its red point follows
        // SaveLockInfo.
        this._lock.gameObject.SetActive(Singleton<PlayerInfo>.Instance.Info.ulevel >= 60);
        this._redPoint.SetActive(Singleton<SaveLockInfo>.Instance.HaveRedPoint());
    }

    private void RefreshResolveButton(BagTab tab)
    {
        // The resolve button shows on the equipment tab from office level 7, so at levels 7 and 8
        // it is visible but a click only shows the rank alert. On the other-items tab it always
        // shows.
        if (Singleton<PlayerInfo>.Instance.Info.uoffice_lv >= 7 && tab == BagTab.Equip)
        {
            this._btnResolve.gameObject.SetActive(true);
            return;
        }
        if (tab == BagTab.Other)
        {
            this._btnResolve.gameObject.SetActive(true);
            return;
        }
        if (this._btnResolve.gameObject.activeSelf)
        {
            this._btnResolve.gameObject.SetActive(false);
        }
    }
    private void RefreshShipButtonRedMind()
    {
        this.SetShipButtonRedMind(false);
        // The mark needs both the BagInfo flag and a stale tab 1. When RefreshTab calls this while
        // rebuilding index 1, that tab's flag was just cleared, so the mark is hidden. The main
        // menu's bag red point gets the same value.
        bool showRed = Singleton<BagInfo>.Instance.Tab1BtnShowRed && this._tabsDirty[1];
        this.SetShipButtonRedMind(showRed);
        _MainMenu.Instance.RefreshBagRedPoint(showRed);
    }

    private void SetShipButtonRedMind(bool isShow)
    {
        if (this._redMind.activeSelf != isShow)
        {
            this._redMind.SetActive(isShow);
        }
    }
    private bool IsInsertItem(P_ItemInBag item, BagTab tab)
    {
        if (tab != BagTab.Parts)
        {
            return false;
        }
        return this.CanUnlockTheShipByShpParts(item);
    }
    private bool CanUnlockTheShipByShpParts(P_ItemInBag item)
    {
        // TryGetValue leaves shipId at 0 for items with no ship, which returns false, and an
        // already owned ship also returns false. Otherwise the result is true when the item holds
        // at least the ship's itemno, e.g. 30 parts against itemno 30.
        int shipId;
        Cfg.Ship.ItemRefShip.TryGetValue(item.itemid, out shipId);
        if (shipId == 0)
        {
            return false;
        }
        if (Uinfo.Instance.ShipYard.HasShip(shipId))
        {
            return false;
        }
        int itemno = Cfg.Ship.GetPlayerShipData(shipId).itemno;
        return item.count >= itemno;
    }

    private void RefreshTs(long nowTs)
    {
        if (!this.IsShowing)
        {
            return;
        }
        int currentTabIndex = this.TabHelper.CurrentTabIndex;
        if (currentTabIndex < 0 || currentTabIndex > 3)
        {
            throw new Exception("index should in [0,3]");
        }
        ListView listView = this._list[currentTabIndex];
        // Only _BagItem3 entries, used on tabs 0 and 1, get the per-second update; other item
        // types fail the cast and are skipped.
        for (int i = 0; i < listView._listItems.Count; i++)
        {
            _BagItem3 _BagItem = listView._listItems[i] as _BagItem3;
            if (_BagItem != null)
            {
                _BagItem.RefreshTs(nowTs);
            }
        }
    }

    private void RefreshTab(BagTab tab, bool showEffect)
    {
        int tabIndex = (int)tab;
        if (tabIndex < 0 || tabIndex > 3)
        {
            throw new Exception("index should in [0,3]");
        }
        if (!this._tabsDirty[tabIndex])
        {
            return;
        }
        this._tabsDirty[tabIndex] = false;
        
        ListView listView = this._list[tabIndex];
        listView.Clear();
        if (tab == BagTab.Tab1 || tab == BagTab.Parts)
        {
            this.RefreshShipButtonRedMind();
            List<P_ItemInBag> listByTab = Uinfo.Instance.Bag.GetListByTab(tab);
            if (tab == BagTab.Parts)
            {
                listByTab.Sort(new Comparison<P_ItemInBag>(this.ComparePriority));
            }
            else
            {
                // Ascending by configured item sequence; the int difference is returned, so a very
                // large gap could overflow and flip the order.
                listByTab.Sort((P_ItemInBag a, P_ItemInBag b) => Cfg.Item.GetItemSeq(a.itemid) - Cfg.Item.GetItemSeq(b.itemid));
            }
            for (int i = 0; i < listByTab.Count; i++)
            {
                // Entries whose count in BagInfo is 0 get no slot.
                if (Singleton<BagInfo>.Instance.GetItemCount(listByTab[i].itemid) != 0L)
                {
                    this.item = _list[tabIndex].AddItem<_BagItem3>();
                    this.item.Refresh(listByTab[i].itemid, listByTab[i].count);
                }
            }
        }
        if (tab == BagTab.Equip)
        {
            List<P_ShipEquip> freeEquips = Singleton<ShipEquipInfo>.Instance.GetFreeEquips();
            // Sorts enhanced equipment first, then higher enhance level, then lower sect id, then
            // higher model, then lower id.
            freeEquips.Sort((P_ShipEquip a, P_ShipEquip b) => {
                int enhancedDiff = (Cfg.EquipEnhance.IsEquipEnhanced(a.hid) ? 0 : 1) - (Cfg.EquipEnhance.IsEquipEnhanced(b.hid) ? 0 : 1);
                if (enhancedDiff != 0)
                {
                    return enhancedDiff;
                }
                int enhanceLvDiff= Cfg.EquipEnhance.GetEnhanceLv(a.hid) - Cfg.EquipEnhance.GetEnhanceLv(b.hid);
                if (enhanceLvDiff != 0)
                {
                    return -enhanceLvDiff;
                }
                int sectIdDiff= Cfg.EquipEnhance.GetEquipSectIdByHid(a.hid) - Cfg.EquipEnhance.GetEquipSectIdByHid(b.hid);
                if (sectIdDiff != 0)
                {
                    return sectIdDiff;
                }
                int modelDiff = a.model - b.model;
                if (modelDiff != 0)
                {
                    return -modelDiff;
                }
                return a.id - b.id;
            });
            int equipSlotCount;
            if (freeEquips.Count == 0)
            {
                equipSlotCount = 4;
            }
            else
            {
                // + binds tighter than <<, so this rounds up to whole rows of four. For example, 5
                // items give ((5-1)/4+1)<<2 = 8 slots and 8 items also give 8. The slots beyond
                // the item count are filled with empty items below.
                equipSlotCount = (freeEquips.Count - 1) / 4 + 1 << 2;
            }
            int j;
            for (j = 0; j < freeEquips.Count; j++)
            {
                listView.AddItem<_BagItem2>().Refresh(freeEquips[j]);
            }
            while (j < equipSlotCount)
            {
                listView.AddItem<_BagItem2>().Refresh();
                j++;
            }
        }
        if (tab == BagTab.Other)
        {
            // Uses the same sequence ordering as tab 1 and the same row-of-four padding as the
            // equipment tab, with _BagItem1 entries.
            List<P_ItemInBag> listByTab2 = Uinfo.Instance.Bag.GetListByTab(tab);
            listByTab2.Sort((P_ItemInBag a, P_ItemInBag b) => Cfg.Item.GetItemSeq(a.itemid) - Cfg.Item.GetItemSeq(b.itemid));
            int otherSlotCount;
            if (listByTab2.Count == 0)
            {
                otherSlotCount = 4;
            }
            else
            {
                otherSlotCount = (listByTab2.Count - 1) / 4 + 1 << 2;
            }
            int j;
            for (j = 0; j < listByTab2.Count; j++)
            {
                listView.AddItem<_BagItem1>().Refresh(listByTab2[j]);
            }
            while (j < otherSlotCount)
            {
                listView.AddItem<_BagItem1>().Refresh();
                j++;
            }
        }
        if (showEffect)
        {
            this._openlistEffects[tabIndex].StartEff();
        }
    }

    private int ComparePriority(P_ItemInBag x, P_ItemInBag y)
    {
        // Parts that can unlock a ship sort first, then parts whose ship can be upgraded, then
        // higher item quality. A part with no ship entry passes shipId 0 to CanUpgradeShipModel.
        bool yCanUnlock = this.CanUnlockTheShipByShpParts(y);
        bool xCanUnlock = this.CanUnlockTheShipByShpParts(x);
        if (xCanUnlock != yCanUnlock)
        {
            if (!xCanUnlock)
            {
                return 1;
            }
            return -1;
        }
        int shipId;
        Cfg.Ship.ItemRefShip.TryGetValue(x.itemid, out shipId);
        int shipId2;
        Cfg.Ship.ItemRefShip.TryGetValue(y.itemid, out shipId2);
        bool xCanUpgrade = Singleton<ShipYardInfo>.Instance.CanUpgradeShipModel(shipId, null);
        bool yCanUpgrade = Singleton<ShipYardInfo>.Instance.CanUpgradeShipModel(shipId2, null);
        if (xCanUpgrade != yCanUpgrade)
        {
            if (!xCanUpgrade)
            {
                return 1;
            }
            return -1;
        }
        else
        {
            return Cfg.Item.GetItemQua(y.itemid) - Cfg.Item.GetItemQua(x.itemid);
        }
    }
    public override bool IsFullScreen()
    {
        return true;
    }
}
