/*
 * Lists every entry returned by Cfg.Activity2110.GetTiliDataList as an _Act2110TiliListItem row,
 * and clears the list first so reopening the dialog doesn't duplicate rows.
 */
using System.Collections.Generic;
using UnityEngine.UI;

public class _D_Top_Act2110GetTili : Dialog
{
    private ListView _listView;


    public override bool IsFullScreen()
    {
        return false;
    }

    protected override void InitRef()
    {
        _listView = ListView.Create<_Act2110TiliListItem>(transform.Find("Main_01/Scroll View"));
    }

    protected override void OnCreate()
    {
    }

    public void OnShow()
    {
        _listView.Clear();
        List<cfg_act_2110_tili_shop> data = Cfg.Activity2110.GetTiliDataList();
        for (int i = 0; i < data.Count; i++)
        {
            _listView.AddItem<_Act2110TiliListItem>().Refresh(data[i]);
        }
    }
}
