/*
 * Full-screen remains shop window with two tabs: _RemainsShop on Tab_1 and _RemainsLvUp on Tab_2,
 * each attached in InitRef and registered with its button in OnCreate. OnShow always opens tab 0,
 * refreshes the tab title, the item counter and the level-up red dot, then checks whether the shop
 * was improved. If it was, the unlock popup appears, and closing it opens tab 1 at the newly
 * unlocked remain. Event subscriptions keep the red dot, title and counter current.
 */
using UnityEngine;
using UnityEngine.UI;

public class _D_RemainsShop: DialogWithTabs
{
    private Button _btnTab1;
    private Text   _btnText;
    private Button _btnTab2;
    private _RemainsShop _tab1;
    private _RemainsLvUp _tab2;
    private GameObject _lvUpRedPoint;
    private Text _expandNum;

    protected override void InitRef()
    {
        _btnTab1 = this.Find<Button>("Btn_Tab/Btn_Tab1");
        _btnText = _btnTab1.transform.Find<Text>("Text");
        _btnTab2 = this.Find<Button>("Btn_Tab/Btn_Tab2");
        _lvUpRedPoint = Find("Btn_Tab/Btn_Tab2/Remind").gameObject;

        _tab1 = Find("Tab_1").gameObject.AddBehaviour<_RemainsShop>();
        _tab2 = Find("Tab_2").gameObject.AddBehaviour<_RemainsLvUp>();

        _expandNum = this.Find<Text>("Title/Button/Text_num");
        
        // Part or exp-item changes can change whether anything can be upgraded, so the red dot is
        // re-checked while the window is showing.
        AddEvent(EventCenter.Instance.RemainPartsUpdate, () =>
        {
            if (IsShowing)
            {
                RefreshRedPoint();
            }
        });
        AddEvent(EventCenter.Instance.RemainExpItemUpdate, () =>
        {
            if (IsShowing)
            {
                RefreshRedPoint();
            }
        });
        AddEvent(EventCenter.Instance.RemainsShopChange, Refresh);
        // A shop period change re-runs the upgrade check only while the shop tab is current.
        AddEvent(EventCenter.Instance.RemainsShopPeriodChange, () =>
        {
            if (IsShowing && TabHelper.CurrentTabIndex == 0)
            {
                CheckShopUpgrade();
            }
        });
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
        AddBufferedEvent(EventCenter.Instance.UpdatePlayerItem, RefreshExpandNum);
    }

    public void OnShow()
    {
        SwitchTab(0);
        Refresh();
        CheckShopUpgrade();
    }

    private void CheckShopUpgrade()
    {
        if (Singleton<RemainShopInfo>.Instance.ShopImproved)
        {
            // This runs when the unlock popup closes. It points tab 2 at the new mtid, records the
            // shop id with UpdateOldShopId, then switches to the level-up tab.
            DialogManager.Show<_D_RemainsUnlock>().OnShow(1, () =>
            {
                var mtid = Singleton<RemainShopInfo>.Instance.GetShopNewUnlockMtid();
                _tab2.SetJumpMtid(mtid);
                Singleton<RemainShopInfo>.Instance.UpdateOldShopId();
                SwitchTab(1);
            });
        }
    }

    private void Refresh()
    {
        var shop = Singleton<RemainShopInfo>.Instance.GetShopInfo();
        // The shop's type is used as a display id, and that entry's name labels the first tab.
        var cfg = Cfg.Remains.GetDisplayDataById(shop.type);
        RefreshExpandNum();
        _btnText.text = cfg.name;
        RefreshRedPoint();
    }

    private void RefreshRedPoint()
    {
        var shop = Singleton<RemainShopInfo>.Instance.GetShopInfo();
        var cfg = Cfg.Remains.GetDisplayDataById(shop.type);
        // The red dot shows whether any remain of the current shop display entry can be upgraded.
        _lvUpRedPoint.SetActive(Singleton<RemainsInfo>.Instance.CanRemainLvUpByDisplayId(cfg));
    }

    private void RefreshExpandNum()
    {
        // The counter shows the bag count of item 14017, formatted by GLobal.NumFormat.
        _expandNum.text = GLobal.NumFormat(Singleton<BagInfo>.Instance.GetItemCount(14017));
    }
}
