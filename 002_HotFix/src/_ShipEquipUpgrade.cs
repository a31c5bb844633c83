/*
 * Upgrade page inside the equipment dialog that shows one of three child panels: a forge view, an
 * enhancement-section chooser, or a free page with a notice. OnShow stores the target equipment or
 * empty slot and calls Refresh, which the dialog's resource and item updates also rerun. The panel
 * chosen depends on whether equipment exists, whether it is at maximum quality and whether an
 * upgrade-condition message comes back.
 */
using UnityEngine;
using UnityEngine.UI;

public class _ShipEquipUpgrade : JDBehaviour
{
    private GameObject _freePage;
    private Text _notice;

    private _ShipEquipForgeView2 _shipEquipForge;
    private _ChooseEnhanceSect _chooseEnhanceSect;

    private P_ShipEquip _equip;
    private int _shipId;
    private int _slot;

    private Dialog _dia;

    private cfg_equip _nextEquip;

    public override void Awake()
    {
        base.Awake();
        _shipEquipForge = UguiExtension.Find<GameObject>(transform, "UpgradeView", true).AddBehaviour<_ShipEquipForgeView2>();
        _chooseEnhanceSect = UguiExtension.Find<GameObject>(transform, "EnhanceChooseView", true).AddBehaviour<_ChooseEnhanceSect>();
        _freePage = UguiExtension.Find<GameObject>(transform, "FreePage", true);
        _notice = UguiExtension.Find<Text>(transform, "FreePage/Text_note", true);
    }

    public void OnResInfoUpdate()
    {
        Refresh();
    }

    public void OnPlayerItemUpdate()
    {
        Refresh();
    }

    public void OnShow(EquipType type, int shipId, int slot, Dialog dia)
    {
        _equip = null;

        _shipId = shipId;
        _slot = slot;
        // For an empty slot, the forge view targets Cfg.Equip.GetEquipData(type, 1). _nextEquip is
        // read only while _equip is null.
        _nextEquip = Cfg.Equip.GetEquipData(type, 1);
        _dia = dia;
        Refresh();
    }

    public void OnShow(P_ShipEquip equip, Dialog dia)
    {
        _equip = equip;
        _shipId = _equip.uship_id;
        _slot = _equip.uship_slot;
        _dia = dia;

        // Any enhancement choice held from earlier is cleared before refreshing for this
        // equipment.
        Singleton<ShipEquipEnhanceInfo>.Instance.ClearEnhanceTemp();
        Refresh();
    }

    private void Refresh()
    {
        // Empty slot: show the build form of the forge view and skip the condition checks.
        if (_equip == null)
        {
            RefreshForgeView(_nextEquip, _shipId, _slot);
            return;
        }
        // At maximum quality, a passing condition check registers the equipment with the enhance
        // info and moves to section choice. Below maximum, it targets the next config for the same
        // e_id and model. In either case a non-empty message shows the free page instead.
        if (Cfg.Equip.GetEquipQua(_equip.id) == Cfg.Equip.MaxEquipQua)
        {
            string s = Singleton<ShipEquipInfo>.Instance.UpgradeConditionFailMsg(_equip.id, _equip.hid);
            if (string.IsNullOrEmpty(s))
            {
                Singleton<ShipEquipEnhanceInfo>.Instance.SetLvUpEquip(_equip);
                RefreshEnhanceChooseView();
            }
            else
            {
                RefreshEmptyView(s);
            }
        }
        else
        {
            string s = Singleton<ShipEquipInfo>.Instance.UpgradeConditionFailMsg(_equip.id, _equip.hid);
            if (string.IsNullOrEmpty(s))
            {
                cfg_equip next = Cfg.Equip.GetNextEquipData(_equip.e_id, _equip.model);
                RefreshForgeView(next, _shipId, _slot);
            }
            else
            {
                RefreshEmptyView(s);
            }
        }
    }

    /// <summary>
    /// 刷新空界面
    /// </summary>
    private void RefreshEmptyView(string notice)
    {
        _chooseEnhanceSect.gameObject.SetActive(false);
        _shipEquipForge.gameObject.SetActive(false);
        _freePage.SetActive(true);
        _notice.text = notice;
    }

    /// <summary>
    /// 刷新普通强化界面
    /// </summary>
    private void RefreshForgeView(cfg_equip e, int shipId, int slot)
    {
        _shipEquipForge.RefreshNormal(_dia, _equip, e.id, shipId, slot);
        _chooseEnhanceSect.gameObject.SetActive(false);
        _shipEquipForge.gameObject.SetActive(true);
        _freePage.SetActive(false);
    }

    public void RefreshEnhanceChooseView()
    {
        _freePage.SetActive(false);
        // With no stored section for this equipment, the chooser is shown. Once a section exists,
        // for instance after ShipEquipEnhanceSectChoosed reruns this, the forge view switches to
        // enhancement mode.
        cfg_equip_enhance enhance = Singleton<ShipEquipEnhanceInfo>.Instance.GetEnhancSectByEquip(_equip);
        if (enhance == null)
        {
            _chooseEnhanceSect.gameObject.SetActive(true);
            _chooseEnhanceSect.Refresh(_equip);
            _shipEquipForge.gameObject.SetActive(false);
        }
        else
        {
            _chooseEnhanceSect.gameObject.SetActive(false);
            _shipEquipForge.RefreshEnchance(_dia, _equip, enhance);
            _shipEquipForge.gameObject.SetActive(true);
        }
    }
}
