/*
 * Lists every current tunnel transfer from TunnelInfo.GetInfo as a ShipDispatchItem row. OnShow
 * clears and rebuilds the list. It also runs each time SpaceTunnelRefresh fires, with no IsShowing
 * check, so it runs even while the dialog is hidden.
 */
using UnityEngine;
using UnityEngine.UI;

public class _D_TunnelDetails : Dialog
{
    private Button _btnClose;
    private ListView _listView;

    protected override void InitRef()
    {
        _btnClose = UguiExtension.Find<Button>(transform, "Main/Button");
        var content = UguiExtension.Find<Transform>(transform, "Main/Scroll View");
        _listView = ListView.Create<ShipDispatchItem>(content);
    }

    public override bool IsFullScreen()
    {
        return false;
    }

    protected override void OnCreate()
    {
        _btnClose.onClick.AddListener(Close);
        EventCenter.Instance.SpaceTunnelRefresh.AddListener(OnShow);
    }

    public void OnShow()
    {
        _listView.Clear();

        var infos = Singleton<TunnelInfo>.Instance.GetInfo();

        for (int i = 0; i < infos.Count; i++)
        {
            var info = infos[i];
            var item = _listView.AddItem<ShipDispatchItem>();
            item.Refresh(info);
        }
    }
}
