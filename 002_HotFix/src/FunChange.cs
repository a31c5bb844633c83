/*
 * Parses fields 3 to 7 (source id, action type, flag, aid, action id) and queues one
 * FunChangeState for the source's card at place 1.
 */
using System;
using UnityEngine;

//  动画说明：新有的机队到专属面板弹出带功能粒子。视图中已经存在这个机队的粒子，则修改建筑信息
public class FunChange
{
    public string _action;
    //5
    private int from;
    //3
    private int actType;
    //1 需要做动画隐藏
    private int flag;
    //1
    private int aid;
    private int actionId;
    private TileStateComponent _manager;
    public FunChange(string actArr, TileStateComponent manager)
    {
        _action = actArr;
        string[] actArray = _action.Split(',');
        from = int.Parse(actArray[3]);
        actType = int.Parse(actArray[4]);
        flag = int.Parse(actArray[5]);
        aid = int.Parse(actArray[6]);
        actionId = int.Parse(actArray[7]);
        _manager = manager;
        DoAnime();
    }

    /// <summary>
    /// The card is looked up here, while the string is parsed, rather than when the state runs. It
    /// therefore reflects the view before earlier queued states have played, and the dialog
    /// instance must already exist at this point.
    /// </summary>
    private void DoAnime()
    {
        _FissionStationCardItem vItem = _D_FissionStation.Instance.Tab1.FindItem(from, 1);
        _manager.AddState(new FunChangeState(vItem, flag, actionId, aid));
    }
}
