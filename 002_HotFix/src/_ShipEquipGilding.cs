/*
 * Hosts two plating pages, random and precise, behind two tab buttons, showing one page and
 * closing the other. The precise tab is enabled only once the equipment has a plating, and the
 * selected tab is kept across OnShow calls. While the upgrade dialog is open, an UpdateGilding
 * event reloads the equipment and re-shows the current tab.
 */
using UnityEngine;
using UnityEngine.UI;

public class _ShipEquipGilding : JDBehaviour
{
    private Button _btnRandomGilding;
    private Button _btnAccurateGilding;
    /// <summary>
    /// Slot 0 holds the random tab's starting sprite, slot 1 the precise tab's; SwitchTab gives the
    /// selected tab slot 0, so the prefab's starting look treats tab 0 as selected.
    /// </summary>
    private Sprite[] _tabBtnSprite = new Sprite[2];

    private _ShipEquipRandomGilding _pageRandomGilding;
    private _ShipEquipAccurateGilding _pageAccurateGilding;

    private Dialog _dlg;
    private P_ShipEquip _equipInfo;
    /// <summary>
    /// Kept between OnShow calls so reopening returns to the last tab unless plating resets it.
    /// </summary>
    private int _tabIndex;

    public override void Awake()
    {
        _btnAccurateGilding = transform.Find<Button>("Menu/TabBtn2");
        _btnRandomGilding = transform.Find<Button>("Menu/TabBtn1");
        _pageRandomGilding = transform.Find("01").gameObject.AddBehaviour<_ShipEquipRandomGilding>();
        _pageAccurateGilding = transform.Find("02").gameObject.AddBehaviour<_ShipEquipAccurateGilding>();
        _tabBtnSprite[0] = _btnRandomGilding.image.sprite;
        _tabBtnSprite[1] = _btnAccurateGilding.image.sprite;

        InitButtons();
        InitEvents();
    }

    private void InitButtons()
    {
        _btnAccurateGilding.onClick.AddListener(() =>
        {
            SwitchTab(1);
        });
        _btnRandomGilding.onClick.AddListener(() =>
        {
            SwitchTab(0);
        });
    }

    private void InitEvents()
    {
        // Ignored unless the upgrade dialog is shown; otherwise re-fetches the equipment by the
        // stored ue_id and refreshes.
        EventCenter.Instance.UpdateGilding.AddListener(ue_id =>
        {
            if (!DialogManager.IsDialogShown<_D_ShipEquipUpgrade>())
            {
                return;
            }
            OnShow(Singleton<ShipEquipInfo>.Instance.GetShipEquipByUeId(_equipInfo.ue_id), _dlg);
        });
    }

    private void SwitchTab(int index)
    {
        _tabIndex = index;
        _btnRandomGilding.image.sprite = _tabBtnSprite[index];
        // For example, index 1 gives the random button sprite 1 and the precise button sprite 0.
        _btnAccurateGilding.image.sprite = _tabBtnSprite[index > 0 ? 0 : 1];
        if (index == 0)
        {
            _pageRandomGilding.OnShow(_equipInfo, _dlg);
            _pageAccurateGilding.OnClose();
        }
        else
        {
            _pageAccurateGilding.OnShow(_equipInfo, _dlg);
            _pageRandomGilding.OnClose();
        }
    }

    /// <summary>
    /// Plating_id 0 means no plating yet: the precise tab is disabled and the view forced to tab 0.
    /// </summary>
    public void OnShow(P_ShipEquip equip, Dialog dlg)
    {
        _dlg = dlg;
        _equipInfo = equip;
        _btnAccurateGilding.interactable = equip.plating_id > 0;
        if (equip.plating_id == 0)
        {
            _tabIndex = 0;
        }
        SwitchTab(_tabIndex);
    }

    /// <summary>
    /// Refreshes only the page of the current tab.
    /// </summary>
    public void UpdateEquip()
    {
        if (_tabIndex == 0)
        {
            _pageRandomGilding.UpdateEquip();
        }
        else
        {
            _pageAccurateGilding.UpdateEquip();
        }
    }

}
