/*
 * A full-screen dialog with two tabs, a build tab and a tactic tab, each paired with its button
 * through RegisterTab, plus a war shop shortcut. OnShow sets which controls are available, then
 * switches to the requested tab.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class _D_StateGlory : DialogWithTabs
{
    TabViewBase[] _tabs;
    Button[] _tabBtns;
    Button _btnWarShop;

    public override bool IsFullScreen()
    {
        return true;
    }

    protected override void InitRef()
    {
        _tabBtns = new Button[]
        {
            transform.FindButton("Btn_Tab/Btn_Tab1"),
            transform.FindButton("Btn_Tab/Btn_Tab2"),
        };

        _tabs = new TabViewBase[]
        {
          transform.Find("Main_01").gameObject.AddBehaviour<_StateBuildTab>(),
          transform.Find("Main_02").gameObject.AddBehaviour<_StateTacticTab>(),
        };

        _btnWarShop = transform.Find<Button>("CloseBtn/ButtonWarShop");
    }

    protected override void OnCreate()
    {
        helpType = HelpType.Tactic;
        base.OnCreate();
        RegisterTab(_tabs[0], _tabBtns[0]);
        RegisterTab(_tabs[1], _tabBtns[1]);
        _btnWarShop.onClick.AddListener(() =>
        {
            DialogManager.Show<_D_Mall>().OnShow(_D_Mall.Id_WarShop);
        });
    }

    //------show接口------
    public void OnShow(int tabIndex = 0)
    {
        // The shop button appears only when the shop's open value is positive, and the second tab
        // is clickable only when GloryInfo.p_lv is at least 1.
        _btnWarShop.gameObject.SetActive(Singleton<WarShopInfo>.Instance.ShopInfo.open > 0);
        _tabBtns[1].interactable = Singleton<LeagueInfo>.Instance.GloryInfo.p_lv >= 1;
        SwitchTab(tabIndex);
    }
}
