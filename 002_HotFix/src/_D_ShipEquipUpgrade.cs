/*
 * Dialog with three pages for one ship equipment slot: upgrade or build, replace, and gilding,
 * switched through a TabBtnHelper. Callers open it with one of two OnShow overloads, one for an
 * empty slot (type, ship, slot) and one for an existing P_ShipEquip. Each overload stores the
 * target, refreshes the tab markers and label, sets the gilding tab's visibility, picks a starting
 * tab and passes it to Finish. Tab switches reported by the helper land in OnViewSwitch, which
 * activates and fills one page. Handlers registered in OnCreate forward changes only while the
 * dialog is showing, and only to the page currently selected.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class _D_ShipEquipUpgrade : Dialog
{
    private TabBtnHelper _btnTabs;
    private UpgradeTabBtn _upgradeTabBtn;
    private ReplaceTabBtn _replaceTabBtn;
    private GildingTabBtn _gildingTabBtn;

    private _ShipEquipUpgrade _upgradeView;
    private _ShipEquipReplace _replaceView;
    private _ShipEquipGilding _gildingView;

    public const int UpgradeView = 0;
    public const int ReplaceView = 1;
    public const int GildingView = 2;

    private P_ShipEquip _equip;
    private int _shipId;
    private int _slot;
    private EquipType _equipType;

    private Button _close;

    /// <summary>
    /// Last tab reported through OnViewSwitch. It starts at UpgradeView and is reused as the
    /// default when existing equipment is shown again.
    /// </summary>
    private int _recordTabIndex = 0;

    protected override void InitRef()
    {
        _btnTabs = new TabBtnHelper();
        _upgradeTabBtn = Find<GameObject>("ShipEquipUpgrade/Btn_Tap/Btn_Tab1").AddBehaviour<UpgradeTabBtn>();
        _replaceTabBtn = Find<GameObject>("ShipEquipUpgrade/Btn_Tap/Btn_Tab2").AddBehaviour<ReplaceTabBtn>();
        _gildingTabBtn = Find<GameObject>("ShipEquipUpgrade/Btn_Tap/Btn_Tab3").AddBehaviour<GildingTabBtn>();

        _upgradeView = Find<GameObject>("ShipEquipUpgrade/Main1").AddBehaviour<_ShipEquipUpgrade>();
        _replaceView = Find<GameObject>("ShipEquipUpgrade/Main2").AddBehaviour<_ShipEquipReplace>();
        _gildingView = Find<GameObject>("ShipEquipUpgrade/Main3").AddBehaviour<_ShipEquipGilding>();

        _close = Find<Button>("ShipEquipUpgrade/Bg/Close_Button");

        // The constants passed here are the ids later compared with GetCurrentSpId and with the
        // tab values in OnViewSwitch.
        _btnTabs.RegistTabBtn(_upgradeTabBtn, UpgradeView);
        _btnTabs.RegistTabBtn(_replaceTabBtn, ReplaceView);
        _btnTabs.RegistTabBtn(_gildingTabBtn, GildingView);

        _btnTabs.OnTabSwitch += OnViewSwitch;
    }

    public override bool IsFullScreen()
    {
        return false;
    }

    protected override void OnCreate()
    {
        // Item updates use the buffered registration and the rest are plain events. Each handler
        // checks IsShowing and the current tab itself.
        AddEvent(EventCenter.Instance.ShipEquipEnhanceSectChoosed, RefreshEnhanceChooseView);
        AddBufferedEvent(EventCenter.Instance.UpdatePlayerItem, OnPlayerItemUpdate);
        AddEvent(EventCenter.Instance.UpdateResInfo, OnResInfoUpdate);
        AddEvent(EventCenter.Instance.FreeEquipChange, RefreshEquipList);
        AddEvent(EventCenter.Instance.EquipUpgrade, OnEquipUpgrade);
        AddEvent<int>(EventCenter.Instance.UpdateGilding, OnGildingUpdate);
        _close.onClick.AddListener(Close);
    }

    public void OnShow(EquipType type, int shipId, int slot, int tab = -1)
    {
        _equipType = type;
        _shipId = shipId;
        _slot = slot;
        // A null _equip marks empty-slot mode, which the red points, tab text and upgrade view all
        // branch on.
        _equip = null;

        RefreshRedPoint();
        RefreshTabBtnText();
        // Because _equip was just set to null, this expression is false, so the gilding tab is
        // hidden on the empty-slot path.
        _gildingTabBtn.gameObject.SetActive(Cfg.IconOpen.IsUnlock(IconTag.ButtonGilding) && _equip != null && _equip.qua >= 5);
        // With no tab requested, an empty slot opens on Replace if free equipment of this type
        // exists. Otherwise it opens on Upgrade, which then shows the build form.
        if (tab == -1)
        {
            if (Singleton<ShipEquipInfo>.Instance.HaveFreeEquip(_equipType))
            {
                tab = ReplaceView;
            }
            else
            {
                tab = UpgradeView;
            }
        }

        _btnTabs.Finish(tab);
    }

    public void OnShow(P_ShipEquip equip, int tab = -1)
    {
        _equip = equip;
        _shipId = _equip.uship_id;
        _slot = _equip.uship_slot;
        _equipType = _equip.e_id;

        RefreshRedPoint();
        RefreshTabBtnText();
        // Gilding needs the icon unlock and a quality of at least 5. For example, qua 4 hides the
        // tab.
        _gildingTabBtn.gameObject.SetActive(Cfg.IconOpen.IsUnlock(IconTag.ButtonGilding) && _equip != null && _equip.qua >= 5);
        // Default tab priority: an available upgrade comes first, then a better free replacement,
        // then the last used tab.
        if (tab == -1)
        {
            if (Singleton<ShipEquipInfo>.Instance.CanUpgrade(equip))
            {
                tab = UpgradeView;
            }
            else if (Singleton<ShipEquipInfo>.Instance.HaveHigherFreeEquip(equip))
            {
                tab = ReplaceView;
            }
            else if (_gildingTabBtn.gameObject.activeSelf == false && _recordTabIndex == GildingView)
            {
                tab = UpgradeView;
            }
            else
            {
                tab = _recordTabIndex;
            }
        }

        _btnTabs.Finish(tab);
    }

    /// <summary>
    /// After an upgrade, the slot is looked up again by ship and slot rather than reusing the old
    /// _equip. The dialog closes if the slot is empty or cannot upgrade further. Otherwise it
    /// reshows with no tab, and because CanUpgrade is true the Upgrade tab is chosen.
    /// </summary>
    private void OnEquipUpgrade()
    {
        List<P_ShipEquip> list = Singleton<ShipEquipInfo>.Instance.GetShipEquip(_shipId);
        _equip = GetSlotEquip(list, _slot);
        if (_equip == null)
        {
            Close();
            return;
        }

        if (!Singleton<ShipEquipInfo>.Instance.CanUpgrade(_equip))
        {
            Close();
            return;
        }

        OnShow(_equip);
    }

    private void OnGildingUpdate(int ue_id)
    {
        if (!IsShowing)
        {
            return;
        }

        // Gilding changes refresh the marker and the page only while the gilding tab is selected.
        if (_btnTabs.GetCurrentSpId() == GildingView)
        {
            _gildingTabBtn.RefreshRedPoint(_equip);
            _gildingView.UpdateEquip();
        }
    }

    /// <summary>
    /// Linear scan that returns the first entry whose uship_slot matches, or null when none does.
    /// </summary>
    private P_ShipEquip GetSlotEquip(List<P_ShipEquip> list, int slot)
    {
        for (int i = 0; i < list.Count; i++)
        {
            if (list[i].uship_slot == slot)
            {
                return list[i];
            }
        }
        return null;
    }

    private void OnViewSwitch(int oldTab, int newTab)
    {
        // Remembered before the page is filled, so a later OnShow(equip) without a tab can return
        // here.
        _recordTabIndex = newTab;
        if (newTab == UpgradeView)
        {
            _replaceView.gameObject.SetActive(false);
            _gildingView.gameObject.SetActive(false);
            _upgradeView.gameObject.SetActive(true);
            // A null _equip means the empty-slot path, so the upgrade view gets the type, ship and
            // slot for building instead.
            if (_equip != null)
            {
                _upgradeView.OnShow(_equip, this);
            }
            else
            {
                _upgradeView.OnShow(_equipType, _shipId, _slot, this);
            }
        }
        else if (newTab == ReplaceView)
        {
            _replaceView.gameObject.SetActive(true);
            _upgradeView.gameObject.SetActive(false);
            _gildingView.gameObject.SetActive(false);
            // The replace page receives _equip even when it is null, together with the slot and
            // ship.
            _replaceView.OnShow(_equip, _slot, _shipId, this);
        }
        else if (newTab == GildingView)
        {
            _replaceView.gameObject.SetActive(false);
            _upgradeView.gameObject.SetActive(false);
            _gildingView.gameObject.SetActive(true);
            _gildingView.OnShow(_equip, this);
        }
    }

    private void OnResInfoUpdate()
    {
        if (!IsShowing)
        {
            return;
        }

        // Resource changes are forwarded only to the upgrade page; other tabs ignore them.
        if (_btnTabs.GetCurrentSpId() == UpgradeView)
        {
            _upgradeView.OnResInfoUpdate();
        }
    }

    private void OnPlayerItemUpdate()
    {
        if (!IsShowing)
        {
            return;
        }

        if (_btnTabs.GetCurrentSpId() == UpgradeView)
        {
            _upgradeView.OnPlayerItemUpdate();
        }
    }

    private void RefreshEnhanceChooseView()
    {
        if (!IsShowing)
        {
            return;
        }

        if (_btnTabs.GetCurrentSpId() == UpgradeView)
        {
            _upgradeView.RefreshEnhanceChooseView();
        }
    }

    private void RefreshEquipList()
    {
        if (!IsShowing)
        {
            return;
        }

        if (_btnTabs.GetCurrentSpId() == ReplaceView)
        {
            _replaceView.RefreshEquipList();
        }
    }

    /// <summary>
    /// Called on each OnShow so every tab marker reflects the newly stored target.
    /// </summary>
    private void RefreshRedPoint()
    {
        _upgradeTabBtn.RefreshRedPoint(_equip, _shipId, _slot);
        _replaceTabBtn.RefreshRedPoint(_equip, _equipType);
        _gildingTabBtn.RefreshRedPoint(_equip);
    }

    private void RefreshTabBtnText()
    {
        // Only the upgrade tab has a label that changes with the target.
        _upgradeTabBtn.RefreshText(_equip);
    }

    public class UpgradeTabBtn : TabBtnBase
    {
        private GameObject _redPoint;

        private Text _tabText;

        public override void Awake()
        {
            base.Awake();
            _redPoint = UguiExtension.Find<GameObject>(transform, "corner", true);
            _tabText = UguiExtension.Find<Text>(transform, "Text", true);
        }

        /// <summary>
        /// With equipment, the marker shows whether it can upgrade. For an empty slot, it asks
        /// CanBuildWhite for this ship and slot.
        /// </summary>
        public void RefreshRedPoint(P_ShipEquip equip, int shipId, int slot)
        {
            if (equip != null)
            {
                bool show = Singleton<ShipEquipInfo>.Instance.CanUpgrade(equip);
                _redPoint.SetActive(show);
            }
            else
            {
                bool show = Singleton<ShipEquipInfo>.Instance.CanBuildWhite(shipId, slot);
                _redPoint.SetActive(show);
            }
        }

        public override void Select()
        {
            transform.GetComponentInChildren<Text>().color = Color.white;
            GetButton().image.sprite = JDResources.Load<Sprite>("Button/btn_12");
        }

        public override void Unselect()
        {
            transform.GetComponentInChildren<Text>().color = new Color(0.49411765f, 0.8980392f, 1);
            GetButton().image.sprite = JDResources.Load<Sprite>("Button/btn_13");
        }

        public void RefreshText(P_ShipEquip equip)
        {
            // An empty slot gets the build label, and existing equipment gets the upgrade label.
            if (equip == null)
            {
                _tabText.text = Lang.Get("打造");
            }
            else
            {
                _tabText.text = Lang.Get("升级");
            }
        }
    }

    public class ReplaceTabBtn : TabBtnBase
    {
        private GameObject _redPoint;

        public override void Awake()
        {
            base.Awake();
            _redPoint = UguiExtension.Find<GameObject>(transform, "corner", true);
        }

        /// <summary>
        /// With equipment, the marker shows when a higher free equipment exists. For an empty slot,
        /// it shows when any free equipment of the type exists.
        /// </summary>
        public void RefreshRedPoint(P_ShipEquip equip, EquipType equipType)
        {
            if (equip != null)
            {
                bool show = Singleton<ShipEquipInfo>.Instance.HaveHigherFreeEquip(equip);
                _redPoint.SetActive(show);
            }
            else
            {
                bool show = Singleton<ShipEquipInfo>.Instance.HaveFreeEquip(equipType);
                _redPoint.SetActive(show);
            }
        }

        public override void Select()
        {
            transform.GetComponentInChildren<Text>().color = Color.white;
            GetButton().image.sprite = JDResources.Load<Sprite>("Button/btn_12");
        }

        public override void Unselect()
        {
            transform.GetComponentInChildren<Text>().color = new Color(0.49411765f, 0.8980392f, 1);
            GetButton().image.sprite = JDResources.Load<Sprite>("Button/btn_13");
        }
    }
}
