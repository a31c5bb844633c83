/*
 * Shows the bag's graph items as a grid of cells, rebuilt on each OnShow and again on
 * UpdatePlayerItem while the tab is active.
 */
using UnityEngine;

public class _WorkshopTab5 : TabViewBase
{
    protected ObjectGroup UI;
    private const int numCol = 4;
    private ListView _listView;
    public override void Awake()
    {
        UI = ObjectGroup.AddOrGet(gameObject);
    }
    public override void OnCreate()
    {

        gameObject.SetActive(true);
        _listView = ListView.Create<_WorkshopTab5Item>(transform.Find("Scroll View"));
        InitEvents();
    }

    public override void OnShow()
    {
        _listView.Clear();
        var graphList = Singleton<BagInfo>.Instance.GetAllGraphList();
        int count;
        if(graphList.Count == 0)
        {
            count = 4;
        }
        else
        {
            // The cell count is rounded up to a multiple of 4 so the last row is full. For
            // example, 5 graphs give ((5-1)/4+1)*4 = 8 cells, three of them empty, and no graphs
            // give 4 empty cells.
            count = ((graphList.Count - 1) / 4 + 1) * 4;
        }
        int j = 0;
        for (; j < graphList.Count; j++)
        {
            _listView.AddItem<_WorkshopTab5Item>().Refresh(graphList[j]);
        }
        for (; j < count; j++)
        {
            _listView.AddItem<_WorkshopTab5Item>().Refresh();
        }
    }

    private void InitEvents()
    {
        EventCenter.Instance.UpdatePlayerItem.AddListener(() =>
        {
            if (gameObject.activeSelf)
            {
                OnShow();
            }
        });
    }
}
