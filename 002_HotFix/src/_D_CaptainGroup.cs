/*
 * Full-screen dialog listing captain groups, one CaptainGroupItem per entry in CaptainGroupList.
 * OnShow clears and rebuilds the list. A CaptainGroupUpdate listener, registered once in OnCreate,
 * reruns OnShow while the dialog is showing, and Close scrolls the list back to the top.
 */
using UnityEngine.UI;
using UnityEngine;

public class _D_CaptainGroup : Dialog
{
    Transform _rootView;
    ListView _listView;

    public override bool IsFullScreen()
    {
        return true;
    }

    protected override void InitRef()
    {
        _rootView = transform.Find("Scroll View");
    }

    protected override void OnCreate()
    {
        _listView = ListView.Create<CaptainGroupItem>(_rootView);

        InitEvent();
    }

    void InitEvent()
    {
        EventCenter.Instance.CaptainGroupUpdate.AddListener(() =>
        {
            // The check keeps group updates from rebuilding the list while the dialog is hidden.
            if (IsShowing == true) //  这里必须添加 
            {
                OnShow();
            }
        });
    }

    public void OnShow()
    {
        _listView.Clear();
        var list = Singleton<CaptainGroupInfo>.Instance.CaptainGroupList;
        for (int i = 0; i < list.Count; i++)
        {
            _listView.AddItem<CaptainGroupItem>().Refresh(list[i]);
        }
    }

    public override void Close()
    {
        base.Close();
        _listView.ScrollRect.verticalNormalizedPosition = 1; //  回到顶端 
    }
}
