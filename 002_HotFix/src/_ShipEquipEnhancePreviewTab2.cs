/*
 * Second preview tab, which lists every configured gilding suit as a button and shows the chosen
 * suit's effects. On each show it clears and rebuilds one button per suit id, keyed by that id,
 * and then finishes the helper. A tab switch passes the new suit id to the gilding effect panel on
 * the right.
 */
using UnityEngine;
using UnityEngine.UI;

public class _ShipEquipEnhancePreviewTab2 : TabViewBase
{
    private TabBtnHelper _tabBtns;
    private _PreviewGildingEffect _gildingPreview;

    public override void Awake()
    {
        base.Awake();
        var rootEnhanceItemGrp = transform.Find<RectTransform>("Left_Btn/Scroll View/Viewport/Content");

        var modelEnhance = rootEnhanceItemGrp.Find("EnhanceItem").gameObject;
        _tabBtns = new TabBtnHelper(rootEnhanceItemGrp, modelEnhance);

        var rootEnhancePreview = transform.Find<RectTransform>("Right_view/EnhanceChooseView").gameObject;
        _gildingPreview = rootEnhancePreview.AddBehaviour<_PreviewGildingEffect>();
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

        _tabBtns.Clear();
        var suitIds = Cfg.Gilding.GetAllSuitIds();
        for (int i = 0; i < suitIds.Count; i++)
        {
            var suitId = suitIds[i];
            // Each button's tab id is its suit id.
            _tabBtns.AddTab<_GildingSuitTabBtn>(suitId).Refresh(suitId);
        }

        _tabBtns.Finish();
    }

    /// <summary>
    /// Despite the parameter names, the ids here are suit ids, and the new one is passed to the
    /// gilding preview.
    /// </summary>
    private void SwitchEid(int oriEid, int newEid)
    {
        _gildingPreview.Refresh(newEid);
    }
}
