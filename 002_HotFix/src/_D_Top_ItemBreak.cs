/*
 * A tabbed dialog with an equipment-break page and a gilding-break page. Each page is attached as
 * a behaviour to its panel and tied to a tab button. OnShow passes the requested tab to SwitchTab,
 * and the two overrides supply the sprites for selected and unselected tab buttons.
 */
using UnityEngine;
using UnityEngine.UI;

public class _D_Top_ItemBreak : DialogWithTabs
{
    private Button _btnEquipBreak;
    private Button _btnGildingBreak;

    private _PageGildingBreak _pageGilding;
    private _PageEquipBreak _pageEquip;

    private Button _btnClose;

    public override bool IsFullScreen()
    {
        return false;
    }

    protected override void InitRef()
    {
        _btnClose = transform.Find<Button>("Main/CloseBtn");
        _pageGilding = transform.Find<GameObject>("Main/Main_02").AddBehaviour<_PageGildingBreak>();
        _pageEquip = transform.Find<GameObject>("Main/Main_01").AddBehaviour<_PageEquipBreak>();
        _btnEquipBreak = transform.Find<Button>("Main/Bg/Menu/TabBtn1");
        _btnGildingBreak = transform.Find<Button>("Main/Bg/Menu/TabBtn2");
    }

    protected override void OnCreate()
    {
        // base.OnCreate runs before the tabs are registered, and the tabs are registered equipment
        // first, then gilding.
        base.OnCreate();
        RegisterTab(_pageEquip, _btnEquipBreak);
        RegisterTab(_pageGilding, _btnGildingBreak);
        this._btnClose.onClick.AddListener(Close);
    }

    public void OnShow(int tab = 0)
    {
        SwitchTab(tab);
    }

    public override Sprite GetSelectSprite()
    {
        return JDResources.Load<Sprite>("Button/btn_451");
    }

    public override Sprite GetUnSelectSprite()
    {
        return JDResources.Load<Sprite>("Button/btn_452");
    }
}
