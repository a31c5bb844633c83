/*
 * Parses the source id and action type from fields 3 and 4. Queues, as one parallel step, the
 * ring-trail state and the tag effect on that place-1 card.
 */
using System;
using UnityEngine;

//  有建筑转换刷新建筑安装室出现安装节点带圆环
public class RefreshInstallRoom
{
    public string _action;
    //5
    private int from;
    //3
    private int actType;
    private TileStateComponent _manager;
    public RefreshInstallRoom(string str, TileStateComponent manager)
    {
        _action = str;
        string[] actArray = str.Split(',');
        from = int.Parse(actArray[3]);
        actType = int.Parse(actArray[4]);
        _manager = manager;
        DoAnime();
    }

    private void DoAnime()
    {
        //需要刷新安装室安装显现出可安装位置
        _manager.AddState(new ParallelAnimeState().AddState(new MoveRingTrailState(from, 1,actType)).AddState(new ShowTagEffect(from, 1)));
    }
}
