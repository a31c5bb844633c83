/*
 * First preview tab, which lists equipment enhancements as buttons and shows the chosen one's
 * sects. On every show it rebuilds the buttons: unlocked equipment ids first with the normal
 * template, then pre-unlock ids with the locked template. Each button is keyed by its equipment
 * id. When the helper switches tabs, the new id is passed to the sect preview panel on the right.
 */
using UnityEngine;
using UnityEngine.UI;

public class _ShipEquipEnhancePreviewTab1 : TabViewBase
{
    private TabBtnHelper _tabBtns;
    private _PreviewEnhanceSect _sectPreview;

    public override void Awake()
    {
        base.Awake();
        var rootEnhanceItemGrp = transform.Find<RectTransform>("Left_Btn/Scroll View/Viewport/Content");

        var modelEnhance = rootEnhanceItemGrp.Find("EnhanceItem").gameObject;
        // The EnhanceItem object is the helper's default template.
        _tabBtns = new TabBtnHelper(rootEnhanceItemGrp, modelEnhance);

        var modelEnhanceLock = rootEnhanceItemGrp.Find("EnhanceItemLocked").gameObject;
        // A second template is registered for the locked button type.
        _tabBtns.RegisterModel<_ShipEquipBtnEnhanceLocked>(modelEnhanceLock);

        var rootEnhancePreview = transform.Find<RectTransform>("Right_view/EnhanceChooseView").gameObject;
        _sectPreview = rootEnhancePreview.AddBehaviour<_PreviewEnhanceSect>();
    }

    public override void InitEventListener()
    {
        base.InitEventListener();
        _tabBtns.OnTabSwitch += SwitchEid;
    }

    public override void ClearEventListener()
    {
        base.ClearEventListener();
        _tabBtns.OnTabSwitch -= SwitchEid;
    }

    public override void OnShow()
    {
        base.OnShow();

        // Buttons are cleared before rebuilding, so ids from an earlier show do not linger.
        _tabBtns.Clear();
        var unlockEids = Singleton<ShipEquipEnhanceInfo>.Instance.GetUnlockList();
        for (int i = 0; i < unlockEids.Count; i++)
        {
            var eid = unlockEids[i];
            _tabBtns.AddTab<_ShipEquipBtnEnhance>(eid).Refresh(eid);
        }

        var preUnlockList = Singleton<ShipEquipEnhanceInfo>.Instance.GetPreUnlock();
        for (int i = 0; i < preUnlockList.Count; i++)
        {
            var eid = preUnlockList[i];
            _tabBtns.AddTab<_ShipEquipBtnEnhanceLocked>(eid).Refresh(eid);
        }

        // Finish is called once, after every button has been added.
        _tabBtns.Finish();
    }

    /// <summary>
    /// Tab ids are equipment ids, so the new id goes straight to the preview.
    /// </summary>
    private void SwitchEid(int oriEid, int newEid)
    {
        _sectPreview.Refresh(newEid);
    }
}
