/*
 * Runs a full-screen dialog with two tabs: a draw tab and a level-up tab, each with its own
 * button. InitRef finds the buttons and the red-point object and attaches the tab behaviours.
 * OnCreate then registers those behaviours, so it depends on InitRef having set them. OnShow picks
 * the starting tab from the draw shop state, sets which buttons are visible, titles the draw
 * button from display config, and may open an unlock dialog. Event listeners keep the red point,
 * the level-up button and the upgrade prompt current, but only while the dialog is showing.
 */
using UnityEngine;
using UnityEngine.UI;

public class _D_RemainsDraw : DialogWithTabs
{
    Button _btnTab1;
    Text _btnText;
    Button _btnTab2;
    _RemainDrawTab _tab1;
    _RemainsLvUp2 _tab2;
    GameObject _lvUpRedPoint;

    /// <summary>
    /// Display config for the current draw. It is set only in OnShow's open branch and is read
    /// there only for the tab title.
    /// </summary>
    cfg_remain_display _data;

    protected override void InitRef()
    {
        _btnTab1 = this.Find<Button>("Btn_Tab/Btn_Tab1");
        _btnTab2 = this.Find<Button>("Btn_Tab/Btn_Tab2");
        _btnText = _btnTab1.transform.Find<Text>("Text");

        _lvUpRedPoint = Find("Btn_Tab/Btn_Tab2/Remind").gameObject;

        _tab1 = Find("Tab_1").gameObject.AddBehaviour<_RemainDrawTab>();
        _tab2 = Find("Tab_2").gameObject.AddBehaviour<_RemainsLvUp2>();

        AddEvent(EventCenter.Instance.RemainPartsUpdate, () =>
        {
            if (IsShowing)
                RefreshRedPoint();
        });
        AddEvent(EventCenter.Instance.RemainExpItemUpdate, () =>
        {
            if (IsShowing)
                RefreshRedPoint();
        });
        AddEvent(EventCenter.Instance.RemainsUpdate, () =>
        {
            if (IsShowing)
                CheckLvUpTab();
        });
        AddEvent(EventCenter.Instance.RemainsShopPeriodChange, () =>
        {
            // The upgrade prompt is checked only while tab 0, the draw tab registered first in
            // OnCreate, is current.
            if (IsShowing && TabHelper.CurrentTabIndex == 0)
                CheckDrawUpgrade();
        });
    }

    void CheckLvUpTab()
    {
        if (Singleton<RemainsInfo>.Instance.HasRemainInDrawTab())
            _btnTab2.gameObject.SetActive(true);
        else
            _btnTab2.gameObject.SetActive(false);
    }

    public override bool IsFullScreen()
    {
        return true;
    }

    protected override void OnCreate()
    {
        base.OnCreate();
        RegisterTab(_tab1, _btnTab1);
        RegisterTab(_tab2, _btnTab2);
    }

    public void OnShow()
    {
        P_RemainDraw data = Singleton<RemainShopInfo>.Instance.GetDrawInfo();
        // When open is 0, the draw button is hidden and tab 1 is forced. _data and the draw button
        // text keep their previous values in this branch.
        if (data.open == 0)
        {
            _btnTab1.gameObject.SetActive(false);
            _btnTab2.gameObject.SetActive(true);
            SwitchTab(1);
        }
        else
        {
            _btnTab1.gameObject.SetActive(true);
            // Same visibility rule as CheckLvUpTab: the level-up button shows only when
            // RemainsInfo reports a remain for the draw tab.
            if (Singleton<RemainsInfo>.Instance.HasRemainInDrawTab())
                _btnTab2.gameObject.SetActive(true);
            else
                _btnTab2.gameObject.SetActive(false);

            _data = Cfg.Remains.GetDisplayDataById(data.display_id);
            _btnText.text = _data.name;

            SwitchTab(0);
            // The upgrade check runs after the draw tab is selected, and only in this branch.
            CheckDrawUpgrade();

        }
        // The red point is refreshed in both branches, so it is correct even when the level-up tab
        // is forced.
        RefreshRedPoint();

    }

    void CheckDrawUpgrade()
    {
        if (Singleton<RemainShopInfo>.Instance.DrawImproved)
        {
            DialogManager.Show<_D_RemainsUnlock>().OnShow(2, () =>
            {
                // The old draw id is updated in the unlock dialog's callback, not at the moment
                // the dialog is shown.
                Singleton<RemainShopInfo>.Instance.UpdateOldDrawId();
            });
        }
    }

    void RefreshRedPoint()
    {
        _lvUpRedPoint.SetActive(Singleton<RemainsInfo>.Instance.CanDrawRemainsLvUp());
    }
}
