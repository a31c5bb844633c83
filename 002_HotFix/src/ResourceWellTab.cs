/*
 * Shows the crystal, metal and energy capacity of the resource well and lets the player pay to
 * raise it. OnCreate caches the three resource rows and the expand button and subscribes to the
 * refresh event once. OnShow and OnClose toggle _isShowing, so refresh events only redraw while
 * the tab is open.
 */
using UnityEngine.UI;

/// <summary>
/// 资源井逻辑
/// </summary>
public class ResourceWellTab : TabViewBase
{
    private Button _expansionBtn;
    private ResourceItem _crystal;
    private ResourceItem _metal;
    private ResourceItem _energy;

    /// <summary>
    /// Guards RefreshUI, because the event listener stays registered while the tab is closed.
    /// </summary>
    private bool _isShowing = false;

    public override void OnCreate()
    {
        base.OnCreate();
        InitRef();
        InitEvent();
    }

    private void InitEvent()
    {
        _expansionBtn.onClick.AddListener(() =>
        {
            // CheckExpand returns the next capacity step or null; null means the cap is reached,
            // and the final alert runs.
            var cfgCapacity = Uinfo.Instance.ResourceWell.CheckExpand();
            if (cfgCapacity != null)
            {
                var crystalCost = cfgCapacity.cost;
                var cCap = cfgCapacity.add_crystal_num;
                var mCap = cfgCapacity.add_metal_num;
                var gCap = cfgCapacity.add_energy_num;
                var tip = Lang.Get("是否消耗<color=#ffcc00ff>{0}氪晶</color>提升资源井容量:\n" +
                   "晶体{1}、金属{2}、能源{3}", crystalCost, GLobal.NumFormat(cCap), GLobal.NumFormat(mCap), GLobal.NumFormat(gCap));
                var alert = Alert.YesNo(tip);
                alert.SetYesCallback(() =>
                {
                    // The yes handler checks item 10 against the cost. When the player is short,
                    // the alert stays open and no expansion is requested.
                    if (ItemHelper.IsCountEnough(10, crystalCost))
                    {
                        Uinfo.Instance.ResourceWell.ExpandCapacity();
                        alert.Close();
                    }
                });
                // Returning here keeps the cap-reached alert from showing after the confirm
                // dialog.
                return;
            }
            Alert.Ok(Lang.Get("资源井已到达扩容上限"));
        });

        EventCenter.Instance.RefreshResWellTab.AddListener(RefreshUI);
    }

    private void InitRef()
    {
        _expansionBtn = transform.FindButton("Banner/ExpansionBtn");
        _crystal = new ResourceItem(transform.Find("Crystal"));
        _metal = new ResourceItem(transform.Find("Metal"));
        _energy = new ResourceItem(transform.Find("Energy"));
    }

    public override void OnShow()
    {
        _isShowing = true;
        RefreshUI();
    }

    private void RefreshUI()
    {
        if (!_isShowing)
            return;
        _crystal.Refresh(Uinfo.Instance.ResourceWell.GetCapacity(6), ResType.Crystal, 0, 1);
        _metal.Refresh(Uinfo.Instance.ResourceWell.GetCapacity(5), ResType.Metal, 0, 1);
        _energy.Refresh(Uinfo.Instance.ResourceWell.GetCapacity(7), ResType.Energy, 0, 1);
    }

    public override void OnClose()
    {
        base.OnClose();
        _isShowing = false;
    }
}
